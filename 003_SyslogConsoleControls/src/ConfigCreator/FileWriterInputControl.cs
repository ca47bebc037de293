/*
 * Edits the settings of a file log writer and serializes them to XML. The constructor builds the
 * controls and forces their creation, so Load picks the first rotation and the default encoding.
 * ToString then reads the rotation, folder, encoding and format into a simpleFileWriter element
 * and passes it through AssemblyElementCreator. The folder box is checked on Validating, and the
 * browse button opens the folder dialog at the folder it names.
 */
namespace Syslog.Console.Controls.ConfigCreator {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;

	/// <summary>
	/// FileWriterInputControl の概要の説明です。
	/// </summary>
	public class FileWriterInputControl : Syslog.Console.Controls.ConfigCreator.ConfigInputControl {
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.Windows.Forms.Label SavingFolderLabel;
		private System.Windows.Forms.Label RotationLabel;
		private System.Windows.Forms.ComboBox RotationCombo;
		private System.Windows.Forms.TextBox SavingFolderTextBox;
		private System.Windows.Forms.Button SavingFolderDialogButton;
		private System.Windows.Forms.Label EncodingLabel;
		/// <summary>
		/// ValueMember is WebName, so SelectedValue, which is written to the encoding attribute, is
		/// that property of the selected item.
		/// </summary>
		private Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox EncodingCombo;
		private System.Windows.Forms.Label LogFormatLabel;
		private System.Windows.Forms.TextBox LogFormatTextBox;

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.FolderBrowserDialog SavingFolderBrowser;
		private System.Windows.Forms.ErrorProvider FilePathErrorProvider;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FileWriterInputControl() : base() {
			InitializeComponent();
			
			// UserControl raises Load when its control is created, so the default selections are
			// made here, before ToString reads SelectedItem and SelectedValue, which need a
			// selection.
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
			this.SavingFolderLabel = new System.Windows.Forms.Label();
			this.SavingFolderTextBox = new System.Windows.Forms.TextBox();
			this.SavingFolderDialogButton = new System.Windows.Forms.Button();
			this.RotationLabel = new System.Windows.Forms.Label();
			this.RotationCombo = new System.Windows.Forms.ComboBox();
			this.EncodingLabel = new System.Windows.Forms.Label();
			this.EncodingCombo = new Syslog.Console.Controls.ConfigCreator.EncodingSelectorComboBox();
			this.LogFormatLabel = new System.Windows.Forms.Label();
			this.LogFormatTextBox = new System.Windows.Forms.TextBox();
			this.SavingFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.FilePathErrorProvider = new System.Windows.Forms.ErrorProvider();
			this.InputGroup.SuspendLayout();
			// 
			// InputGroup
			// 
			this.InputGroup.Controls.Add(this.LogFormatTextBox);
			this.InputGroup.Controls.Add(this.LogFormatLabel);
			this.InputGroup.Controls.Add(this.EncodingCombo);
			this.InputGroup.Controls.Add(this.EncodingLabel);
			this.InputGroup.Controls.Add(this.RotationCombo);
			this.InputGroup.Controls.Add(this.RotationLabel);
			this.InputGroup.Controls.Add(this.SavingFolderDialogButton);
			this.InputGroup.Controls.Add(this.SavingFolderTextBox);
			this.InputGroup.Controls.Add(this.SavingFolderLabel);
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Text = "Simple File Writer";
			// 
			// SavingFolderLabel
			// 
			this.SavingFolderLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.SavingFolderLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SavingFolderLabel.Location = new System.Drawing.Point(24, 88);
			this.SavingFolderLabel.Name = "SavingFolderLabel";
			this.SavingFolderLabel.Size = new System.Drawing.Size(296, 23);
			this.SavingFolderLabel.TabIndex = 2;
			this.SavingFolderLabel.Text = "ログ保存先フォルダ(&P):";
			// 
			// SavingFolderTextBox
			// 
			this.SavingFolderTextBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.FilePathErrorProvider.SetIconAlignment(this.SavingFolderTextBox, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.SavingFolderTextBox.Location = new System.Drawing.Point(24, 112);
			this.SavingFolderTextBox.Name = "SavingFolderTextBox";
			this.SavingFolderTextBox.Size = new System.Drawing.Size(312, 22);
			this.SavingFolderTextBox.TabIndex = 3;
			this.SavingFolderTextBox.Text = "%SystemRoot%\\System32\\Logfiles\\Syslog";
			this.SavingFolderTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.SavingFolderTextBox_Validating);
			this.SavingFolderTextBox.TextChanged += new System.EventHandler(this.SavingFolderTextBox_TextChanged);
			// 
			// SavingFolderDialogButton
			// 
			this.SavingFolderDialogButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.SavingFolderDialogButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SavingFolderDialogButton.Location = new System.Drawing.Point(256, 144);
			this.SavingFolderDialogButton.Name = "SavingFolderDialogButton";
			this.SavingFolderDialogButton.Size = new System.Drawing.Size(75, 32);
			this.SavingFolderDialogButton.TabIndex = 4;
			this.SavingFolderDialogButton.Text = "参照(&R)";
			this.SavingFolderDialogButton.Click += new System.EventHandler(this.SavingFolderDialogButton_Click);
			// 
			// RotationLabel
			// 
			this.RotationLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.RotationLabel.Location = new System.Drawing.Point(24, 192);
			this.RotationLabel.Name = "RotationLabel";
			this.RotationLabel.Size = new System.Drawing.Size(128, 23);
			this.RotationLabel.TabIndex = 5;
			this.RotationLabel.Text = "保存間隔(&I):";
			// 
			// RotationCombo
			// 
			this.RotationCombo.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.RotationCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.RotationCombo.Items.AddRange(new object[] {
															   "Daily",
															   "Weekly",
															   "Monthly"});
			this.RotationCombo.Location = new System.Drawing.Point(152, 192);
			this.RotationCombo.Name = "RotationCombo";
			this.RotationCombo.Size = new System.Drawing.Size(184, 22);
			this.RotationCombo.TabIndex = 6;
			// 
			// EncodingLabel
			// 
			this.EncodingLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.EncodingLabel.Location = new System.Drawing.Point(24, 224);
			this.EncodingLabel.Name = "EncodingLabel";
			this.EncodingLabel.Size = new System.Drawing.Size(128, 23);
			this.EncodingLabel.TabIndex = 7;
			this.EncodingLabel.Text = "文字コード(&E):";
			// 
			// EncodingCombo
			// 
			this.EncodingCombo.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.EncodingCombo.DisplayMember = "EncodingName";
			this.EncodingCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EncodingCombo.Location = new System.Drawing.Point(152, 224);
			this.EncodingCombo.Name = "EncodingCombo";
			this.EncodingCombo.Size = new System.Drawing.Size(184, 22);
			this.EncodingCombo.TabIndex = 8;
			this.EncodingCombo.ValueMember = "WebName";
			// 
			// LogFormatLabel
			// 
			this.LogFormatLabel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.LogFormatLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.LogFormatLabel.Location = new System.Drawing.Point(24, 32);
			this.LogFormatLabel.Name = "LogFormatLabel";
			this.LogFormatLabel.Size = new System.Drawing.Size(296, 23);
			this.LogFormatLabel.TabIndex = 0;
			this.LogFormatLabel.Text = "保存フォーマット(&F):";
			// 
			// LogFormatTextBox
			// 
			this.LogFormatTextBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.LogFormatTextBox.Location = new System.Drawing.Point(24, 56);
			this.LogFormatTextBox.Name = "LogFormatTextBox";
			this.LogFormatTextBox.Size = new System.Drawing.Size(312, 22);
			this.LogFormatTextBox.TabIndex = 1;
			this.LogFormatTextBox.Text = "{DateTime}.{DateTime:ff} {DestAddress:host} {Syslog:PRI}{Syslog:HEADER} {Syslog:M" +
				"SG}";
			// 
			// SavingFolderBrowser
			// 
			this.SavingFolderBrowser.Description = "ログファイルを保存するフォルダを選択してください。";
			// 
			// FilePathErrorProvider
			// 
			this.FilePathErrorProvider.ContainerControl = this;
			// 
			// FileWriterInputControl
			// 
			this.Name = "FileWriterInputControl";
			this.Load += new System.EventHandler(this.FileWriterInputControl_Load);
			this.InputGroup.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// innerString is not used. The element has the form &lt;simpleFileWriter rotation
		/// outputPath encoding&gt;format text&lt;/simpleFileWriter&gt;. The folder is written as
		/// typed, so %SystemRoot% stays unexpanded.
		/// </summary>
		public override string ToString(string innerString) {
			XmlDocument contentDocument = new XmlDocument();

			XmlElement contentElement = contentDocument.CreateElement("simpleFileWriter");
			XmlAttribute rotationAttribute = contentDocument.CreateAttribute("rotation");
			rotationAttribute.Value = this.RotationCombo.SelectedItem.ToString();
			XmlAttribute outputPathAttribute = contentDocument.CreateAttribute("outputPath");
			outputPathAttribute.Value = this.SavingFolderTextBox.Text;
			XmlAttribute encodingAttribute = contentDocument.CreateAttribute("encoding");
			encodingAttribute.Value = this.EncodingCombo.SelectedValue.ToString();

			contentElement.Attributes.Append(rotationAttribute);
			contentElement.Attributes.Append(outputPathAttribute);
			contentElement.Attributes.Append(encodingAttribute);
			
			XmlText bodyText = contentDocument.CreateTextNode(this.LogFormatTextBox.Text);
			contentElement.AppendChild(bodyText);

			AssemblyElementCreator aec = new AssemblyElementCreator("logfile-writer", "Syslog.Collector.Writer.SimpleFileWriter", "mlog_coll");
			// A deep import lets the returned node and its children become this document's root.
			XmlNode aecNode = contentDocument.ImportNode(aec.ToNode(contentElement), true);
			contentDocument.AppendChild(aecNode);

			return contentDocument.OuterXml;
		}

		private void FileWriterInputControl_Load(object sender, System.EventArgs e) {
			this.RotationCombo.SelectedIndex = 0;
			this.EncodingCombo.SetDefaultSelection();
		}

		private void SavingFolderTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
			if(this.SavingFolderTextBox.TextLength > 0) {
				try {
					// GetFullPath only tests the path's syntax, and its result is dropped.
					string expandedPath = System.IO.Path.GetFullPath(this.SavingFolderTextBox.Text);
					this.FilePathErrorProvider.SetError(this.SavingFolderTextBox, string.Empty);
				}
				catch(Exception ex) {
					this.FilePathErrorProvider.SetError(this.SavingFolderTextBox, ex.Message);
					// Cancelling keeps focus in the box until the path parses or the box is
					// emptied.
					e.Cancel = true;
				}
			}
			else {
				this.FilePathErrorProvider.SetError(this.SavingFolderTextBox, string.Empty);
			}
		}

		private void SavingFolderTextBox_TextChanged(object sender, System.EventArgs e) {
			// Validating accepts an empty path, so the icon is cleared at once, without waiting
			// for a focus change.
			if(this.SavingFolderTextBox.TextLength == 0) {
				this.FilePathErrorProvider.SetError(this.SavingFolderTextBox, string.Empty);
			}
		}

		private void SavingFolderDialogButton_Click(object sender, System.EventArgs e) {
			// The dialog needs a real folder, so variables such as %SystemRoot% are expanded
			// first. OK replaces the text with the absolute chosen path, and Cancel leaves the
			// text as it was.
			string expandedPath = Environment.ExpandEnvironmentVariables(this.SavingFolderTextBox.Text);
			this.SavingFolderBrowser.SelectedPath = expandedPath;
			DialogResult result = this.SavingFolderBrowser.ShowDialog();
			if(result == DialogResult.OK) {
				this.SavingFolderTextBox.Text = this.SavingFolderBrowser.SelectedPath;
			}
		}
	}
}
