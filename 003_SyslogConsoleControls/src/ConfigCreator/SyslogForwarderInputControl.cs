/*
 * Edits a syslog forwarder's target host, port and encoding and serializes them to XML. The
 * constructor forces control creation, so Load picks the default encoding before ToString reads
 * it. ToString builds a forward element and passes it through AssemblyElementCreator.
 */
namespace Syslog.Console.Controls.ConfigCreator {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;

	/// <summary>
	/// SyslogForwarderInputControl の概要の説明です。
	/// </summary>
	public class SyslogForwarderInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInputControl {
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.Windows.Forms.Label ForwardingHostLabel;
		private System.Windows.Forms.TextBox ForwardingHost;
		private System.Windows.Forms.Label PortLabel;
		/// <summary>
		/// The port range is 0 to 65535, with Minimum left at its default, and the value starts at
		/// 514.
		/// </summary>
		private System.Windows.Forms.NumericUpDown PortUpDown;
		private System.Windows.Forms.Label EncodingLabel;
		private Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox EncodingCombo;

		private System.ComponentModel.Container components = null;

		public SyslogForwarderInputControl() {

			InitializeComponent();
			this.CreateControl();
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
			this.ForwardingHostLabel = new System.Windows.Forms.Label();
			this.ForwardingHost = new System.Windows.Forms.TextBox();
			this.PortLabel = new System.Windows.Forms.Label();
			this.PortUpDown = new System.Windows.Forms.NumericUpDown();
			this.EncodingLabel = new System.Windows.Forms.Label();
			this.EncodingCombo = new Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox();
			this.InputGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PortUpDown)).BeginInit();
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.Add(this.EncodingCombo);
			this.InputGroup.Controls.Add(this.PortUpDown);
			this.InputGroup.Controls.Add(this.PortLabel);
			this.InputGroup.Controls.Add(this.ForwardingHost);
			this.InputGroup.Controls.Add(this.ForwardingHostLabel);
			this.InputGroup.Controls.Add(this.EncodingLabel);
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Simple Syslog Forwarder";
			// 
			// ForwardingHostLabel
			// 
			this.ForwardingHostLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.ForwardingHostLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ForwardingHostLabel.Location = new System.Drawing.Point(24, 32);
			this.ForwardingHostLabel.Name = "ForwardingHostLabel";
			this.ForwardingHostLabel.Size = new System.Drawing.Size(224, 23);
			this.ForwardingHostLabel.TabIndex = 0;
			this.ForwardingHostLabel.Text = "転送先ホスト(&F):";
			// 
			// ForwardingHost
			// 
			this.ForwardingHost.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.ForwardingHost.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ForwardingHost.Location = new System.Drawing.Point(24, 56);
			this.ForwardingHost.Name = "ForwardingHost";
			this.ForwardingHost.Size = new System.Drawing.Size(240, 22);
			this.ForwardingHost.TabIndex = 1;
			this.ForwardingHost.Text = "";
			// 
			// PortLabel
			// 
			this.PortLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.PortLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PortLabel.Location = new System.Drawing.Point(272, 32);
			this.PortLabel.Name = "PortLabel";
			this.PortLabel.Size = new System.Drawing.Size(64, 23);
			this.PortLabel.TabIndex = 2;
			this.PortLabel.Text = "ポート(&P):";
			// 
			// PortUpDown
			// 
			this.PortUpDown.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.PortUpDown.Location = new System.Drawing.Point(272, 56);
			this.PortUpDown.Maximum = new System.Decimal(new int[] {
																	   65535,
																	   0,
																	   0,
																	   0});
			this.PortUpDown.Name = "PortUpDown";
			this.PortUpDown.Size = new System.Drawing.Size(64, 22);
			this.PortUpDown.TabIndex = 3;
			this.PortUpDown.Value = new System.Decimal(new int[] {
																	 514,
																	 0,
																	 0,
																	 0});
			this.PortUpDown.Enter += new System.EventHandler(this.PortUpDown_Enter);
			// 
			// EncodingLabel
			// 
			this.EncodingLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.EncodingLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EncodingLabel.Location = new System.Drawing.Point(24, 88);
			this.EncodingLabel.Name = "EncodingLabel";
			this.EncodingLabel.Size = new System.Drawing.Size(224, 23);
			this.EncodingLabel.TabIndex = 4;
			this.EncodingLabel.Text = "文字コード(&E):";
			// 
			// EncodingCombo
			// 
			this.EncodingCombo.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.EncodingCombo.DisplayMember = "EncodingName";
			this.EncodingCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EncodingCombo.Location = new System.Drawing.Point(24, 112);
			this.EncodingCombo.Name = "EncodingCombo";
			this.EncodingCombo.Size = new System.Drawing.Size(240, 22);
			this.EncodingCombo.TabIndex = 5;
			this.EncodingCombo.ValueMember = "WebName";
			// 
			// SyslogForwarderInputControl
			// 
			this.Name = "SyslogForwarderInputControl";
			this.Load += new System.EventHandler(this.SyslogForwarderInputControl_Load);
			this.InputGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PortUpDown)).EndInit();

		}
		#endregion

		private void SyslogForwarderInputControl_Load(object sender, System.EventArgs e) {
			this.EncodingCombo.SetDefaultSelection();
		}

		private void PortUpDown_Enter(object sender, System.EventArgs e) {
			// Selecting as many characters as the value prints, for example 3 for 514, highlights
			// the whole number so that typing replaces it.
			this.PortUpDown.Select(0, this.PortUpDown.Value.ToString().Length);
		}

		/// <summary>
		/// innerString is not used. The host text is written unchecked, so an empty box gives an
		/// empty destinationAddress. The port is the decimal's text, for example 514.
		/// </summary>
		public override string ToString(string innerString) {
			XmlDocument contentDocument = new XmlDocument();

			XmlElement contentElement = contentDocument.CreateElement("forward");
			XmlAttribute encodingAttribute = contentDocument.CreateAttribute("encoding");
			encodingAttribute.Value = this.EncodingCombo.SelectedValue.ToString();
			XmlAttribute addressAttribute = contentDocument.CreateAttribute("destinationAddress");
			addressAttribute.Value = this.ForwardingHost.Text;
			XmlAttribute portAttribute = contentDocument.CreateAttribute("destinationPort");
			portAttribute.Value = this.PortUpDown.Value.ToString();

			contentElement.Attributes.Append(encodingAttribute);
			contentElement.Attributes.Append(addressAttribute);
			contentElement.Attributes.Append(portAttribute);

			AssemblyElementCreator aec = new AssemblyElementCreator("syslog-forwarder", "Syslog.Collector.Writer.SimpleSyslogForwarder", "mlog_coll");
			// A deep import makes the node and its children belong to contentDocument, so the node
			// can be its root.
			XmlNode aecNode = contentDocument.ImportNode(aec.ToNode(contentElement), true);
			contentDocument.AppendChild(aecNode);

			return contentDocument.OuterXml;
		}
	}
}
