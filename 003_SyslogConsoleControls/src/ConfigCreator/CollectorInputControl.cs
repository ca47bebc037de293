/*
 * Builds the collector's module list from the checkboxes. ToString(innerString) reads innerString
 * as an XML fragment and keeps each top-level "assembly" element whose "type" attribute matches a
 * checked writer. It wraps the kept copies in a "modules" element under a "collector" root and
 * returns that document as text. The base ConfigInputControl supplies InputGroup and the
 * parameterless ToString, which passes an empty string and so yields an empty modules element.
 * File and EventLog writers start checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// CollectorInputControl の概要の説明です。
	/// </summary>
	public class CollectorInputControl : ConfigInfoControl
	{
		private System.Windows.Forms.Label WriterModuleLabel;
		private System.Windows.Forms.CheckBox FileWriterCheck;
		private System.Windows.Forms.CheckBox EventLogWriterCheck;
		private System.Windows.Forms.CheckBox DBWriterCheck;
		private System.Windows.Forms.CheckBox ForwarderCheck;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public CollectorInputControl()
		{
			// この呼び出しは、Windows フォーム デザイナで必要です。
			InitializeComponent();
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

		#region コンポーネント デザイナのサポートに必要なメソッドです。
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.WriterModuleLabel = new System.Windows.Forms.Label();
			this.FileWriterCheck = new System.Windows.Forms.CheckBox();
			this.EventLogWriterCheck = new System.Windows.Forms.CheckBox();
			this.DBWriterCheck = new System.Windows.Forms.CheckBox();
			this.ForwarderCheck = new System.Windows.Forms.CheckBox();
			this.InputGroup.SuspendLayout();
			// 
			// ConfigDescription
			// 
			this.ConfigDescription.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.ConfigDescription.Name = "ConfigDescription";
			this.ConfigDescription.Size = new System.Drawing.Size(288, 64);
			this.ConfigDescription.Text = "Managed Syslog Collector の設定を行います。\r\nSyslog Collector は Syslog Relay Plugin からルーティングされた Syslog メッセージを Syslog Collector Writer を利用して永続化します。";
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.FileWriterCheck,
				this.WriterModuleLabel,
				this.EventLogWriterCheck,
				this.DBWriterCheck,
				this.ForwarderCheck});
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Managed Syslog Collector";
			// 
			// WriterModuleLabel
			// 
			this.WriterModuleLabel.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.WriterModuleLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.WriterModuleLabel.Location = new System.Drawing.Point(32, 120);
			this.WriterModuleLabel.Name = "WriterModuleLabel";
			this.WriterModuleLabel.Size = new System.Drawing.Size(288, 23);
			this.WriterModuleLabel.TabIndex = 0;
			this.WriterModuleLabel.Text = "利用する Syslog Collector Writer (&W):";
			// 
			// FileWriterCheck
			// 
			this.FileWriterCheck.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.FileWriterCheck.Checked = true;
			this.FileWriterCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.FileWriterCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.FileWriterCheck.Location = new System.Drawing.Point(64, 144);
			this.FileWriterCheck.Name = "FileWriterCheck";
			this.FileWriterCheck.Size = new System.Drawing.Size(256, 24);
			this.FileWriterCheck.TabIndex = 1;
			this.FileWriterCheck.Text = "Simple &File Writer";
			// 
			// EventLogWriterCheck
			// 
			this.EventLogWriterCheck.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.EventLogWriterCheck.Checked = true;
			this.EventLogWriterCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.EventLogWriterCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EventLogWriterCheck.Location = new System.Drawing.Point(64, 168);
			this.EventLogWriterCheck.Name = "EventLogWriterCheck";
			this.EventLogWriterCheck.Size = new System.Drawing.Size(256, 24);
			this.EventLogWriterCheck.TabIndex = 2;
			this.EventLogWriterCheck.Text = "Simple &EventLog Writer";
			// 
			// DBWriterCheck
			// 
			this.DBWriterCheck.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.DBWriterCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.DBWriterCheck.Location = new System.Drawing.Point(64, 192);
			this.DBWriterCheck.Name = "DBWriterCheck";
			this.DBWriterCheck.Size = new System.Drawing.Size(256, 24);
			this.DBWriterCheck.TabIndex = 3;
			this.DBWriterCheck.Text = "Simple &Databse Writer";
			// 
			// ForwarderCheck
			// 
			this.ForwarderCheck.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.ForwarderCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ForwarderCheck.Location = new System.Drawing.Point(64, 216);
			this.ForwarderCheck.Name = "ForwarderCheck";
			this.ForwarderCheck.Size = new System.Drawing.Size(256, 24);
			this.ForwarderCheck.TabIndex = 4;
			this.ForwarderCheck.Text = "Simple Syslog &Forwarder";
			// 
			// CollectorInputControl
			// 
			this.Name = "CollectorInputControl";
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		public override string ToString( string innerString )
		{
			XmlDocument doc					  = new XmlDocument();
			XmlElement moduleElement = doc.CreateElement( "modules" );

			XmlDocumentFragment frg = doc.CreateDocumentFragment();
			// Setting InnerXml parses innerString. Only its top-level children are looped over,
			// and nodes not named "assembly", such as text or other elements, are skipped.
			frg.InnerXml						= innerString;

			foreach( XmlNode node in frg.ChildNodes )
			{
				if( node.Name == "assembly" )
				{
					XmlAttribute attr = (XmlAttribute)node.Attributes.GetNamedItem( "type" );
					// Each matching node is deep-cloned rather than appended directly, because
					// appending would move it out of the fragment while its child list is being
					// enumerated. Example: with file-writer and db-writer assemblies in
					// innerString and only FileWriterCheck checked, modules ends up with one copy.
					if( FileWriterCheck.Checked
						&& attr.Value == "Syslog.Collector.Writer.SimpleFileWriter" )
						moduleElement.AppendChild( node.CloneNode( true ) );
					else if( EventLogWriterCheck.Checked
						&& attr.Value == "Syslog.Collector.Writer.SimpleEventLogWriter" )
						moduleElement.AppendChild( node.CloneNode( true ) );
					else if( DBWriterCheck.Checked
						&& attr.Value == "Syslog.Collector.Writer.SimpleDbWriter" )
						moduleElement.AppendChild( node.CloneNode( true ) );
					else if( ForwarderCheck.Checked
						&& attr.Value == "Syslog.Collector.Writer.SimpleSyslogForwarder" )
						moduleElement.AppendChild( node.CloneNode( true ) );
				}
			}

			// The collector element is built after the loop and becomes the single document root,
			// giving the shape collector/modules/assembly.
			XmlElement collectorElement = doc.CreateElement( "collector" );
			collectorElement.AppendChild( moduleElement );
			doc.AppendChild( collectorElement );

			return doc.OuterXml;
		}
	}
}
