/*
 * Builds a syslog service configuration file from a set of input pages, then previews or saves it.
 * The section tree on the left and the tab control on the right stay in step because each node's
 * text equals a page's text, so choosing one selects the other. The build walks the tree children
 * first: each node's child fragments are joined and handed to the input control on that node's
 * page. The root fragments become the body of a syslogConfig element inside a configuration
 * document that also declares its section handlers. Preview shows that XML, and save writes it in
 * the encoding picked by the dialog's file-type filter.
 */
using System;
using System.Windows.Forms;
using System.Configuration;
using System.IO;
using System.Text;
using System.Xml;
using System.Diagnostics;

namespace Syslog.Console.Controls
{
	/// <remarks>
	/// システム設定ファイル作成
	/// </remarks>
	public class ConfigCreateControl : System.Windows.Forms.UserControl
	{
		private const int ConfigIndentSize = 2;
		#region コントロール定義
		/// <summary>
		/// Each tab page below holds one docked input control, and its Text equals a node text in
		/// ConfigSectionTree; that shared text is the only link used by navigation and by the
		/// build.
		/// </summary>
		private System.Windows.Forms.GroupBox ConfigDesignerGroup;
		private System.Windows.Forms.Splitter ConfigSplitter;
		private System.Windows.Forms.TreeView ConfigSectionTree;
		private System.Windows.Forms.TabControl ConfigCreatorTab;
		private System.Windows.Forms.TabPage GlobalSettingsPage;
		private System.Windows.Forms.TabPage SimpleSyslogForwarderPage;
		private System.Windows.Forms.TabPage TracePage;
		private System.Windows.Forms.TabPage IPv6Page;
		private System.Windows.Forms.TabPage ListenerPage;
		private System.Windows.Forms.TabPage ListenerModulePage;
		private System.Windows.Forms.TabPage UDPListenerPage;
		private System.Windows.Forms.TabPage ListenerFilterPage;
		private System.Windows.Forms.TabPage EncodingSelectorPage;
		private System.Windows.Forms.TabPage RelayPage;
		private System.Windows.Forms.TabPage RelayPluginPage;
		private System.Windows.Forms.TabPage DefaultCollectorPluginPage;
		private System.Windows.Forms.TabPage RelayFilterPage;
		private System.Windows.Forms.TabPage SourceAddressFilterPage;
		private System.Windows.Forms.TabPage PriorityFilterPage;
		private System.Windows.Forms.TabPage CollectorPage;
		private System.Windows.Forms.TabPage SimpleFileWriterPage;
		private System.Windows.Forms.TabPage SimpleEventLogWriterPage;
		private System.Windows.Forms.TabPage SimpleDbWriterPage;
		private System.Windows.Forms.Button ConfigPreviewButton;
		private System.Windows.Forms.Button ConfigSaveButton;
		private System.Windows.Forms.TabPage SimpleEventLogListenerPage;
		private Syslog.Console.Controls.ConfigCreator.GlobalSettingsInputControl GlobalSettingsInput;
		private Syslog.Console.Controls.ConfigCreator.IPv6InputControl IPv6Input;
		private Syslog.Console.Controls.ConfigCreator.TraceInputControl TraceInput;
		private Syslog.Console.Controls.ConfigCreator.ListenerInputControl ListenerInput;
		private Syslog.Console.Controls.ConfigCreator.ListenerModuleInputControl ListenerModuleInput;
		private Syslog.Console.Controls.ConfigCreator.UdpListenerInputControl UdpListenerInput;
		private Syslog.Console.Controls.ConfigCreator.EventLogListenerInputControl EventLogListenerInput;
		private Syslog.Console.Controls.ConfigCreator.ListenerFilterInputControl ListenerFilterInput;
		private Syslog.Console.Controls.ConfigCreator.RelayInputControl RelayInput;
		private Syslog.Console.Controls.ConfigCreator.RelayPluginInputControl RelayPluginInput;
		private Syslog.Console.Controls.ConfigCreator.DefaultCollectorPluginInputControl DefaultCollectorPluginInput;
		private Syslog.Console.Controls.ConfigCreator.RelayFilterInputControl RelayFilterInput;
		private Syslog.Console.Controls.ConfigCreator.SourceAddressRelayFilterInputControl SourceAddressRelayFilterInput;
		private Syslog.Console.Controls.ConfigCreator.PriorityFilterInputControl PriorityFilterInput;
		private Syslog.Console.Controls.ConfigCreator.CollectorInputControl CollectorInput;
		private Syslog.Console.Controls.ConfigCreator.FileWriterInputControl FileWriterInput;
		private Syslog.Console.Controls.ConfigCreator.EventLogWriterInputControl EventLogWriterInput;
		private Syslog.Console.Controls.ConfigCreator.DbWriterInputControl DbWriterInput;
		private Syslog.Console.Controls.ConfigCreator.SyslogForwarderInputControl SyslogForwarderInput;
		private Syslog.Console.Controls.ConfigCreator.EncodingSelectorInputControl EncodingSelectorInput;
		/// <summary>
		/// The filter order matters: ConfigSaveButton_Click maps FilterIndex 1, 2 and 3 to UTF-8,
		/// UTF-16 and ANSI, and the fourth entry, all files, keeps UTF-8.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog ConfigSaveDialog;
		private System.Windows.Forms.Panel ConfigBuildPanel;
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		// --------------------------------------------------
		// コンストラクタ・デストラクタ
		// --------------------------------------------------
		public ConfigCreateControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing)
		{
			if( disposing)
			{
				if( components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing);
		}


		// --------------------------------------------------
		// Windows フォーム デザイナ生成コード
		// --------------------------------------------------
		#region UIデザイナ生成コード 
		private void InitializeComponent()
		{
			ConfigDesignerGroup = new System.Windows.Forms.GroupBox();
			ConfigCreatorTab = new System.Windows.Forms.TabControl();
			GlobalSettingsPage = new System.Windows.Forms.TabPage();
			GlobalSettingsInput = new Syslog.Console.Controls.ConfigCreator.GlobalSettingsInputControl();
			TracePage = new System.Windows.Forms.TabPage();
			TraceInput = new Syslog.Console.Controls.ConfigCreator.TraceInputControl();
			IPv6Page = new System.Windows.Forms.TabPage();
			IPv6Input = new Syslog.Console.Controls.ConfigCreator.IPv6InputControl();
			ListenerPage = new System.Windows.Forms.TabPage();
			ListenerInput = new Syslog.Console.Controls.ConfigCreator.ListenerInputControl();
			ListenerModulePage = new System.Windows.Forms.TabPage();
			ListenerModuleInput = new Syslog.Console.Controls.ConfigCreator.ListenerModuleInputControl();
			UDPListenerPage = new System.Windows.Forms.TabPage();
			UdpListenerInput = new Syslog.Console.Controls.ConfigCreator.UdpListenerInputControl();
			SimpleEventLogListenerPage = new System.Windows.Forms.TabPage();
			EventLogListenerInput = new Syslog.Console.Controls.ConfigCreator.EventLogListenerInputControl();
			ListenerFilterPage = new System.Windows.Forms.TabPage();
			ListenerFilterInput = new Syslog.Console.Controls.ConfigCreator.ListenerFilterInputControl();
			EncodingSelectorPage = new System.Windows.Forms.TabPage();
			EncodingSelectorInput = new Syslog.Console.Controls.ConfigCreator.EncodingSelectorInputControl();
			RelayPage = new System.Windows.Forms.TabPage();
			RelayInput = new Syslog.Console.Controls.ConfigCreator.RelayInputControl();
			RelayPluginPage = new System.Windows.Forms.TabPage();
			RelayPluginInput = new Syslog.Console.Controls.ConfigCreator.RelayPluginInputControl();
			DefaultCollectorPluginPage = new System.Windows.Forms.TabPage();
			DefaultCollectorPluginInput = new Syslog.Console.Controls.ConfigCreator.DefaultCollectorPluginInputControl();
			RelayFilterPage = new System.Windows.Forms.TabPage();
			RelayFilterInput = new Syslog.Console.Controls.ConfigCreator.RelayFilterInputControl();
			SourceAddressFilterPage = new System.Windows.Forms.TabPage();
			SourceAddressRelayFilterInput = new Syslog.Console.Controls.ConfigCreator.SourceAddressRelayFilterInputControl();
			PriorityFilterPage = new System.Windows.Forms.TabPage();
			PriorityFilterInput = new Syslog.Console.Controls.ConfigCreator.PriorityFilterInputControl();
			CollectorPage = new System.Windows.Forms.TabPage();
			CollectorInput = new Syslog.Console.Controls.ConfigCreator.CollectorInputControl();
			SimpleFileWriterPage = new System.Windows.Forms.TabPage();
			FileWriterInput = new Syslog.Console.Controls.ConfigCreator.FileWriterInputControl();
			SimpleEventLogWriterPage = new System.Windows.Forms.TabPage();
			EventLogWriterInput = new Syslog.Console.Controls.ConfigCreator.EventLogWriterInputControl();
			SimpleDbWriterPage = new System.Windows.Forms.TabPage();
			DbWriterInput = new Syslog.Console.Controls.ConfigCreator.DbWriterInputControl();
			SimpleSyslogForwarderPage = new System.Windows.Forms.TabPage();
			SyslogForwarderInput = new Syslog.Console.Controls.ConfigCreator.SyslogForwarderInputControl();
			ConfigBuildPanel = new System.Windows.Forms.Panel();
			ConfigPreviewButton = new System.Windows.Forms.Button();
			ConfigSaveButton = new System.Windows.Forms.Button();
			ConfigSplitter = new System.Windows.Forms.Splitter();
			ConfigSectionTree = new System.Windows.Forms.TreeView();
			ConfigSaveDialog = new System.Windows.Forms.SaveFileDialog();
			ConfigDesignerGroup.SuspendLayout();
			ConfigCreatorTab.SuspendLayout();
			GlobalSettingsPage.SuspendLayout();
			TracePage.SuspendLayout();
			IPv6Page.SuspendLayout();
			ListenerPage.SuspendLayout();
			ListenerModulePage.SuspendLayout();
			UDPListenerPage.SuspendLayout();
			SimpleEventLogListenerPage.SuspendLayout();
			ListenerFilterPage.SuspendLayout();
			EncodingSelectorPage.SuspendLayout();
			RelayPage.SuspendLayout();
			RelayPluginPage.SuspendLayout();
			DefaultCollectorPluginPage.SuspendLayout();
			RelayFilterPage.SuspendLayout();
			SourceAddressFilterPage.SuspendLayout();
			PriorityFilterPage.SuspendLayout();
			CollectorPage.SuspendLayout();
			SimpleFileWriterPage.SuspendLayout();
			SimpleEventLogWriterPage.SuspendLayout();
			SimpleDbWriterPage.SuspendLayout();
			SimpleSyslogForwarderPage.SuspendLayout();
			ConfigBuildPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ConfigDesignerGroup
			// 
			this.ConfigDesignerGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.ConfigDesignerGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.ConfigCreatorTab,
																							   this.ConfigBuildPanel,
																							   this.ConfigSplitter,
																							   this.ConfigSectionTree});
			this.ConfigDesignerGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ConfigDesignerGroup.Location = new System.Drawing.Point(8, 8);
			this.ConfigDesignerGroup.Name = "ConfigDesignerGroup";
			this.ConfigDesignerGroup.Size = new System.Drawing.Size(584, 366);
			this.ConfigDesignerGroup.TabIndex = 0;
			this.ConfigDesignerGroup.TabStop = false;
			this.ConfigDesignerGroup.Text = "Config Designer";
			// 
			// ConfigCreatorTab
			// 
			this.ConfigCreatorTab.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.ConfigCreatorTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.GlobalSettingsPage,
																						   this.TracePage,
																						   this.IPv6Page,
																						   this.ListenerPage,
																						   this.ListenerModulePage,
																						   this.UDPListenerPage,
																						   this.SimpleEventLogListenerPage,
																						   this.ListenerFilterPage,
																						   this.EncodingSelectorPage,
																						   this.RelayPage,
																						   this.RelayPluginPage,
																						   this.DefaultCollectorPluginPage,
																						   this.RelayFilterPage,
																						   this.SourceAddressFilterPage,
																						   this.PriorityFilterPage,
																						   this.CollectorPage,
																						   this.SimpleFileWriterPage,
																						   this.SimpleEventLogWriterPage,
																						   this.SimpleDbWriterPage,
																						   this.SimpleSyslogForwarderPage});
			this.ConfigCreatorTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ConfigCreatorTab.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ConfigCreatorTab.ItemSize = new System.Drawing.Size(0, 22);
			this.ConfigCreatorTab.Location = new System.Drawing.Point(188, 18);
			this.ConfigCreatorTab.Name = "ConfigCreatorTab";
			this.ConfigCreatorTab.SelectedIndex = 0;
			this.ConfigCreatorTab.Size = new System.Drawing.Size(393, 297);
			this.ConfigCreatorTab.TabIndex = 1;
			this.ConfigCreatorTab.SelectedIndexChanged += new System.EventHandler(this.ConfigCreatorTab_SelectedIndexChanged);
			// 
			// GlobalSettingsPage
			// 
			this.GlobalSettingsPage.AutoScroll = true;
			this.GlobalSettingsPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.GlobalSettingsInput});
			this.GlobalSettingsPage.Location = new System.Drawing.Point(4, 26);
			this.GlobalSettingsPage.Name = "GlobalSettingsPage";
			this.GlobalSettingsPage.Size = new System.Drawing.Size(385, 267);
			this.GlobalSettingsPage.TabIndex = 0;
			this.GlobalSettingsPage.Text = "Global Settings";
			// 
			// GlobalSettingsInput
			// 
			this.GlobalSettingsInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GlobalSettingsInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.GlobalSettingsInput.Location = new System.Drawing.Point(0, 0);
			this.GlobalSettingsInput.Name = "GlobalSettingsInput";
			this.GlobalSettingsInput.Size = new System.Drawing.Size(385, 267);
			this.GlobalSettingsInput.TabIndex = 0;
			// 
			// TracePage
			// 
			this.TracePage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.TraceInput});
			this.TracePage.Location = new System.Drawing.Point(4, 26);
			this.TracePage.Name = "TracePage";
			this.TracePage.Size = new System.Drawing.Size(385, 267);
			this.TracePage.TabIndex = 1;
			this.TracePage.Text = "Trace";
			this.TracePage.Visible = false;
			// 
			// TraceInput
			// 
			this.TraceInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TraceInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.TraceInput.Location = new System.Drawing.Point(0, 0);
			this.TraceInput.Name = "TraceInput";
			this.TraceInput.Size = new System.Drawing.Size(385, 267);
			this.TraceInput.TabIndex = 0;
			// 
			// IPv6Page
			// 
			this.IPv6Page.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.IPv6Input});
			this.IPv6Page.Location = new System.Drawing.Point(4, 26);
			this.IPv6Page.Name = "IPv6Page";
			this.IPv6Page.Size = new System.Drawing.Size(385, 267);
			this.IPv6Page.TabIndex = 2;
			this.IPv6Page.Text = "IPv6";
			this.IPv6Page.Visible = false;
			// 
			// IPv6Input
			// 
			this.IPv6Input.Dock = System.Windows.Forms.DockStyle.Fill;
			this.IPv6Input.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.IPv6Input.Location = new System.Drawing.Point(0, 0);
			this.IPv6Input.Name = "IPv6Input";
			this.IPv6Input.Size = new System.Drawing.Size(385, 267);
			this.IPv6Input.TabIndex = 0;
			// 
			// ListenerPage
			// 
			this.ListenerPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.ListenerInput});
			this.ListenerPage.Location = new System.Drawing.Point(4, 26);
			this.ListenerPage.Name = "ListenerPage";
			this.ListenerPage.Size = new System.Drawing.Size(385, 267);
			this.ListenerPage.TabIndex = 3;
			this.ListenerPage.Text = "Syslog Listener";
			this.ListenerPage.Visible = false;
			// 
			// ListenerInput
			// 
			this.ListenerInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListenerInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ListenerInput.Location = new System.Drawing.Point(0, 0);
			this.ListenerInput.Name = "ListenerInput";
			this.ListenerInput.Size = new System.Drawing.Size(385, 267);
			this.ListenerInput.TabIndex = 0;
			// 
			// ListenerModulePage
			// 
			this.ListenerModulePage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.ListenerModuleInput});
			this.ListenerModulePage.Location = new System.Drawing.Point(4, 26);
			this.ListenerModulePage.Name = "ListenerModulePage";
			this.ListenerModulePage.Size = new System.Drawing.Size(385, 267);
			this.ListenerModulePage.TabIndex = 4;
			this.ListenerModulePage.Text = "Listener Modules";
			this.ListenerModulePage.Visible = false;
			// 
			// ListenerModuleInput
			// 
			this.ListenerModuleInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListenerModuleInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ListenerModuleInput.Location = new System.Drawing.Point(0, 0);
			this.ListenerModuleInput.Name = "ListenerModuleInput";
			this.ListenerModuleInput.Size = new System.Drawing.Size(385, 267);
			this.ListenerModuleInput.TabIndex = 0;
			// 
			// UDPListenerPage
			// 
			this.UDPListenerPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.UdpListenerInput});
			this.UDPListenerPage.Location = new System.Drawing.Point(4, 26);
			this.UDPListenerPage.Name = "UDPListenerPage";
			this.UDPListenerPage.Size = new System.Drawing.Size(385, 267);
			this.UDPListenerPage.TabIndex = 5;
			this.UDPListenerPage.Text = "UDP Listener";
			this.UDPListenerPage.Visible = false;
			// 
			// UdpListenerInput
			// 
			this.UdpListenerInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UdpListenerInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.UdpListenerInput.Location = new System.Drawing.Point(0, 0);
			this.UdpListenerInput.Name = "UdpListenerInput";
			this.UdpListenerInput.Size = new System.Drawing.Size(385, 267);
			this.UdpListenerInput.TabIndex = 0;
			// 
			// SimpleEventLogListenerPage
			// 
			this.SimpleEventLogListenerPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																									  this.EventLogListenerInput});
			this.SimpleEventLogListenerPage.Location = new System.Drawing.Point(4, 26);
			this.SimpleEventLogListenerPage.Name = "SimpleEventLogListenerPage";
			this.SimpleEventLogListenerPage.Size = new System.Drawing.Size(385, 267);
			this.SimpleEventLogListenerPage.TabIndex = 20;
			this.SimpleEventLogListenerPage.Text = "Simple EventLog Listener";
			// 
			// EventLogListenerInput
			// 
			this.EventLogListenerInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EventLogListenerInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.EventLogListenerInput.Location = new System.Drawing.Point(0, 0);
			this.EventLogListenerInput.Name = "EventLogListenerInput";
			this.EventLogListenerInput.Size = new System.Drawing.Size(385, 267);
			this.EventLogListenerInput.TabIndex = 1;
			// 
			// ListenerFilterPage
			// 
			this.ListenerFilterPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.ListenerFilterInput});
			this.ListenerFilterPage.Location = new System.Drawing.Point(4, 26);
			this.ListenerFilterPage.Name = "ListenerFilterPage";
			this.ListenerFilterPage.Size = new System.Drawing.Size(385, 267);
			this.ListenerFilterPage.TabIndex = 7;
			this.ListenerFilterPage.Text = "Listener Filters";
			this.ListenerFilterPage.Visible = false;
			// 
			// ListenerFilterInput
			// 
			this.ListenerFilterInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListenerFilterInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ListenerFilterInput.Location = new System.Drawing.Point(0, 0);
			this.ListenerFilterInput.Name = "ListenerFilterInput";
			this.ListenerFilterInput.Size = new System.Drawing.Size(385, 267);
			this.ListenerFilterInput.TabIndex = 0;
			// 
			// EncodingSelectorPage
			// 
			this.EncodingSelectorPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.EncodingSelectorInput});
			this.EncodingSelectorPage.Location = new System.Drawing.Point(4, 26);
			this.EncodingSelectorPage.Name = "EncodingSelectorPage";
			this.EncodingSelectorPage.Size = new System.Drawing.Size(385, 267);
			this.EncodingSelectorPage.TabIndex = 8;
			this.EncodingSelectorPage.Text = "Encoding Selector";
			this.EncodingSelectorPage.Visible = false;
			// 
			// EncodingSelectorInput
			// 
			this.EncodingSelectorInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EncodingSelectorInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.EncodingSelectorInput.Location = new System.Drawing.Point(0, 0);
			this.EncodingSelectorInput.Name = "EncodingSelectorInput";
			this.EncodingSelectorInput.Size = new System.Drawing.Size(385, 267);
			this.EncodingSelectorInput.TabIndex = 0;
			// 
			// RelayPage
			// 
			this.RelayPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.RelayInput});
			this.RelayPage.Location = new System.Drawing.Point(4, 26);
			this.RelayPage.Name = "RelayPage";
			this.RelayPage.Size = new System.Drawing.Size(385, 267);
			this.RelayPage.TabIndex = 9;
			this.RelayPage.Text = "Syslog Relay";
			this.RelayPage.Visible = false;
			// 
			// RelayInput
			// 
			this.RelayInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RelayInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.RelayInput.Location = new System.Drawing.Point(0, 0);
			this.RelayInput.Name = "RelayInput";
			this.RelayInput.Size = new System.Drawing.Size(385, 267);
			this.RelayInput.TabIndex = 0;
			// 
			// RelayPluginPage
			// 
			this.RelayPluginPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.RelayPluginInput});
			this.RelayPluginPage.Location = new System.Drawing.Point(4, 26);
			this.RelayPluginPage.Name = "RelayPluginPage";
			this.RelayPluginPage.Size = new System.Drawing.Size(385, 267);
			this.RelayPluginPage.TabIndex = 10;
			this.RelayPluginPage.Text = "Relay Plugins";
			this.RelayPluginPage.Visible = false;
			// 
			// RelayPluginInput
			// 
			this.RelayPluginInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RelayPluginInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.RelayPluginInput.Location = new System.Drawing.Point(0, 0);
			this.RelayPluginInput.Name = "RelayPluginInput";
			this.RelayPluginInput.Size = new System.Drawing.Size(385, 267);
			this.RelayPluginInput.TabIndex = 0;
			// 
			// DefaultCollectorPluginPage
			// 
			this.DefaultCollectorPluginPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																									 this.DefaultCollectorPluginInput});
			this.DefaultCollectorPluginPage.Location = new System.Drawing.Point(4, 26);
			this.DefaultCollectorPluginPage.Name = "DefaultCollectorPluginPage";
			this.DefaultCollectorPluginPage.Size = new System.Drawing.Size(385, 267);
			this.DefaultCollectorPluginPage.TabIndex = 11;
			this.DefaultCollectorPluginPage.Text = "Default Collector Plugin";
			this.DefaultCollectorPluginPage.Visible = false;
			// 
			// DefaultCollectorPluginInput
			// 
			this.DefaultCollectorPluginInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DefaultCollectorPluginInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DefaultCollectorPluginInput.Location = new System.Drawing.Point(0, 0);
			this.DefaultCollectorPluginInput.Name = "DefaultCollectorPluginInput";
			this.DefaultCollectorPluginInput.Size = new System.Drawing.Size(385, 267);
			this.DefaultCollectorPluginInput.TabIndex = 0;
			// 
			// RelayFilterPage
			// 
			this.RelayFilterPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.RelayFilterInput});
			this.RelayFilterPage.Location = new System.Drawing.Point(4, 26);
			this.RelayFilterPage.Name = "RelayFilterPage";
			this.RelayFilterPage.Size = new System.Drawing.Size(385, 267);
			this.RelayFilterPage.TabIndex = 12;
			this.RelayFilterPage.Text = "Relay Filters";
			this.RelayFilterPage.Visible = false;
			// 
			// RelayFilterInput
			// 
			this.RelayFilterInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RelayFilterInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.RelayFilterInput.Location = new System.Drawing.Point(0, 0);
			this.RelayFilterInput.Name = "RelayFilterInput";
			this.RelayFilterInput.Size = new System.Drawing.Size(385, 267);
			this.RelayFilterInput.TabIndex = 1;
			// 
			// SourceAddressFilterPage
			// 
			this.SourceAddressFilterPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																								  this.SourceAddressRelayFilterInput});
			this.SourceAddressFilterPage.Location = new System.Drawing.Point(4, 26);
			this.SourceAddressFilterPage.Name = "SourceAddressFilterPage";
			this.SourceAddressFilterPage.Size = new System.Drawing.Size(385, 267);
			this.SourceAddressFilterPage.TabIndex = 13;
			this.SourceAddressFilterPage.Text = "Source Address Filter";
			this.SourceAddressFilterPage.Visible = false;
			// 
			// SourceAddressRelayFilterInput
			// 
			this.SourceAddressRelayFilterInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SourceAddressRelayFilterInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SourceAddressRelayFilterInput.Location = new System.Drawing.Point(0, 0);
			this.SourceAddressRelayFilterInput.Name = "SourceAddressRelayFilterInput";
			this.SourceAddressRelayFilterInput.Size = new System.Drawing.Size(385, 267);
			this.SourceAddressRelayFilterInput.TabIndex = 0;
			// 
			// PriorityFilterPage
			// 
			this.PriorityFilterPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.PriorityFilterInput});
			this.PriorityFilterPage.Location = new System.Drawing.Point(4, 26);
			this.PriorityFilterPage.Name = "PriorityFilterPage";
			this.PriorityFilterPage.Size = new System.Drawing.Size(385, 267);
			this.PriorityFilterPage.TabIndex = 14;
			this.PriorityFilterPage.Text = "Priority Filter";
			this.PriorityFilterPage.Visible = false;
			// 
			// PriorityFilterInput
			// 
			this.PriorityFilterInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PriorityFilterInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.PriorityFilterInput.Location = new System.Drawing.Point(0, 0);
			this.PriorityFilterInput.Name = "PriorityFilterInput";
			this.PriorityFilterInput.Size = new System.Drawing.Size(385, 267);
			this.PriorityFilterInput.TabIndex = 0;
			// 
			// CollectorPage
			// 
			this.CollectorPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.CollectorInput});
			this.CollectorPage.Location = new System.Drawing.Point(4, 26);
			this.CollectorPage.Name = "CollectorPage";
			this.CollectorPage.Size = new System.Drawing.Size(385, 267);
			this.CollectorPage.TabIndex = 15;
			this.CollectorPage.Text = "Syslog Collector";
			this.CollectorPage.Visible = false;
			// 
			// CollectorInput
			// 
			this.CollectorInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CollectorInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CollectorInput.Location = new System.Drawing.Point(0, 0);
			this.CollectorInput.Name = "CollectorInput";
			this.CollectorInput.Size = new System.Drawing.Size(385, 267);
			this.CollectorInput.TabIndex = 0;
			// 
			// SimpleFileWriterPage
			// 
			this.SimpleFileWriterPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.FileWriterInput});
			this.SimpleFileWriterPage.Location = new System.Drawing.Point(4, 26);
			this.SimpleFileWriterPage.Name = "SimpleFileWriterPage";
			this.SimpleFileWriterPage.Size = new System.Drawing.Size(385, 267);
			this.SimpleFileWriterPage.TabIndex = 16;
			this.SimpleFileWriterPage.Text = "Simple File Writer";
			this.SimpleFileWriterPage.Visible = false;
			// 
			// FileWriterInput
			// 
			this.FileWriterInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FileWriterInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FileWriterInput.Location = new System.Drawing.Point(0, 0);
			this.FileWriterInput.Name = "FileWriterInput";
			this.FileWriterInput.Size = new System.Drawing.Size(385, 267);
			this.FileWriterInput.TabIndex = 0;
			// 
			// SimpleEventLogWriterPage
			// 
			this.SimpleEventLogWriterPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																								   this.EventLogWriterInput});
			this.SimpleEventLogWriterPage.Location = new System.Drawing.Point(4, 26);
			this.SimpleEventLogWriterPage.Name = "SimpleEventLogWriterPage";
			this.SimpleEventLogWriterPage.Size = new System.Drawing.Size(385, 267);
			this.SimpleEventLogWriterPage.TabIndex = 17;
			this.SimpleEventLogWriterPage.Text = "Simple EventLog Writer";
			this.SimpleEventLogWriterPage.Visible = false;
			// 
			// EventLogWriterInput
			// 
			this.EventLogWriterInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EventLogWriterInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.EventLogWriterInput.Location = new System.Drawing.Point(0, 0);
			this.EventLogWriterInput.Name = "EventLogWriterInput";
			this.EventLogWriterInput.Size = new System.Drawing.Size(385, 267);
			this.EventLogWriterInput.TabIndex = 0;
			// 
			// SimpleDbWriterPage
			// 
			this.SimpleDbWriterPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.DbWriterInput});
			this.SimpleDbWriterPage.Location = new System.Drawing.Point(4, 26);
			this.SimpleDbWriterPage.Name = "SimpleDbWriterPage";
			this.SimpleDbWriterPage.Size = new System.Drawing.Size(385, 267);
			this.SimpleDbWriterPage.TabIndex = 18;
			this.SimpleDbWriterPage.Text = "Simple DB Writer";
			this.SimpleDbWriterPage.Visible = false;
			// 
			// DbWriterInput
			// 
			this.DbWriterInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DbWriterInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DbWriterInput.Location = new System.Drawing.Point(0, 0);
			this.DbWriterInput.Name = "DbWriterInput";
			this.DbWriterInput.Size = new System.Drawing.Size(385, 267);
			this.DbWriterInput.TabIndex = 0;
			// 
			// SimpleSyslogForwarderPage
			// 
			this.SimpleSyslogForwarderPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																									this.SyslogForwarderInput});
			this.SimpleSyslogForwarderPage.Location = new System.Drawing.Point(4, 26);
			this.SimpleSyslogForwarderPage.Name = "SimpleSyslogForwarderPage";
			this.SimpleSyslogForwarderPage.Size = new System.Drawing.Size(385, 267);
			this.SimpleSyslogForwarderPage.TabIndex = 19;
			this.SimpleSyslogForwarderPage.Text = "Simple Syslog Forwarder";
			this.SimpleSyslogForwarderPage.Visible = false;
			// 
			// SyslogForwarderInput
			// 
			this.SyslogForwarderInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SyslogForwarderInput.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SyslogForwarderInput.Location = new System.Drawing.Point(0, 0);
			this.SyslogForwarderInput.Name = "SyslogForwarderInput";
			this.SyslogForwarderInput.Size = new System.Drawing.Size(385, 267);
			this.SyslogForwarderInput.TabIndex = 0;
			// 
			// ConfigBuildPanel
			// 
			this.ConfigBuildPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.ConfigPreviewButton,
																						   this.ConfigSaveButton});
			this.ConfigBuildPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ConfigBuildPanel.Location = new System.Drawing.Point(188, 315);
			this.ConfigBuildPanel.Name = "ConfigBuildPanel";
			this.ConfigBuildPanel.Size = new System.Drawing.Size(393, 48);
			this.ConfigBuildPanel.TabIndex = 2;
			// 
			// ConfigPreviewButton
			// 
			this.ConfigPreviewButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.ConfigPreviewButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ConfigPreviewButton.Location = new System.Drawing.Point(161, 8);
			this.ConfigPreviewButton.Name = "ConfigPreviewButton";
			this.ConfigPreviewButton.Size = new System.Drawing.Size(104, 32);
			this.ConfigPreviewButton.TabIndex = 0;
			this.ConfigPreviewButton.Text = "プレビュー(&V)";
			this.ConfigPreviewButton.Click += new System.EventHandler(this.ConfigPreviewButton_Click);
			// 
			// ConfigSaveButton
			// 
			this.ConfigSaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ConfigSaveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ConfigSaveButton.Location = new System.Drawing.Point(281, 8);
			this.ConfigSaveButton.Name = "ConfigSaveButton";
			this.ConfigSaveButton.Size = new System.Drawing.Size(104, 32);
			this.ConfigSaveButton.TabIndex = 1;
			this.ConfigSaveButton.Text = "保存(&S)";
			this.ConfigSaveButton.Click += new System.EventHandler(this.ConfigSaveButton_Click);
			// 
			// ConfigSplitter
			// 
			this.ConfigSplitter.Location = new System.Drawing.Point(184, 18);
			this.ConfigSplitter.Name = "ConfigSplitter";
			this.ConfigSplitter.Size = new System.Drawing.Size(4, 345);
			this.ConfigSplitter.TabIndex = 4;
			this.ConfigSplitter.TabStop = false;
			// 
			// ConfigSectionTree
			// 
			this.ConfigSectionTree.Dock = System.Windows.Forms.DockStyle.Left;
			this.ConfigSectionTree.HideSelection = false;
			this.ConfigSectionTree.HotTracking = true;
			this.ConfigSectionTree.ImageIndex = -1;
			this.ConfigSectionTree.Location = new System.Drawing.Point(3, 18);
			this.ConfigSectionTree.Name = "ConfigSectionTree";
			System.Windows.Forms.TreeNode treeNode58 = new System.Windows.Forms.TreeNode("Global Settings", new System.Windows.Forms.TreeNode[] {
																																		  new System.Windows.Forms.TreeNode("Trace"),
																																		  new System.Windows.Forms.TreeNode("IPv6")});
			System.Windows.Forms.TreeNode treeNode59 = new System.Windows.Forms.TreeNode("Listener Modules", new System.Windows.Forms.TreeNode[] {
																																			 new System.Windows.Forms.TreeNode("UDP Listener"),
																																			 new System.Windows.Forms.TreeNode("Simple EventLog Listener")});
			System.Windows.Forms.TreeNode treeNode60 = new System.Windows.Forms.TreeNode("Listener Filters", new System.Windows.Forms.TreeNode[] {
																																				   new System.Windows.Forms.TreeNode("Encoding Selector")});
			System.Windows.Forms.TreeNode treeNode61 = new System.Windows.Forms.TreeNode("Syslog Listener", new System.Windows.Forms.TreeNode[] {
																																				  treeNode59,
																																				  treeNode60});
			System.Windows.Forms.TreeNode treeNode62 = new System.Windows.Forms.TreeNode("Default Collector Plugin");
			System.Windows.Forms.TreeNode treeNode63 = new System.Windows.Forms.TreeNode("Source Address Filter");
			System.Windows.Forms.TreeNode treeNode64 = new System.Windows.Forms.TreeNode("Priority Filter");
			System.Windows.Forms.TreeNode treeNode65 = new System.Windows.Forms.TreeNode("Relay Filters", new System.Windows.Forms.TreeNode[] {
																																			   treeNode63,
																																			   treeNode64});
			System.Windows.Forms.TreeNode treeNode66 = new System.Windows.Forms.TreeNode("Relay Plugins", new System.Windows.Forms.TreeNode[] {
																																			treeNode62});
			System.Windows.Forms.TreeNode treeNode67 = new System.Windows.Forms.TreeNode("Syslog Relay", new System.Windows.Forms.TreeNode[] {
																																			 treeNode66,
																																			 treeNode65});
			System.Windows.Forms.TreeNode treeNode68 = new System.Windows.Forms.TreeNode("Simple File Writer");
			System.Windows.Forms.TreeNode treeNode69 = new System.Windows.Forms.TreeNode("Simple EventLog Writer");
			System.Windows.Forms.TreeNode treeNode70 = new System.Windows.Forms.TreeNode("Simple DB Writer");
			System.Windows.Forms.TreeNode treeNode71 = new System.Windows.Forms.TreeNode("Simple Syslog Forwarder");
			System.Windows.Forms.TreeNode treeNode72 = new System.Windows.Forms.TreeNode("Syslog Collector", new System.Windows.Forms.TreeNode[] {
																																				  treeNode68,
																																				  treeNode69,
																																				  treeNode70,
																																				  treeNode71});
			this.ConfigSectionTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																						  treeNode58,
																						  treeNode61,
																						  treeNode67,
																						  treeNode72});
			this.ConfigSectionTree.SelectedImageIndex = -1;
			this.ConfigSectionTree.ShowPlusMinus = false;
			this.ConfigSectionTree.ShowRootLines = false;
			this.ConfigSectionTree.Size = new System.Drawing.Size(181, 345);
			this.ConfigSectionTree.TabIndex = 0;
			this.ConfigSectionTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ConfigSectionTree_AfterSelect);
			// 
			// ConfigSaveDialog
			// 
			this.ConfigSaveDialog.DefaultExt = "config";
			this.ConfigSaveDialog.FileName = "mlog_coll.exe.config";
			this.ConfigSaveDialog.Filter = "構成ファイル (UTF-8)|*.config|構成ファイル (UTF-16)|*.config|構成ファイル (ANSI)|*" +
				".config|すべてのファイル (*.*)|*.*";
			// 
			// ConfigCreateControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ConfigDesignerGroup});
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ConfigCreateControl";
			this.Size = new System.Drawing.Size(600, 380);
			this.Load += new System.EventHandler(this.ConfigCreateControl_Load);
			this.ConfigDesignerGroup.ResumeLayout(false);
			this.ConfigCreatorTab.ResumeLayout(false);
			this.GlobalSettingsPage.ResumeLayout(false);
			this.TracePage.ResumeLayout(false);
			this.IPv6Page.ResumeLayout(false);
			this.ListenerPage.ResumeLayout(false);
			this.ListenerModulePage.ResumeLayout(false);
			this.UDPListenerPage.ResumeLayout(false);
			this.SimpleEventLogListenerPage.ResumeLayout(false);
			this.ListenerFilterPage.ResumeLayout(false);
			this.EncodingSelectorPage.ResumeLayout(false);
			this.RelayPage.ResumeLayout(false);
			this.RelayPluginPage.ResumeLayout(false);
			this.DefaultCollectorPluginPage.ResumeLayout(false);
			this.RelayFilterPage.ResumeLayout(false);
			this.SourceAddressFilterPage.ResumeLayout(false);
			this.PriorityFilterPage.ResumeLayout(false);
			this.CollectorPage.ResumeLayout(false);
			this.SimpleFileWriterPage.ResumeLayout(false);
			this.SimpleEventLogWriterPage.ResumeLayout(false);
			this.SimpleDbWriterPage.ResumeLayout(false);
			this.SimpleSyslogForwarderPage.ResumeLayout(false);
			this.ConfigBuildPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ConfigCreateControl_Load(object sender, System.EventArgs e)
		{
			this.ConfigSectionTree.ExpandAll();
			// Selecting the top node raises AfterSelect, which brings the Global Settings page
			// forward.
			this.ConfigSectionTree.SelectedNode = this.ConfigSectionTree.TopNode;
			// Replaces the designer's default file name with one beside the executing assembly.
			this.ConfigSaveDialog.FileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "mlog_ctl.exe.config");
		}

		private void ConfigSectionTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Setting SelectedTab raises SelectedIndexChanged, which selects the matching node in
			// return, so the two views converge on the same section.
			this.ConfigCreatorTab.SelectedTab = TabPageOf(e.Node);
			this.ConfigSectionTree.Focus();
		}

		private void ConfigCreatorTab_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.ConfigSectionTree.SelectedNode = NodeOf(this.ConfigCreatorTab.SelectedTab);
			this.ConfigCreatorTab.Focus();
		}

		private void ConfigPreviewButton_Click(object sender, System.EventArgs e)
		{
			ConfigViewer viewer = new ConfigViewer();
			viewer.PreviewTextBox.Text = BuildConfiguration();
			viewer.PreviewTextBox.SelectAll();
			// ShowDialog does not dispose the form on close, so it is disposed explicitly
			// afterwards.
			viewer.ShowDialog();
			viewer.Dispose();
		}

		private void ConfigSaveButton_Click(object sender, System.EventArgs e)
		{
			if (DialogResult.OK == this.ConfigSaveDialog.ShowDialog())
			{
				// FilterIndex is 1-based; for the fourth entry, all files, no case matches and
				// this UTF-8 default is kept.
				Encoding fileEncoding = Encoding.UTF8;
				switch(this.ConfigSaveDialog.FilterIndex)
				{
					case /*UTF-8 */ 1:
						fileEncoding = Encoding.UTF8;
						break;

					case /*Unicode*/ 2:
						fileEncoding = Encoding.Unicode;
						break;

					case /*Default*/ 3:
						fileEncoding = Encoding.Default;
						break;
				}

				// The built text is parsed again so that the XmlTextWriter can write it with the
				// chosen encoding and indentation, overwriting the chosen file.
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(BuildConfiguration());

				XmlTextWriter textWriter = new XmlTextWriter(this.ConfigSaveDialog.FileName, fileEncoding);
				textWriter.Formatting = Formatting.Indented;
				doc.Save(textWriter);
				textWriter.Close();
			}
		}

		/// <summary>
		/// Compares page Text with node Text; a node without a same-named page yields null.
		/// </summary>
		private TabPage TabPageOf(TreeNode node)
		{
			foreach(TabPage page in this.ConfigCreatorTab.TabPages) {
				if (page.Text == node.Text) return page;
			}
			return null;
		}

		private TreeNode NodeOf(TabPage tab)
		{
			return NodeOf(tab, this.ConfigSectionTree.Nodes);
		}

		/// <summary>
		/// Depth-first, parent before children, so with duplicate texts the first match in tree
		/// order wins; returns null when nothing matches.
		/// </summary>
		private TreeNode NodeOf(TabPage tab, TreeNodeCollection startNode)
		{
			TreeNode ret;
			foreach (TreeNode node in startNode)
			{
				if (node.Text == tab.Text) return node;
				if (node.Nodes.Count > 0) 
				{
					ret = NodeOf(tab, node.Nodes);
					if (ret != null) return ret;
				}
			}
			return null;
		}

		/// <summary>
		/// Joins the fragments of the four root nodes with newlines and wraps them in a
		/// configuration document. The StringBuilder sizes are only initial capacities.
		/// </summary>
		private string BuildConfiguration()
		{
			StringBuilder configBuf = new StringBuilder(20480);
			foreach (TreeNode node in this.ConfigSectionTree.Nodes)
			{
				configBuf.Append(BuildConfiguration(node));
				configBuf.Append(Environment.NewLine);
			}

			StringBuilder buf = new StringBuilder(50*1024);
			StringWriter wrt = new StringWriter(buf);

			try
			{
				XmlTextWriter textWriter = new XmlTextWriter(wrt);
				textWriter.Formatting = Formatting.Indented;

				XmlDocument doc = new XmlDocument();
				XmlElement roorElement = doc.CreateElement("configuration");
				XmlElement sectionsElement = doc.CreateElement("configSections");
				XmlElement syslogConfigElement = doc.CreateElement("syslogConfig");

				// Declares the handlers used to read syslogConfig; the group and section names
				// must match the elements that the input controls write.
				sectionsElement.InnerXml = @"
                <sectionGroup name=""syslogConfig"">
                    <sectionGroup name=""settings"">
                        <section name=""defaultEncoding"" type=""System.Configuration.SingleTagSectionHandler"" />
                        <section name=""errorPacket"" type=""System.Configuration.SingleTagSectionHandler"" />
                    </sectionGroup>
                    <sectionGroup name=""listener"">
                        <section name=""modules"" type=""Syslog.Config.SectionHandler.AssemblySectionHandler,mlog_lib"" />
                        <section name=""filters"" type=""Syslog.Config.SectionHandler.AssemblySectionHandler,mlog_lib"" />
                    </sectionGroup>
                    <sectionGroup name=""relay"">
                        <section name=""plugin"" type=""Syslog.Config.SectionHandler.AssemblySectionHandler,mlog_lib"" />
                        <section name=""filters"" type=""Syslog.Config.SectionHandler.AssemblySectionHandler,mlog_lib"" />
                    </sectionGroup>
                    <sectionGroup name=""collector"">
                        <section name=""modules"" type=""Syslog.Config.SectionHandler.AssemblySectionHandler,mlog_lib"" />
                    </sectionGroup>
                </sectionGroup>";
				
				// InnerXml parses the joined fragments, so every control's output must be
				// well-formed XML; several sibling elements are allowed.
				syslogConfigElement.InnerXml = configBuf.ToString();

				roorElement.AppendChild(sectionsElement);
				roorElement.AppendChild(syslogConfigElement);

				// A page can put elements under settings/configuration. These are moved up to be
				// direct children of the root configuration element, and the wrapper is then
				// deleted.
				XmlNode configurationNode = syslogConfigElement.SelectSingleNode("settings/configuration");
				if (configurationNode != null)
				{
					foreach (XmlNode clone in configurationNode.ChildNodes)
					{
						// Clones are appended because appending the original node would take it
						// out of ChildNodes while the loop is still walking that collection.
						roorElement.AppendChild(clone.CloneNode(true));
					}
					configurationNode.ParentNode.RemoveChild(configurationNode);
				}
								
				doc.AppendChild(roorElement);
				// Writes into buf through wrt; the text is then parsed and saved again below.
				doc.Save(wrt);

				XmlDocument temp = new XmlDocument(); 
				temp.LoadXml(wrt.ToString());
				// Empties the shared buffer so the second save replaces the first output instead
				// of appending to it.
				buf.Remove(0, buf.Length);
				temp.Save(wrt);
				textWriter.Close();
				return wrt.ToString();
			}
			finally
			{
				// Runs even when LoadXml or InnerXml throws on malformed fragments.
				if (null != wrt) wrt.Close();
			}
		}


		/// <summary>
		/// Children are built first and passed down as text. For example, for Syslog Relay, the
		/// Relay Plugins fragment (which already contains Default Collector Plugin) and the Relay
		/// Filters fragment (Source Address Filter and Priority Filter) are joined with newlines.
		/// That text is then handed to the Syslog Relay page's control.
		/// </summary>
		private string BuildConfiguration(TreeNode node)
		{
			StringBuilder buf = new StringBuilder(2048);
			foreach(TreeNode subNode in node.Nodes)
			{
				buf.Append(BuildConfiguration(subNode));
				buf.Append(Environment.NewLine);
			}

			return BuildConfiguration(this.TabPageOf(node), buf.ToString());
		}

		private string BuildConfiguration(TabPage tab)
		{
			// Builds a page with no child text.
			return BuildConfiguration(tab, string.Empty);
		}
		/// <summary>
		/// Uses the first ConfigInputControl found on the page and returns its ToString output for
		/// innerString; a page without one contributes an empty string.
		/// </summary>
		private string BuildConfiguration(TabPage tab, string innerString)
		{
			if (tab.Controls.Count > 0) {
				foreach (System.Windows.Forms.Control con in tab.Controls) 
				{
                    if (con is ConfigCreator.ConfigInputControl)
                    {
                        ConfigCreator.ConfigInputControl input = ((ConfigCreator.ConfigInputControl)con);
                        return input.ToString(innerString);
                    }
				}
			}
			return string.Empty;
		}
	}
}
