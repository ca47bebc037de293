/*
 * Base for the config creator pages. It holds a GroupBox docked to fill the control, which
 * subclasses populate in their own InitializeComponent. It also defines a ToString(innerString)
 * hook that each page overrides to produce its XML.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// ConfigInputControl の概要の説明です。
	/// </summary>
	public class ConfigInputControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Protected so derived InitializeComponent methods can add their inputs to it and set its
		/// caption.
		/// </summary>
		protected System.Windows.Forms.GroupBox	InputGroup;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConfigInputControl()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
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

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.InputGroup = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// InputGroup
			// 
			this.InputGroup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InputGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.InputGroup.Location = new System.Drawing.Point(0, 0);
			this.InputGroup.Name = "InputGroup";
			this.InputGroup.Size = new System.Drawing.Size(350, 256);
			this.InputGroup.TabIndex = 0;
			this.InputGroup.TabStop = false;
			this.InputGroup.Text = "Config";
			// 
			// ConfigInputControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.InputGroup
																															});
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ConfigInputControl";
			this.Size = new System.Drawing.Size(350, 256);
			this.ResumeLayout(false);

		}
		#endregion

		public override string ToString()
		{
			// Delegates with an empty inner string, so each page's override runs even when called
			// with no argument.
			return ToString( string.Empty );
		}

		public virtual string ToString( string innerString )
		{
			// Default pass-through: pages that build no XML return what they were given.
			return innerString;
		}

	}
}
