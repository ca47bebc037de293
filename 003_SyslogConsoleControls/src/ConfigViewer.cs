/*
 * Holds a read-only, unwrapped, scrolling text box that callers fill through the public
 * PreviewTextBox, and one button, also bound to Enter and Escape, that sets DialogResult to OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syslog.Console.Controls
{
	/// <summary>
	/// 作成した構成ファイルのプレビューを表示するダイアログです。
	/// </summary>
	public class ConfigViewer : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox PreviewTextBox;
		private System.Windows.Forms.Button CloseButton;

		public ConfigViewer()
		{
			InitializeComponent();
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.PreviewTextBox = new System.Windows.Forms.TextBox();
			this.CloseButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// PreviewTextBox
			// 
			this.PreviewTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PreviewTextBox.Location = new System.Drawing.Point(8, 8);
			this.PreviewTextBox.Multiline = true;
			this.PreviewTextBox.Name = "PreviewTextBox";
			this.PreviewTextBox.ReadOnly = true;
			this.PreviewTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.PreviewTextBox.Size = new System.Drawing.Size(576, 400);
			this.PreviewTextBox.TabIndex = 0;
			this.PreviewTextBox.WordWrap = false;
			// 
			// CloseButton
			// 
			this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CloseButton.Location = new System.Drawing.Point(480, 416);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(104, 32);
			this.CloseButton.TabIndex = 1;
			this.CloseButton.Text = "閉じる(&C)";
			// 
			// ConfigViewer
			// 
			this.AcceptButton = this.CloseButton;
			this.CancelButton = this.CloseButton;
			this.ClientSize = new System.Drawing.Size(592, 456);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.CloseButton,
																		  this.PreviewTextBox});
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ConfigViewer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "構成ファイルのプレビュー";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
