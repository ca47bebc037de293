/*
 * A Windows Forms page with two check boxes that pick which relay filter assembly elements are
 * kept. ToString receives XML already built for the filters, keeps the "assembly" elements whose
 * type matches a checked box, and wraps them in a "filters" element. Any other elements are
 * dropped.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class RelayFilterInputControl : ConfigInfoControl
	{
		private System.Windows.Forms.Label EnabledFilterLabel;
		private System.Windows.Forms.CheckBox SourceAddressFilterCheck;
		private System.Windows.Forms.CheckBox PriorityFilterCheck;

		private System.ComponentModel.Container components = null;

		public RelayFilterInputControl()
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
			this.EnabledFilterLabel = new System.Windows.Forms.Label();
			this.SourceAddressFilterCheck = new System.Windows.Forms.CheckBox();
			this.PriorityFilterCheck = new System.Windows.Forms.CheckBox();
			this.InputGroup.SuspendLayout();
			// 
			// ConfigDescription
			// 
			this.ConfigDescription.Name = "ConfigDescription";
			this.ConfigDescription.Size = new System.Drawing.Size(288, 64);
			this.ConfigDescription.Text = "Managed Syslog Relay Filter の設定を行います。\r\nRelay Filter は Syslog メッセージが Relay Plugin へ渡される前にそれぞれ必要な処理をメッセージに対して加えます。";
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.Add(this.PriorityFilterCheck);
			this.InputGroup.Controls.Add(this.SourceAddressFilterCheck);
			this.InputGroup.Controls.Add(this.EnabledFilterLabel);
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Syslog Relay Filter";
			// 
			// EnabledFilterLabel
			// 
			this.EnabledFilterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EnabledFilterLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EnabledFilterLabel.Location = new System.Drawing.Point(32, 128);
			this.EnabledFilterLabel.Name = "EnabledFilterLabel";
			this.EnabledFilterLabel.Size = new System.Drawing.Size(224, 23);
			this.EnabledFilterLabel.TabIndex = 0;
			this.EnabledFilterLabel.Text = "利用する Relay Filter (&F):";
			// 
			// SourceAddressFilterCheck
			// 
			this.SourceAddressFilterCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SourceAddressFilterCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SourceAddressFilterCheck.Location = new System.Drawing.Point(64, 152);
			this.SourceAddressFilterCheck.Name = "SourceAddressFilterCheck";
			this.SourceAddressFilterCheck.Size = new System.Drawing.Size(224, 24);
			this.SourceAddressFilterCheck.TabIndex = 1;
			this.SourceAddressFilterCheck.Text = "&Source Address Filter";
			// 
			// PriorityFilterCheck
			// 
			this.PriorityFilterCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PriorityFilterCheck.Checked = true;
			this.PriorityFilterCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.PriorityFilterCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PriorityFilterCheck.Location = new System.Drawing.Point(64, 176);
			this.PriorityFilterCheck.Name = "PriorityFilterCheck";
			this.PriorityFilterCheck.Size = new System.Drawing.Size(224, 24);
			this.PriorityFilterCheck.TabIndex = 2;
			this.PriorityFilterCheck.Text = "&Priority Filter";
			// 
			// RelayFilterInputControl
			// 
			this.Name = "RelayFilterInputControl";
			this.InputGroup.ResumeLayout(false);

		}
		#endregion


		#region 内容のXML化
		/// <summary>
		/// innerString is parsed as a fragment, so it may hold several top-level elements. Each one
		/// whose type attribute equals SourceAddressFilter or PriorityFilter is copied, in input
		/// order, only while its check box is checked.
		/// </summary>
		public override string ToString(string innerString)
		{
			XmlDocument outputDoc = new XmlDocument();
			XmlElement filters = outputDoc.CreateElement("filters");

			XmlDocumentFragment docfrag = outputDoc.CreateDocumentFragment();
			docfrag.InnerXml = innerString;

			foreach(XmlNode node in docfrag.ChildNodes)
			{
				if(node.Name == "assembly")
				{
					XmlAttribute nodeType = (XmlAttribute)node.Attributes.GetNamedItem("type");
					if(this.SourceAddressFilterCheck.Checked && nodeType.Value == "Syslog.Relay.Filter.SourceAddressFilter")
					{
						// Cloning gives a deep copy in outputDoc; the fragment node itself is not
						// moved into filters.
						filters.AppendChild(node.CloneNode(true));
					}
					else if(this.PriorityFilterCheck.Checked && nodeType.Value == "Syslog.Relay.Filter.PriorityFilter")
					{
						filters.AppendChild(node.CloneNode(true));
					}
				}
			}

			outputDoc.AppendChild(filters);
			return outputDoc.OuterXml;
		}
		#endregion
	}
}
