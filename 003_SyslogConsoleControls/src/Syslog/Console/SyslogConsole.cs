/*
 * Main window of the console, started by Main, with a tab control of four pages for the service
 * view, configuration creation, detailed settings and a monitor placeholder. On load it fills the
 * Window menu with one item per tab, and clicking an item selects the tab whose text matches. The
 * detailed-settings page gets its control only on first selection.
 */
using System;
using System.ServiceProcess;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syslog.Console
{
    /// <summary>
    /// Summary description for SyslogConsole.
    /// </summary>
    public class SyslogConsole : System.Windows.Forms.Form
    {
        private Syslog.Console.Controls.ServiceConsoleControl ServiceConsole;
        private System.Windows.Forms.MenuItem ConsoleMenuFile;
        private System.Windows.Forms.StatusBar ConsoleStatus;
        private System.Windows.Forms.Panel ConsoleModePanel;
        private System.Windows.Forms.TabControl ConsoleModeTab;
        private System.Windows.Forms.TabPage ServiceViewPage;
        private System.Windows.Forms.TabPage TraceViewPage;
        private System.Windows.Forms.TabPage ConfigViewPage;
        private System.Windows.Forms.TabPage ConfigCreatePage;
        private Syslog.Console.Controls.ConfigCreateControl ConfigCreator;
        private System.Windows.Forms.Label ComingSoonLabel;
        private System.Windows.Forms.MainMenu ConsoleMenu;
        private System.Windows.Forms.MenuItem FileMenuItem;
        private System.Windows.Forms.MenuItem FileExitMenuItem;
        private System.Windows.Forms.MenuItem HelpMenuItem;
        private System.Windows.Forms.MenuItem AboutHelpMenuItem;
        private System.Windows.Forms.MenuItem WindowMenuItem;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SyslogConsole()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and the check
            // keeps Dispose from throwing.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ConsoleMenuFile = new System.Windows.Forms.MenuItem();
            this.ConsoleStatus = new System.Windows.Forms.StatusBar();
            this.ConsoleModePanel = new System.Windows.Forms.Panel();
            this.ConsoleModeTab = new System.Windows.Forms.TabControl();
            this.ServiceViewPage = new System.Windows.Forms.TabPage();
            this.ServiceConsole = new Syslog.Console.Controls.ServiceConsoleControl();
            this.ConfigCreatePage = new System.Windows.Forms.TabPage();
            this.ConfigCreator = new Syslog.Console.Controls.ConfigCreateControl();
            this.ConfigViewPage = new System.Windows.Forms.TabPage();
            this.TraceViewPage = new System.Windows.Forms.TabPage();
            this.ComingSoonLabel = new System.Windows.Forms.Label();
            this.ConsoleMenu = new System.Windows.Forms.MainMenu();
            this.FileMenuItem = new System.Windows.Forms.MenuItem();
            this.FileExitMenuItem = new System.Windows.Forms.MenuItem();
            this.HelpMenuItem = new System.Windows.Forms.MenuItem();
            this.AboutHelpMenuItem = new System.Windows.Forms.MenuItem();
            this.WindowMenuItem = new System.Windows.Forms.MenuItem();
            this.ConsoleModePanel.SuspendLayout();
            this.ConsoleModeTab.SuspendLayout();
            this.ServiceViewPage.SuspendLayout();
            this.ConfigCreatePage.SuspendLayout();
            this.TraceViewPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConsoleMenuFile
            // 
            this.ConsoleMenuFile.Index = -1;
            this.ConsoleMenuFile.Text = "ファイル(&F)";
            // 
            // ConsoleStatus
            // 
            this.ConsoleStatus.Location = new System.Drawing.Point(0, 424);
            this.ConsoleStatus.Name = "ConsoleStatus";
            this.ConsoleStatus.ShowPanels = true;
            this.ConsoleStatus.Size = new System.Drawing.Size(632, 22);
            this.ConsoleStatus.TabIndex = 1;
            // 
            // ConsoleModePanel
            // 
            this.ConsoleModePanel.Controls.Add(this.ConsoleModeTab);
            this.ConsoleModePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConsoleModePanel.DockPadding.Bottom = 2;
            this.ConsoleModePanel.DockPadding.Left = 4;
            this.ConsoleModePanel.DockPadding.Right = 4;
            this.ConsoleModePanel.DockPadding.Top = 8;
            this.ConsoleModePanel.Location = new System.Drawing.Point(0, 0);
            this.ConsoleModePanel.Name = "ConsoleModePanel";
            this.ConsoleModePanel.Size = new System.Drawing.Size(632, 424);
            this.ConsoleModePanel.TabIndex = 0;
            // 
            // ConsoleModeTab
            // 
            this.ConsoleModeTab.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.ConsoleModeTab.Controls.Add(this.ServiceViewPage);
            this.ConsoleModeTab.Controls.Add(this.ConfigCreatePage);
            this.ConsoleModeTab.Controls.Add(this.ConfigViewPage);
            this.ConsoleModeTab.Controls.Add(this.TraceViewPage);
            this.ConsoleModeTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConsoleModeTab.Location = new System.Drawing.Point(4, 8);
            this.ConsoleModeTab.Name = "ConsoleModeTab";
            this.ConsoleModeTab.SelectedIndex = 0;
            this.ConsoleModeTab.Size = new System.Drawing.Size(624, 414);
            this.ConsoleModeTab.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.ConsoleModeTab.TabIndex = 1;
            this.ConsoleModeTab.SelectedIndexChanged += new System.EventHandler(this.ConsoleModeTab_SelectedIndexChanged);
            // 
            // ServiceViewPage
            // 
            this.ServiceViewPage.Controls.Add(this.ServiceConsole);
            this.ServiceViewPage.Location = new System.Drawing.Point(4, 26);
            this.ServiceViewPage.Name = "ServiceViewPage";
            this.ServiceViewPage.Size = new System.Drawing.Size(616, 384);
            this.ServiceViewPage.TabIndex = 0;
            this.ServiceViewPage.Text = "サービス";
            // 
            // ServiceConsole
            // 
            this.ServiceConsole.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ServiceConsole.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ServiceConsole.Location = new System.Drawing.Point(0, 0);
            this.ServiceConsole.Name = "ServiceConsole";
            this.ServiceConsole.Size = new System.Drawing.Size(616, 384);
            this.ServiceConsole.TabIndex = 0;
            // 
            // ConfigCreatePage
            // 
            this.ConfigCreatePage.Controls.Add(this.ConfigCreator);
            this.ConfigCreatePage.Location = new System.Drawing.Point(4, 24);
            this.ConfigCreatePage.Name = "ConfigCreatePage";
            this.ConfigCreatePage.Size = new System.Drawing.Size(616, 386);
            this.ConfigCreatePage.TabIndex = 4;
            this.ConfigCreatePage.Text = "環境構成";
            // 
            // ConfigCreator
            // 
            this.ConfigCreator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfigCreator.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ConfigCreator.Location = new System.Drawing.Point(0, 0);
            this.ConfigCreator.Name = "ConfigCreator";
            this.ConfigCreator.Size = new System.Drawing.Size(616, 386);
            this.ConfigCreator.TabIndex = 0;
            // 
            // ConfigViewPage
            // 
            this.ConfigViewPage.Location = new System.Drawing.Point(4, 24);
            this.ConfigViewPage.Name = "ConfigViewPage";
            this.ConfigViewPage.Size = new System.Drawing.Size(616, 386);
            this.ConfigViewPage.TabIndex = 3;
            this.ConfigViewPage.Text = "詳細設定";
            // 
            // TraceViewPage
            // 
            this.TraceViewPage.Controls.Add(this.ComingSoonLabel);
            this.TraceViewPage.Location = new System.Drawing.Point(4, 24);
            this.TraceViewPage.Name = "TraceViewPage";
            this.TraceViewPage.Size = new System.Drawing.Size(616, 386);
            this.TraceViewPage.TabIndex = 2;
            this.TraceViewPage.Text = "Syslog モニタ";
            this.TraceViewPage.Visible = false;
            // 
            // ComingSoonLabel
            // 
            this.ComingSoonLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.ComingSoonLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ComingSoonLabel.Location = new System.Drawing.Point(40, 32);
            this.ComingSoonLabel.Name = "ComingSoonLabel";
            this.ComingSoonLabel.Size = new System.Drawing.Size(376, 25);
            this.ComingSoonLabel.TabIndex = 0;
            this.ComingSoonLabel.Text = "Coming Soon...";
            // 
            // ConsoleMenu
            // 
            this.ConsoleMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.FileMenuItem,
																						this.WindowMenuItem,
																						this.HelpMenuItem});
            // 
            // FileMenuItem
            // 
            this.FileMenuItem.Index = 0;
            this.FileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.FileExitMenuItem});
            this.FileMenuItem.Text = "ファイル(&F)";
            // 
            // FileExitMenuItem
            // 
            this.FileExitMenuItem.Index = 0;
            this.FileExitMenuItem.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            this.FileExitMenuItem.Text = "終了(&X)";
            this.FileExitMenuItem.Click += new System.EventHandler(this.FileExitMenuItem_Click);
            // 
            // HelpMenuItem
            // 
            this.HelpMenuItem.Index = 2;
            this.HelpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.AboutHelpMenuItem});
            this.HelpMenuItem.Text = "ヘルプ(&H)";
            // 
            // AboutHelpMenuItem
            // 
            this.AboutHelpMenuItem.Enabled = false;
            this.AboutHelpMenuItem.Index = 0;
            this.AboutHelpMenuItem.Text = "バージョン情報(&A)";
            this.AboutHelpMenuItem.Click += new System.EventHandler(this.AboutHelpMenuItem_Click);
            // 
            // WindowMenuItem
            // 
            this.WindowMenuItem.Index = 1;
            this.WindowMenuItem.Text = "ウィンドウ(&W)";
            // 
            // SyslogConsole
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(632, 446);
            this.Controls.Add(this.ConsoleModePanel);
            this.Controls.Add(this.ConsoleStatus);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Menu = this.ConsoleMenu;
            this.Name = "SyslogConsole";
            this.Text = "Managed Syslog Console";
            this.Load += new System.EventHandler(this.SyslogConsole_Load);
            this.ConsoleModePanel.ResumeLayout(false);
            this.ConsoleModeTab.ResumeLayout(false);
            this.ServiceViewPage.ResumeLayout(false);
            this.ConfigCreatePage.ResumeLayout(false);
            this.TraceViewPage.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
        static void Main() 
        {
			// Visual styles must be enabled before any window is created, so this comes before the
			// form is constructed.
			Application.EnableVisualStyles();
			Application.Run(new SyslogConsole());
        }

        private void SyslogConsole_Load(object sender, System.EventArgs e)
        {
            // The menu items copy each tab's Text at load time, so a tab renamed later would no
            // longer be matched by WindowSubMenuItem_Click.
            this.WindowMenuItemInitializer();
            // Focus moves forward twice in tab order, wrapping and entering nested controls, so it
            // starts two stops past the active control.
            this.SelectNextControl(this.ActiveControl, true, true, true, true);
            this.SelectNextControl(this.ActiveControl, true, true, true, true);
        }

        private void ConsoleModeTab_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The Controls.Count check means the ConfigConsoleControl is built only on the first
            // visit, and later selections reuse it instead of stacking a second one.
            if (this.ConsoleModeTab.SelectedTab == this.ConfigViewPage
                            && this.ConsoleModeTab.SelectedTab.Controls.Count == 0)
            {
                // The wait cursor is shown while the control is constructed and added, then
                // restored.
                Cursor.Current = Cursors.WaitCursor;
                Controls.ConfigConsoleControl configConsole = new Syslog.Console.Controls.ConfigConsoleControl();
                configConsole.Dock = DockStyle.Fill;
                this.ConsoleModeTab.SelectedTab.Controls.Add(configConsole);
                Cursor.Current = Cursors.Default;
                return;
            }
        }

        private void FileExitMenuItem_Click(object sender, System.EventArgs e)
        {
            // This is the form passed to Application.Run, so closing it ends the message loop, and
            // the Alt+F4 shortcut also reaches this handler.
            this.Close();
        }

        private void AboutHelpMenuItem_Click(object sender, System.EventArgs e)
        {
        }

        private void WindowSubMenuItem_Click(object sender, System.EventArgs e)
        {
            // Pages are matched by text, and the first match wins, so two tabs with equal text
            // both select the earlier one; if nothing matches, the selection stays unchanged.
            foreach (TabPage page in this.ConsoleModeTab.TabPages)
            {
                if (((System.Windows.Forms.MenuItem)sender).Text == page.Text)
                {
                    this.ConsoleModeTab.SelectedTab = page;
                    break;
                }
            }
        }

        private void WindowMenuItemInitializer()
        {
            foreach (TabPage page in this.ConsoleModeTab.TabPages)
            {
                // Every generated item routes its click to WindowSubMenuItem_Click, which relies
                // on the item text equalling the page text.
                this.WindowMenuItem.MenuItems.Add(page.Text, new EventHandler(this.WindowSubMenuItem_Click));
            }
        }
    }
}
