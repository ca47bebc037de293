/*
 * Collects settings for the database writer and serializes them. ToString ignores innerString. It
 * builds a "db" element whose connectionString, table and collectorId attributes copy the three
 * text boxes verbatim. It passes that element to AssemblyElementCreator with the name "db-writer"
 * and the type "Syslog.Collector.Writer.SimpleDbWriter", then returns the resulting XML. That type
 * string is the one CollectorInputControl matches against DBWriterCheck, so this output can be
 * part of the fragment it filters.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml;
using System.Net;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// DbWriterInputControl の概要の説明です。
	/// </summary>
	public class DbWriterInputControl : ConfigInputControl
	{
		private System.Windows.Forms.Label ConnectionStringLabel;
		private System.Windows.Forms.TextBox ConnectionStringTextBox;
		private System.Windows.Forms.Label TableNameLabel;
		private System.Windows.Forms.TextBox TableNameTextBox;
		private System.Windows.Forms.TextBox CollectorIDTextBox;
		private System.Windows.Forms.Label CollectorIDLabel;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DbWriterInputControl()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();

			// Runs after InitializeComponent, which both creates the text box and sets its text to
			// empty. Setting it earlier would hit a null field or be overwritten.
			CollectorIDTextBox.Text = Dns.GetHostName();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.ConnectionStringLabel = new System.Windows.Forms.Label();
			this.ConnectionStringTextBox = new System.Windows.Forms.TextBox();
			this.TableNameLabel = new System.Windows.Forms.Label();
			this.TableNameTextBox = new System.Windows.Forms.TextBox();
			this.CollectorIDTextBox = new System.Windows.Forms.TextBox();
			this.CollectorIDLabel = new System.Windows.Forms.Label();
			this.InputGroup.SuspendLayout();
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.ConnectionStringTextBox,
				this.ConnectionStringLabel,
				this.TableNameLabel,
				this.TableNameTextBox,
				this.CollectorIDTextBox,
				this.CollectorIDLabel});
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Simple Database Writer";
			// 
			// ConnectionStringLabel
			// 
			this.ConnectionStringLabel.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.ConnectionStringLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ConnectionStringLabel.Location = new System.Drawing.Point(32, 32);
			this.ConnectionStringLabel.Name = "ConnectionStringLabel";
			this.ConnectionStringLabel.Size = new System.Drawing.Size(280, 23);
			this.ConnectionStringLabel.TabIndex = 0;
			this.ConnectionStringLabel.Text = "接続文字列(&C):";
			// 
			// ConnectionStringTextBox
			// 
			this.ConnectionStringTextBox.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.ConnectionStringTextBox.Location = new System.Drawing.Point(32, 56);
			this.ConnectionStringTextBox.Name = "ConnectionStringTextBox";
			this.ConnectionStringTextBox.Size = new System.Drawing.Size(304, 22);
			this.ConnectionStringTextBox.TabIndex = 1;
			this.ConnectionStringTextBox.Text = "Provider=SQLOLEDB;Integrated Security=SSPI;";
			// 
			// TableNameLabel
			// 
			this.TableNameLabel.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.TableNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.TableNameLabel.Location = new System.Drawing.Point(32, 88);
			this.TableNameLabel.Name = "TableNameLabel";
			this.TableNameLabel.Size = new System.Drawing.Size(280, 23);
			this.TableNameLabel.TabIndex = 2;
			this.TableNameLabel.Text = "保存先テーブル名(&T):";
			// 
			// TableNameTextBox
			// 
			this.TableNameTextBox.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.TableNameTextBox.Location = new System.Drawing.Point(32, 112);
			this.TableNameTextBox.Name = "TableNameTextBox";
			this.TableNameTextBox.Size = new System.Drawing.Size(304, 22);
			this.TableNameTextBox.TabIndex = 3;
			this.TableNameTextBox.Text = "";
			// 
			// CollectorIDTextBox
			// 
			this.CollectorIDTextBox.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.CollectorIDTextBox.Location = new System.Drawing.Point(32, 168);
			this.CollectorIDTextBox.Name = "CollectorIDTextBox";
			this.CollectorIDTextBox.Size = new System.Drawing.Size(304, 22);
			this.CollectorIDTextBox.TabIndex = 5;
			this.CollectorIDTextBox.Text = "";
			// 
			// CollectorIDLabel
			// 
			this.CollectorIDLabel.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.CollectorIDLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CollectorIDLabel.Location = new System.Drawing.Point(32, 144);
			this.CollectorIDLabel.Name = "CollectorIDLabel";
			this.CollectorIDLabel.Size = new System.Drawing.Size(280, 23);
			this.CollectorIDLabel.TabIndex = 4;
			this.CollectorIDLabel.Text = "Syslog Collector ID(&I):";
			// 
			// DbWriterInputControl
			// 
			this.Name = "DbWriterInputControl";
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		public override string ToString( string innerString )
		{
			XmlDocument doc = new XmlDocument();
			XmlElement dbElement = doc.CreateElement( "db" );
			XmlAttribute connectionStringAttribute = doc.CreateAttribute( "connectionString" );
			connectionStringAttribute.Value = ConnectionStringTextBox.Text;
			XmlAttribute tableAttribute = doc.CreateAttribute( "table" );
			// An empty table box still emits the attribute, as table="".
			tableAttribute.Value = TableNameTextBox.Text;
			XmlAttribute collectorIdAttribute = doc.CreateAttribute( "collectorId" );
			collectorIdAttribute.Value = CollectorIDTextBox.Text;
			
			dbElement.Attributes.Append( connectionStringAttribute );
			dbElement.Attributes.Append( tableAttribute );
			dbElement.Attributes.Append( collectorIdAttribute );
			AssemblyElementCreator creator = new AssemblyElementCreator( "db-writer", "Syslog.Collector.Writer.SimpleDbWriter", "mlog_coll" );
			// ImportNode makes a deep copy owned by doc, so AppendChild succeeds whichever
			// document the node from ToNode belongs to.
			XmlNode node = doc.ImportNode( creator.ToNode( dbElement ), true );
			doc.AppendChild( node );

			return doc.OuterXml;
		}
	}
}
