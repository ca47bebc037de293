/*
 * Builds the full path of a config file beside the executing assembly and shows it in the
 * read-only path box. Each change to that text makes the embedded web browser display the file, so
 * both load and the browse button trigger display.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Syslog.Console.Controls {
  /// <summary>
  /// ConfigConsoleControl の概要の説明です。
  /// </summary>
  public partial class ConfigConsoleControl : UserControl {
    /// <summary>
    /// InitializeComponent creates this browser, so the handlers rely on the constructor having run
    /// it first.
    /// </summary>
    AxSHDocVw.AxWebBrowser ConfigBrowser = null;

    const string AppConfigFileName = "mlog_ctl.exe.config";

    public ConfigConsoleControl() {
      InitializeComponent();
    }

    #region イベントハンドラ
    private void ConfigConsoleControl_Load(object sender, EventArgs e) {
      string AppConfigFilePath = Path.Combine(
        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
        AppConfigFileName
      );
      // Assigning Text raises TextChanged, which performs the first navigation.
      ConfigFilePath.Text = Path.GetFullPath(AppConfigFilePath);
    }
    private void ConfigFilePath_TextChanged(object sender, EventArgs e) {
      object nullObject = null;
      ConfigBrowser.Navigate(ConfigFilePath.Text,
        ref nullObject, ref nullObject, ref nullObject, ref nullObject);
      // Moving the caret to the end keeps the file name visible.
      ConfigFilePath.SelectionStart = ConfigFilePath.Text.Length;
    }
    private void ConfigFileOpenButton_Click(object sender, EventArgs e) {
      // On cancel the path stays unchanged and nothing is reloaded.
      if (DialogResult.OK == ConfigFileOpenDialog.ShowDialog()) {
        ConfigFilePath.Text = ConfigFileOpenDialog.FileName;
      }
    }
    #endregion
  }
}
