namespace Syslog.Console.Controls {
  /// <summary>
  /// ConfigConsoleControl の概要の説明です。
  /// </summary>
  public partial class ConfigConsoleControl : System.Windows.Forms.UserControl {
    private System.Windows.Forms.GroupBox ConfigGroup;
    private System.Windows.Forms.Label ConfigFilePathLabel;
    private System.Windows.Forms.TextBox ConfigFilePath;
    private System.Windows.Forms.Button ConfigFileOpenButton;
    private System.Windows.Forms.OpenFileDialog ConfigFileOpenDialog;
    /// <summary> 
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary> 
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    protected override void Dispose(bool disposing) {
      if(disposing) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region コンポーネント デザイナ で生成されたコード
    /// <summary> 
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigConsoleControl));
      this.ConfigGroup = new System.Windows.Forms.GroupBox();
      this.ConfigFileOpenButton = new System.Windows.Forms.Button();
      this.ConfigFilePath = new System.Windows.Forms.TextBox();
      this.ConfigFilePathLabel = new System.Windows.Forms.Label();
      this.ConfigBrowser = new AxSHDocVw.AxWebBrowser();
      this.ConfigFileOpenDialog = new System.Windows.Forms.OpenFileDialog();
      this.ConfigGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ConfigBrowser)).BeginInit();
      this.SuspendLayout();
      // 
      // ConfigGroup
      // 
      this.ConfigGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.ConfigGroup.Controls.Add(this.ConfigFileOpenButton);
      this.ConfigGroup.Controls.Add(this.ConfigFilePath);
      this.ConfigGroup.Controls.Add(this.ConfigFilePathLabel);
      this.ConfigGroup.Controls.Add(this.ConfigBrowser);
      this.ConfigGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.ConfigGroup.Location = new System.Drawing.Point(8, 8);
      this.ConfigGroup.Name = "ConfigGroup";
      this.ConfigGroup.Size = new System.Drawing.Size(584, 336);
      this.ConfigGroup.TabIndex = 0;
      this.ConfigGroup.TabStop = false;
      this.ConfigGroup.Text = "app.config";
      // 
      // ConfigFileOpenButton
      // 
      this.ConfigFileOpenButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.ConfigFileOpenButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.ConfigFileOpenButton.Location = new System.Drawing.Point(504, 24);
      this.ConfigFileOpenButton.Name = "ConfigFileOpenButton";
      this.ConfigFileOpenButton.Size = new System.Drawing.Size(75, 24);
      this.ConfigFileOpenButton.TabIndex = 2;
      this.ConfigFileOpenButton.Text = "参照(&R)";
      this.ConfigFileOpenButton.Click += new System.EventHandler(this.ConfigFileOpenButton_Click);
      // 
      // ConfigFilePath
      // 
      this.ConfigFilePath.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right;
      this.ConfigFilePath.Location = new System.Drawing.Point(128, 24);
      this.ConfigFilePath.Name = "ConfigFilePath";
      this.ConfigFilePath.ReadOnly = true;
      this.ConfigFilePath.Size = new System.Drawing.Size(368, 22);
      this.ConfigFilePath.TabIndex = 1;
      this.ConfigFilePath.Text = "";
      this.ConfigFilePath.TextChanged += new System.EventHandler(this.ConfigFilePath_TextChanged);
      // 
      // ConfigFilePathLabel
      // 
      this.ConfigFilePathLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.ConfigFilePathLabel.Location = new System.Drawing.Point(8, 24);
      this.ConfigFilePathLabel.Name = "ConfigFilePathLabel";
      this.ConfigFilePathLabel.Size = new System.Drawing.Size(112, 23);
      this.ConfigFilePathLabel.TabIndex = 0;
      this.ConfigFilePathLabel.Text = "設定ファイルパス(&P):";
      this.ConfigFilePathLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // ConfigBrowser
      // 
      this.ConfigBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.ConfigBrowser.ContainingControl = this;
      this.ConfigBrowser.Enabled = true;
      this.ConfigBrowser.Location = new System.Drawing.Point(8, 51);
      this.ConfigBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("ConfigBrowser.OcxState")));
      this.ConfigBrowser.Size = new System.Drawing.Size(568, 277);
      this.ConfigBrowser.TabIndex = 3;
      this.ConfigBrowser.TabStop = false;
      // 
      // ConfigFileOpenDialog
      // 
      this.ConfigFileOpenDialog.DefaultExt = "config";
      this.ConfigFileOpenDialog.Filter = ".config ファイル (*.config)|*.config|すべてのファイル|*.*";
      // 
      // ConfigConsoleControl
      // 
      this.Controls.Add(this.ConfigGroup);
      this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Name = "ConfigConsoleControl";
      this.Size = new System.Drawing.Size(600, 350);
      this.Load += new System.EventHandler(this.ConfigConsoleControl_Load);
      this.ConfigGroup.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.ConfigBrowser)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
