/*
 * A page that only shows a description of relay plugins. Its ToString wraps the XML passed in
 * inside a "plugin" element and returns it as text.
 */
using System;
using System.Xml;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class RelayPluginInputControl : ConfigInfoControl
	{
		private System.ComponentModel.Container components = null;

		public RelayPluginInputControl()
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
			this.ConfigDescription.Text = "Managed Syslog Relay Plugin は Syslog メッセージに適切な処理をして Syslog メッセージを利用できるようにします。";
			// 
			// InputGroup
			// 
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Managed Syslog Plugins";
			// 
			// RelayPluginInputControl
			// 
			this.Name = "RelayPluginInputControl";

		}
		#endregion

		#region 内容のXML化
		public override string ToString(string innerString)
		{
			XmlDocument outputDoc = new XmlDocument();
			XmlElement plugin = outputDoc.CreateElement("plugin");
			// The string is parsed as element content, so several sibling elements are allowed;
			// malformed text makes this assignment throw XmlException.
			plugin.InnerXml = innerString;
			outputDoc.AppendChild(plugin);
			return outputDoc.OuterXml;
		}
		#endregion
	}
}
