using System;
using System.Net;
using System.Windows.Forms;

namespace Syslog.Console.Controls
{
	/// <summary>
	/// IPAddress インスタンスを表現する Windows コントロールを提供します。
	/// </summary>
	public class IPAddressBox : System.Windows.Forms.TextBox
	{
		#region Component Designer generated code

		/// <summary>
		/// Created in InitializeComponent and owned by components. Replacing it through
		/// IPAddressErrorProvider changes where validation messages and the icon properties go.
		/// </summary>
		private ErrorProvider AddressErrorProvider;
		private System.ComponentModel.Container components = null;

		#endregion

		public IPAddressBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 長時間実行しているグラフィックオブジェクトが警告を生成しないようにアプリケーションリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) if (components != null) components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		///  必要なデザイナ変数。InitializeComponent に関連付けられます。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AddressErrorProvider = new ErrorProvider(this.components);

			this.Font = new System.Drawing.Font("Tahoma",
				9.0F, System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AddressErrorProvider.SetIconAlignment(this,
				ErrorIconAlignment.MiddleLeft);
			this.Text = "127.0.0.1";

			this.Validating += new
				System.ComponentModel.CancelEventHandler(Address_Validating);
			this.TextChanged += new
				System.EventHandler(IPAddressBox_TextChanged);
		}

		#region 内部イベントハンドラ

		/// <summary>
		/// The text is trimmed before parsing, so surrounding spaces never cause an error.
		/// </summary>
		private void Address_Validating(object sender,
			System.ComponentModel.CancelEventArgs e)
		{
			string addresstext = this.Text.Trim();
			if (addresstext.Length > 0)
			{
				try
				{
					// The parsed value is discarded; only whether Parse throws matters here.
					IPAddress.Parse(addresstext);
					this.AddressErrorProvider.SetError(this, string.Empty);
				}
				catch (Exception ex)
				{
					this.AddressErrorProvider.SetError(this, ex.Message);
					// Cancelling keeps focus in the box until the text parses or is emptied. For
					// example, "abc" shows Parse's message and focus stays.
					e.Cancel = true;
				}
			}
			else
				this.AddressErrorProvider.SetError(this, string.Empty);
		}

		private void IPAddressBox_TextChanged(object sender, System.EventArgs e)
		{
			// These event args are created and dropped here, so a Cancel set by the handler has no
			// effect. The empty-text branch only clears the error anyway.
			if (this.TextLength == 0)
				this.OnValidating(new System.ComponentModel.CancelEventArgs());
		}

		#endregion

		/// <summary>
		/// 現在のエラーの説明テキストを取得または設定します。
		/// </summary>
		public string Error
		{
			get { return this.IPAddressErrorProvider.GetError(this); }
			set { this.IPAddressErrorProvider.SetError(this, value); }
		}

		/// <summary>
		/// エラーアイコンを表示する位置を取得または設定します。
		/// </summary>
		public ErrorIconAlignment IconAlignment
		{
			get { return this.IPAddressErrorProvider.GetIconAlignment(this); }
			set { this.IPAddressErrorProvider.SetIconAlignment(this, value); }
		}

		/// <summary>
		/// エラーアイコンとコントロール間の余白をピクセル単位で取得または
		/// 設定します。
		/// </summary>
		public int IconPadding
		{
			get { return this.IPAddressErrorProvider.GetIconPadding(this); }
			set { this.IPAddressErrorProvider.SetIconPadding(this, value); }
		}

		/// <summary>
		/// TextBox に入力されたアドレス文字列を表す
		/// IPAddress インスタンスを取得または設定します。
		/// </summary>
		[System.ComponentModel.BrowsableAttribute(false)]
		[System.ComponentModel.DesignerSerializationVisibility(
		    System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public IPAddress Address
		{
			// The text is parsed again on every read, so this throws for empty or unparseable text
			// even though Validating accepts empty text.
			get { return IPAddress.Parse(this.Text.Trim()); }
			// A null value throws NullReferenceException from ToString.
			set { this.Text = value.ToString(); }
		}

		/// <summary>
		/// IPAddress の解析の失敗を通知するエラープロバイダを取得または
		/// 設定します。
		/// </summary>
		public ErrorProvider IPAddressErrorProvider
		{
			get { return this.AddressErrorProvider; }
			set { this.AddressErrorProvider = value; }
		}
	}

}
