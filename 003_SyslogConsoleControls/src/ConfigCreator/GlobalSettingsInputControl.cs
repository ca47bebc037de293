/*
 * Edits the server-wide settings, which are the default encoding and the rule for error packets,
 * and wraps the configuration built by the other controls into a settings document. Load selects
 * the default encoding and the first rule, Ignore. ToString then nests innerString inside a
 * configuration element and adds the two settings after it.
 */
namespace Syslog.Console.Controls.ConfigCreator {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;

	/// <summary>
	/// GlobalSettingsInputControl の概要の説明です。
	/// </summary>
	public class GlobalSettingsInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInputControl {
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.Windows.Forms.Label GlobalSettingDescription;
		private Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox EncodingCombo;
		private System.Windows.Forms.Label EncodingLabel;
		private System.Windows.Forms.ComboBox ErrorPacketCombo;
		private System.Windows.Forms.Label ErrorPacketLabel;
		private System.ComponentModel.Container components = null;

		public GlobalSettingsInputControl() {

			InitializeComponent();
		}


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows フォーム デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.GlobalSettingDescription = new System.Windows.Forms.Label();
			this.EncodingCombo = new Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox();
			this.EncodingLabel = new System.Windows.Forms.Label();
			this.ErrorPacketCombo = new System.Windows.Forms.ComboBox();
			this.ErrorPacketLabel = new System.Windows.Forms.Label();
			this.InputGroup.SuspendLayout();
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.Add(this.EncodingCombo);
			this.InputGroup.Controls.Add(this.EncodingLabel);
			this.InputGroup.Controls.Add(this.ErrorPacketCombo);
			this.InputGroup.Controls.Add(this.ErrorPacketLabel);
			this.InputGroup.Controls.Add(this.GlobalSettingDescription);
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Size = new System.Drawing.Size(350, 256);
			this.InputGroup.Text = "Global Settings";
			// 
			// GlobalSettingDescription
			// 
			this.GlobalSettingDescription.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.GlobalSettingDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.GlobalSettingDescription.Location = new System.Drawing.Point(24, 40);
			this.GlobalSettingDescription.Name = "GlobalSettingDescription";
			this.GlobalSettingDescription.Size = new System.Drawing.Size(288, 64);
			this.GlobalSettingDescription.TabIndex = 0;
			this.GlobalSettingDescription.Text = "Managed Syslog Server 全体の設定を行います。";
			// 
			// EncodingCombo
			// 
			this.EncodingCombo.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.EncodingCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EncodingCombo.Location = new System.Drawing.Point(40, 112);
			this.EncodingCombo.Name = "EncodingCombo";
			this.EncodingCombo.Size = new System.Drawing.Size(296, 22);
			this.EncodingCombo.TabIndex = 4;
			// 
			// EncodingLabel
			// 
			this.EncodingLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.EncodingLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EncodingLabel.Location = new System.Drawing.Point(24, 88);
			this.EncodingLabel.Name = "EncodingLabel";
			this.EncodingLabel.Size = new System.Drawing.Size(184, 22);
			this.EncodingLabel.TabIndex = 3;
			this.EncodingLabel.Text = "エンコード設定(&E):";
			// 
			// ErrorPacketCombo
			// 
			this.ErrorPacketCombo.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.ErrorPacketCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ErrorPacketCombo.Items.AddRange(new object[] {
																  "Ignore",
																  "Drop",
																  "Reject"});
			this.ErrorPacketCombo.Location = new System.Drawing.Point(40, 176);
			this.ErrorPacketCombo.Name = "ErrorPacketCombo";
			this.ErrorPacketCombo.Size = new System.Drawing.Size(296, 22);
			this.ErrorPacketCombo.TabIndex = 5;
			// 
			// ErrorPacketLabel
			// 
			this.ErrorPacketLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.ErrorPacketLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ErrorPacketLabel.Location = new System.Drawing.Point(24, 152);
			this.ErrorPacketLabel.Name = "ErrorPacketLabel";
			this.ErrorPacketLabel.Size = new System.Drawing.Size(184, 22);
			this.ErrorPacketLabel.TabIndex = 2;
			this.ErrorPacketLabel.Text = "エラーパケット処理(&P):";
			// 
			// GlobalSettingsInputControl
			// 
			this.Name = "GlobalSettingsInputControl";
			this.Size = new System.Drawing.Size(350, 256);
			this.Load += new System.EventHandler(this.GlobalSettingsInputControl_Load);
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		private void GlobalSettingsInputControl_Load(object sender, System.EventArgs e) {
			this.EncodingCombo.SetDefaultSelection();
			this.ErrorPacketCombo.SelectedIndex = 0;
		}

		/// <summary>
		/// Result:
		/// &lt;settings&gt;&lt;configuration&gt;innerString&lt;/configuration&gt;&lt;defaultEncoding
		/// name="..."/&gt;&lt;errorPacket rule="Ignore"/&gt;&lt;/settings&gt;. innerString is
		/// parsed as markup, so it must be a well-formed fragment or InnerXml throws XmlException.
		/// An empty string gives an empty configuration element.
		/// </summary>
		public override string ToString(string innerString) {
			XmlDocument contentDocument = new XmlDocument();

			XmlElement contentElement = contentDocument.CreateElement("settings");
			XmlElement configElement = contentDocument.CreateElement("configuration");
			configElement.InnerXml = innerString;
			XmlElement encodingElement = contentDocument.CreateElement("defaultEncoding");
			// Reading SelectedValue and SelectedItem needs the selections made in Load.
			encodingElement.SetAttribute("name", this.EncodingCombo.SelectedValue.ToString());
			XmlElement errorElement = contentDocument.CreateElement("errorPacket");
			errorElement.SetAttribute("rule", this.ErrorPacketCombo.SelectedItem.ToString());

			contentElement.AppendChild(configElement);
			contentElement.AppendChild(encodingElement);
			contentElement.AppendChild(errorElement);
			contentDocument.AppendChild(contentElement);

			return contentDocument.OuterXml;
		}


	}
}
