/*
 * Adds a multi-line description label beside the base control's group box. Subclasses such as
 * CollectorInputControl change its text and size. It does not override ToString(innerString), so
 * its output is innerString unchanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// ConfigInfoControl の概要の説明です。
	/// </summary>
	public class ConfigInfoControl : ConfigInputControl
	{
		/// <summary>
		/// Protected so derived pages can replace the description text and resize it in their own
		/// InitializeComponent.
		/// </summary>
		protected System.Windows.Forms.Label ConfigDescription;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ConfigInfoControl()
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
			this.ConfigDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// InputGroup
			// 
			this.InputGroup.Name = "InputGroup";
			// 
			// ConfigDescription
			// 
			this.ConfigDescription.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom);
			this.ConfigDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ConfigDescription.Location = new System.Drawing.Point(32, 40);
			this.ConfigDescription.Name = "ConfigDescription";
			this.ConfigDescription.Size = new System.Drawing.Size(288, 192);
			this.ConfigDescription.TabIndex = 1;
			this.ConfigDescription.Text = "Managed Syslog Server Config Creator";
			// 
			// ConfigInfoControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.ConfigDescription});
			this.Name = "ConfigInfoControl";
			this.Controls.SetChildIndex(this.InputGroup, 0);
			this.Controls.SetChildIndex(this.ConfigDescription, 0);
			this.ResumeLayout(false);

		}
		#endregion
	
	}
}
