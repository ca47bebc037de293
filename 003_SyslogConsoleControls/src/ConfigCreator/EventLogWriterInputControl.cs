/*
 * Collects the message format for the event log writer. ToString ignores innerString. It builds an
 * "eventlog" element with a fixed machine value of "." and the combo's selected format. It wraps
 * that element with AssemblyElementCreator as "eventlog-writer" of type
 * "Syslog.Collector.Writer.SimpleEventLogWriter", the string CollectorInputControl matches for
 * EventLogWriterCheck.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// EventLogWriterInputControl の概要の説明です。
	/// </summary>
	public class EventLogWriterInputControl : ConfigInputControl
	{
		private System.Windows.Forms.Label MessageFormatLabel;
		private System.Windows.Forms.ComboBox MessageFormatCombo;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EventLogWriterInputControl()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
			// The Load handler is what selects the first format, and ToString relies on that
			// selection. CreateControl is called here so the control is created while it is being
			// constructed.
			CreateControl();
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
			this.MessageFormatLabel = new System.Windows.Forms.Label();
			this.MessageFormatCombo = new System.Windows.Forms.ComboBox();
			this.InputGroup.SuspendLayout();
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.MessageFormatCombo,
				this.MessageFormatLabel});
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Simple EventLog Writer";
			// 
			// MessageFormatLabel
			// 
			this.MessageFormatLabel.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.MessageFormatLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.MessageFormatLabel.Location = new System.Drawing.Point(32, 32);
			this.MessageFormatLabel.Name = "MessageFormatLabel";
			this.MessageFormatLabel.Size = new System.Drawing.Size(304, 23);
			this.MessageFormatLabel.TabIndex = 0;
			this.MessageFormatLabel.Text = "メッセージ フォーマット(&F):";
			// 
			// MessageFormatCombo
			// 
			this.MessageFormatCombo.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.MessageFormatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.MessageFormatCombo.Items.AddRange(new object[] {
				"Text",
				"XML"});
			this.MessageFormatCombo.Location = new System.Drawing.Point(32, 56);
			this.MessageFormatCombo.Name = "MessageFormatCombo";
			this.MessageFormatCombo.Size = new System.Drawing.Size(296, 22);
			this.MessageFormatCombo.TabIndex = 1;
			// 
			// EventLogWriterInputControl
			// 
			this.Name = "EventLogWriterInputControl";
			this.Load += new System.EventHandler(this.EventLogWriterInputControl_Load);
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		private void EventLogWriterInputControl_Load(object sender, System.EventArgs e)
		{
			// Index 0 is "Text". The list is a drop-down that cannot be typed into, so after this
			// only "Text" or "XML" can be selected.
			MessageFormatCombo.SelectedIndex = 0;
		}

		public override string ToString( string innerString )
		{
			XmlDocument doc = new XmlDocument();
			XmlElement eventElement = doc.CreateElement( "eventlog" );
			XmlAttribute machineAttribute = doc.CreateAttribute( "machine" );
			// Fixed value; no input on this page sets the machine.
			machineAttribute.Value = ".";
			XmlAttribute formatAttribute = doc.CreateAttribute( "format" );
			// Needs an item to be selected, which the Load handler ensures. With no selection,
			// SelectedItem is null and this call throws.
			formatAttribute.Value = MessageFormatCombo.SelectedItem.ToString();

			eventElement.Attributes.Append( machineAttribute );
			eventElement.Attributes.Append( formatAttribute );
			AssemblyElementCreator creator = new AssemblyElementCreator( "eventlog-writer", "Syslog.Collector.Writer.SimpleEventLogWriter", "mlog_coll" );
			XmlNode node = doc.ImportNode( creator.ToNode( eventElement ), true );
			doc.AppendChild( node );

			return doc.OuterXml;
		}
	}
}
