/*
 * A page that only shows a description of the relay. Its ToString wraps the XML passed in inside a
 * "relay" element and returns it as text.
 */
using System;
using System.Xml;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class RelayInputControl : ConfigInfoControl
	{

		private System.ComponentModel.Container components = null;

		public RelayInputControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成コード
		private void InitializeComponent()
		{
			// 
			// ConfigDescription
			// 
			this.ConfigDescription.Name = "ConfigDescription";
			this.ConfigDescription.Text = "Managed Syslog Relay の設定を行います。\r\nSyslog Relay は受信した Syslog メッセージを Relay Plugin にルーティングし Syslog メッセージが適切な処理を受けられるようにします。";
			// 
			// InputGroup
			// 
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Managed Syslog Relay";
			// 
			// RelayInputControl
			// 
			this.Name = "RelayInputControl";

		}
		#endregion

		#region 内容のXML化
		public override string ToString(string innerString)
		{
			XmlDocument outputDoc = new XmlDocument();
			XmlElement relay = outputDoc.CreateElement("relay");
			// The string is parsed as element content: an empty string leaves an empty relay
			// element, and malformed XML makes this assignment throw XmlException.
			relay.InnerXml = innerString;
			outputDoc.AppendChild(relay);
			return outputDoc.OuterXml;
		}
		#endregion

	}
}
