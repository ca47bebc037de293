/*
 * Lets the user choose which listener modules are used, and filters the child XML to match. UDP
 * Listener starts checked and Simple EventLog Listener starts unchecked. ToString parses
 * innerString into a fragment and keeps only the assembly elements whose type attribute names a
 * checked module. It drops all other nodes and returns the resulting modules element.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class ListenerModuleInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInfoControl
	{
		private System.Windows.Forms.Label ModuleSelectLabel;
		private System.Windows.Forms.CheckBox EnabledUdpListenerCheck;
		private System.Windows.Forms.CheckBox EnabledEventLogListenerCheck;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ListenerModuleInputControl()
		{
			//
			// Windows フォーム デザイナ サポートに必須です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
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
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.ModuleSelectLabel = new System.Windows.Forms.Label();
			this.EnabledUdpListenerCheck = new System.Windows.Forms.CheckBox();
			this.EnabledEventLogListenerCheck = new System.Windows.Forms.CheckBox();
			this.InputGroup.SuspendLayout();
			// 
			// ConfigDescription
			// 
			this.ConfigDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ConfigDescription.Name = "ConfigDescription";
			this.ConfigDescription.Size = new System.Drawing.Size(288, 72);
			this.ConfigDescription.Text = "Managed Syslog Listener Module を設定します。\r\nSyslog Listener は Syslog メッセー" +
				"ジを各種ソースから収集します。";
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.Add(this.EnabledUdpListenerCheck);
			this.InputGroup.Controls.Add(this.ModuleSelectLabel);
			this.InputGroup.Controls.Add(this.EnabledEventLogListenerCheck);
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Managed Syslog Listener Modules";
			// 
			// ModuleSelectLabel
			// 
			this.ModuleSelectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ModuleSelectLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ModuleSelectLabel.Location = new System.Drawing.Point(32, 128);
			this.ModuleSelectLabel.Name = "ModuleSelectLabel";
			this.ModuleSelectLabel.Size = new System.Drawing.Size(208, 23);
			this.ModuleSelectLabel.TabIndex = 0;
			this.ModuleSelectLabel.Text = "利用するモジュール(&M):";
			// 
			// EnabledUdpListenerCheck
			// 
			this.EnabledUdpListenerCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EnabledUdpListenerCheck.Checked = true;
			this.EnabledUdpListenerCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.EnabledUdpListenerCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EnabledUdpListenerCheck.Location = new System.Drawing.Point(56, 160);
			this.EnabledUdpListenerCheck.Name = "EnabledUdpListenerCheck";
			this.EnabledUdpListenerCheck.Size = new System.Drawing.Size(232, 24);
			this.EnabledUdpListenerCheck.TabIndex = 1;
			this.EnabledUdpListenerCheck.Text = "&UDP Listener";
			// 
			// EnabledEventLogListenerCheck
			// 
			this.EnabledEventLogListenerCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EnabledEventLogListenerCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EnabledEventLogListenerCheck.Location = new System.Drawing.Point(56, 184);
			this.EnabledEventLogListenerCheck.Name = "EnabledEventLogListenerCheck";
			this.EnabledEventLogListenerCheck.Size = new System.Drawing.Size(232, 24);
			this.EnabledEventLogListenerCheck.TabIndex = 2;
			this.EnabledEventLogListenerCheck.Text = "Simple &EventLog Listener";
			// 
			// ListenerModuleInputControl
			// 
			this.Name = "ListenerModuleInputControl";
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		public override string ToString(string innerString)
		{
			/*
			 * 入力アイテム表示用XML
			  <modules>
				<assembly>...</assembly>
				<assembly>...</assembly>
				...
			  </modules>
			*/

			XmlDocument xmlDoc = new XmlDocument();
			XmlElement modules = xmlDoc.CreateElement("modules");

			XmlDocumentFragment fragment = xmlDoc.CreateDocumentFragment();
			fragment.InnerXml = innerString;

            XmlAttribute typeAttribute;

			// For example, if innerString holds one UDPListener assembly and one
			// SimpleEventLogListener assembly and only UDP is checked, the output contains only
			// the first one. Nodes not named assembly, such as text or comments, are always
			// skipped.
			foreach(XmlNode node in fragment.ChildNodes)
			{
				if (node.Name == "assembly")
				{
                    typeAttribute = node.Attributes.GetNamedItem("type") as XmlAttribute;
                    if(this.EnabledUdpListenerCheck.Checked && typeAttribute.Value == "Syslog.Listener.UDPListener")
						modules.AppendChild(node.CloneNode(true));
                    else if(this.EnabledEventLogListenerCheck.Checked && typeAttribute.Value == "Syslog.Listener.SimpleEventLogListener")
						modules.AppendChild(node.CloneNode(true));
				}
			}
			
			xmlDoc.AppendChild(modules);

			return xmlDoc.OuterXml;
		}
	}
}
