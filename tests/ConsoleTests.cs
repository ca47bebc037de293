/*
 * Drives the real console window through reflection. Field reads private controls by name, Open
 * gives each test a fresh event log store and shows the window on one tab, and ClickAndAnswer
 * closes the file dialog that a click opens. The tests check the config creator's pages and the
 * file they save, the sync between tree and tabs, the Window and File menus, the config viewer,
 * the trace monitor and the service tab. Two tests also start the server program from a prepared
 * folder and look for sent messages in its log files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Syslog.Console;
using Syslog.Console.Controls;
using Syslog.Console.Controls.ConfigCreator;
using Xunit;

namespace Syslog.Tests
{
	/// <summary>The console's window under X (xvfb-run), its controls reached as the window holds them.</summary>
	public class ConsoleTests
	{
		public static T Field<T>(object owner, string name)
		{
			// Walks up the base types because GetField on a derived type does not return private
			// fields declared in a base. Example: AddButton is not declared in
			// UdpListenerInputControl, so Field<Button>(udp, "AddButton") finds it on a base
			// class.
			for(Type type = owner.GetType(); type != null; type = type.BaseType) {
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if(field != null)
					return (T)field.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		static string BuildConfiguration(ConfigCreateControl creator)
		{
			// Calls the private parameterless BuildConfiguration on the given creator and returns
			// its string.
			return (string)typeof(ConfigCreateControl).GetMethod("BuildConfiguration", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(creator, null);
		}

		/// <summary>Mono's registry for this run: the Service tab's service is registered there.</summary>
		static readonly string Registry = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N"));

		/// <summary>The window, shown with the given tab selected; the event log store has a log.</summary>
		static SyslogConsole Open(string tab)
		{
			// A new store for each call keeps event log contents from leaking between tests, while
			// Registry stays one folder for the whole run.
			string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			// Mono reads these variables to find where its event log and registry live; they are
			// set before the window is built so that it sees these stores.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + store);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Registry);
			EventLog.CreateEventSource("console-test", "Application");
			SyslogConsole window = new SyslogConsole();
			window.Show();
			// DoEvents lets the shown window and the tab change handle their pending messages
			// before the test reads any control.
			Application.DoEvents();
			Field<TabControl>(window, "ConsoleModeTab").SelectedTab = Field<TabPage>(window, tab);
			Application.DoEvents();
			return window;
		}

		[Fact]
		public void ConfigCreatorBuildsAConfigTheServerRunsWith()
		{
			int port = Server.FreePort();
			string logs = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string config;
			using(SyslogConsole window = Open("ConfigCreatePage")) {
				ConfigCreateControl creator = Field<ConfigCreateControl>(window, "ConfigCreator");
				UdpListenerInputControl udp = Field<UdpListenerInputControl>(creator, "UdpListenerInput");
				Field<TabControl>(creator, "ConfigCreatorTab").SelectedTab = Field<TabPage>(creator, "UDPListenerPage");
				Application.DoEvents();
				// The list is emptied so that the saved config allows only the address added
				// below.
				Field<ListView>(udp, "IPAddressList").Items.Clear();
				// Text that is not an address stays in the box and adds nothing.
				Field<IPAddressBox>(udp, "IPAddressTextBox").Text = "no address";
				Field<Button>(udp, "AddButton").PerformClick();
				Assert.Empty(Field<ListView>(udp, "IPAddressList").Items);
				Assert.Equal("no address", Field<IPAddressBox>(udp, "IPAddressTextBox").Text);
				Field<IPAddressBox>(udp, "IPAddressTextBox").Text = "127.0.0.1";
				Field<NumericUpDown>(udp, "PortUpDown").Value = port;
				Field<Button>(udp, "AddButton").PerformClick();
				Field<CheckBox>(Field<ListenerModuleInputControl>(creator, "ListenerModuleInput"), "EnabledEventLogListenerCheck").Checked = false;
				Field<CheckBox>(Field<CollectorInputControl>(creator, "CollectorInput"), "EventLogWriterCheck").Checked = false;
				Field<TextBox>(Field<FileWriterInputControl>(creator, "FileWriterInput"), "SavingFolderTextBox").Text = logs;
				config = Path.Combine(Server.Prepare(""), "mlog_ctl.exe.config");
				File.Delete(config);
				// Filter index 2 picks the dialog's second save type; the file is then read as
				// UTF-16, the encoding the assertion expects.
				ClickAndAnswer(Field<Button>(creator, "ConfigSaveButton"), Field<SaveFileDialog>(creator, "ConfigSaveDialog"), config, 2);
			}
			Assert.Contains("<allow address=\"127.0.0.1\" port=\"" + port + "\" />", File.ReadAllText(config, Encoding.Unicode));
			// The server is started from the folder that holds the saved mlog_ctl.exe.config, the
			// file .NET reads as mlog_ctl.exe's configuration.
			using(Running server = new Running(Path.GetDirectoryName(config), "mlog_ctl.exe", "--console")) {
				Assert.True(server.WaitFor("Managed Syslog Server Started."), server.Output);
				Server.Send(port, "<14>Dec 14 10:00:00 myhost myapp: from the creator's config");
				// The message must reach a syslog*.log file in the folder set on the file writer
				// page.
				Assert.Contains("<14>Dec 14 10:00:00 myhost myapp: from the creator's config", Server.WaitForFile(logs, "syslog*.log", "creator"));
				server.Quit();
			}
		}

		/// <summary>Clicks the button, answering the file dialog it opens with OK for this file.</summary>
		static void ClickAndAnswer(Button button, FileDialog dialog, string file, int filterIndex = 1)
		{
			// The name and the filter are set before the click so that the dialog opens with them.
			dialog.FileName = file;
			dialog.FilterIndex = filterIndex;
			System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
			answer.Interval = 500;
			// The WinForms timer ticks on the UI thread inside the dialog's modal loop. It clicks
			// the accept button of the first modal form it finds and then stops, so it answers one
			// dialog only.
			answer.Tick += delegate {
				foreach(Form form in Application.OpenForms)
					if(form.Modal && form.AcceptButton != null) {
						answer.Stop();
						form.AcceptButton.PerformClick();
						return;
					}
			};
			answer.Start();
			button.PerformClick();
			// PerformClick returns once the dialog is closed; stopping here also covers a click
			// that opened no dialog.
			answer.Stop();
		}

		static TreeNode[] AllNodes(TreeNodeCollection nodes)
		{
			// Depth-first, with each node before its children: a root A with children B and C
			// gives A, B, C.
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes))).ToArray();
		}

		[Fact]
		public void EveryTreeNodeShowsItsPageAndEveryPageItsNode()
		{
			using(SyslogConsole window = Open("ConfigCreatePage")) {
				ConfigCreateControl creator = Field<ConfigCreateControl>(window, "ConfigCreator");
				TreeView tree = Field<TreeView>(creator, "ConfigSectionTree");
				TabControl pages = Field<TabControl>(creator, "ConfigCreatorTab");
				TreeNode[] nodes = AllNodes(tree.Nodes);
				// There must be one page per node, counted over every level of the tree.
				Assert.Equal(pages.TabPages.Count, nodes.Length);
				foreach(TreeNode node in nodes) {
					tree.SelectedNode = node;
					Assert.Equal(node.Text, pages.SelectedTab.Text);
				}
				foreach(TabPage page in pages.TabPages) {
					pages.SelectedTab = page;
					Assert.Equal(page.Text, tree.SelectedNode.Text);
				}
			}
		}

		[Fact]
		public void PriorityFilterPageWritesOneElementPerEntryWithoutItsEmptyValues()
		{
			using(SyslogConsole window = Open("ConfigCreatePage")) {
				ConfigCreateControl creator = Field<ConfigCreateControl>(window, "ConfigCreator");
				Field<TabControl>(creator, "ConfigCreatorTab").SelectedTab = Field<TabPage>(creator, "PriorityFilterPage");
				Application.DoEvents();
				PriorityFilterInputControl page = Field<PriorityFilterInputControl>(creator, "PriorityFilterInput");
				// The spaces and the empty severity check that Add trims the target and that an
				// empty value is left out of the element.
				Field<TextBox>(page, "TargetTextBox").Text = " rec ";
				Field<ComboBox>(page, "FacilityCombo").SelectedItem = "Mail";
				Field<ComboBox>(page, "SeverityCombo").SelectedItem = "";
				Field<Button>(page, "AddButton").PerformClick();
				Assert.Equal("<assembly id=\"priority-filter\" type=\"Syslog.Relay.Filter.PriorityFilter\" name=\"mlog_relay\"><priority severity=\"Debug\" /><priority target=\"rec\" facility=\"Mail\" /></assembly>", page.ToString());

				// Row 0 is the constructor's Debug row, so deleting it leaves the added row alone.
				Field<ListView>(page, "PriorityList").Items[0].Selected = true;
				Field<Button>(page, "DeleteButton").PerformClick();
				Assert.Equal("<assembly id=\"priority-filter\" type=\"Syslog.Relay.Filter.PriorityFilter\" name=\"mlog_relay\"><priority target=\"rec\" facility=\"Mail\" /></assembly>", page.ToString());
				// The collector page has no settings, so its output is an empty string.
				Assert.Equal("", Field<DefaultCollectorPluginInputControl>(creator, "DefaultCollectorPluginInput").ToString());
			}
		}

		[Fact]
		public void WindowMenuSwitchesTabsAndFileExitCloses()
		{
			using(SyslogConsole window = Open("ServiceViewPage")) {
				TabControl tabs = Field<TabControl>(window, "ConsoleModeTab");
				MenuItem windowMenu = Field<MenuItem>(window, "WindowMenuItem");
				Assert.Equal(tabs.TabPages.Count, windowMenu.MenuItems.Count);
				// Item i of the Window menu must select tab page i.
				for(int i = tabs.TabPages.Count - 1; i >= 0; i--) {
					windowMenu.MenuItems[i].PerformClick();
					Assert.Same(tabs.TabPages[i], tabs.SelectedTab);
				}
				Field<MenuItem>(window, "FileExitMenuItem").PerformClick();
				Application.DoEvents();
				Assert.False(window.Visible);
			}
		}
	
		[Fact]
		public void ConfigViewTabShowsTheServerConfigAndTheFileChosenWithBrowse()
		{
			string other = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
			File.WriteAllText(other, "<configuration>\n  <other />\n</configuration>\n");
			using(SyslogConsole window = Open("ConfigViewPage")) {
				ConfigConsoleControl view = (ConfigConsoleControl)Field<TabPage>(window, "ConfigViewPage").Controls[0];
				Application.DoEvents();
				AxSHDocVw.AxWebBrowser browser = Field<AxSHDocVw.AxWebBrowser>(view, "ConfigBrowser");
				// Line endings are unified on both sides so that only the text is compared.
				Assert.Equal(File.ReadAllText(Path.Combine(Server.BinDir, "mlog_ctl.exe.config")).Replace("\r\n", "\n"), browser.Text.Replace("\r\n", "\n"));
				ClickAndAnswer(Field<Button>(view, "ConfigFileOpenButton"), Field<OpenFileDialog>(view, "ConfigFileOpenDialog"), other);
				Assert.Equal("<configuration>\n  <other />\n</configuration>\n", browser.Text.Replace("\r\n", "\n"));
			}
		}

		[Fact]
		public void TraceMonitorIsCreatedWithAnEmptyView()
		{
			using(TraceMonitorControl monitor = new TraceMonitorControl())
				Assert.Empty(Field<System.Data.DataView>(monitor, "TraceDataView"));
		}

		static string WaitForStatus(ServiceConsoleControl service, string text)
		{
			Label status = Field<Label>(service, "CurrentStatus");
			// Up to 100 tries of 200 ms, about 20 s, pumping messages so the control can update
			// the label. The final text is returned so that a failed Assert.Equal shows it.
			for(int i = 0; i < 100 && status.Text != text; i++) {
				Thread.Sleep(200);
				Application.DoEvents();
			}
			return status.Text;
		}

		[Fact]
		public void ServiceTabControlsTheRegisteredServiceUnderMonoService()
		{
			int port = Server.FreePort();
			string dir = Server.Prepare(Server.Config(null).Replace("address=\"0.0.0.0\" port=\"514\"", "address=\"127.0.0.1\" port=\"" + port + "\""));
			string logs = Path.Combine(dir, "logs");
			const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\mLogServer";
			using(SyslogConsole window = Open("ServiceViewPage")) {
				ServiceConsoleControl service = Field<ServiceConsoleControl>(window, "ServiceConsole");
				Assert.False(service.Enabled);
				Assert.Equal("サービスがインストールされていません。", Field<Label>(service, "CurrentStatus").Text);
			}

			using(RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(ServiceKey)) {
				key.SetValue("ImagePath", Path.Combine(dir, "mlog_ctl.exe"));
				// Start 3 is the manual start type, which the startup combo must show as 手動; Apply
				// later must write 2, the automatic type.
				key.SetValue("Start", 3);
			}
			try {
				using(SyslogConsole window = Open("ServiceViewPage")) {
					ServiceConsoleControl service = Field<ServiceConsoleControl>(window, "ServiceConsole");
					Assert.True(service.Enabled);
					Assert.Equal("停止", WaitForStatus(service, "停止"));
					ComboBox startupMode = Field<ComboBox>(service, "StartupMode");
					Assert.Equal("手動", startupMode.Text);

					Field<TextBox>(service, "StartArgument").Text = "--trace";
					Field<Button>(service, "StartButton").PerformClick();
					Assert.Equal("開始", WaitForStatus(service, "開始"));
					Thread.Sleep(3000);
					Server.Send(port, "<14>while running");
					Assert.Contains("while running", Server.WaitForFile(logs, "*.log", "while running"));

					Field<Button>(service, "PauseButton").PerformClick();
					Assert.Equal("一時停止", WaitForStatus(service, "一時停止"));
					Thread.Sleep(3000);
					Server.Send(port, "<14>while paused");
					Field<Button>(service, "RestartButton").PerformClick();
					Assert.Equal("開始", WaitForStatus(service, "開始"));
					Thread.Sleep(3000);
					Server.Send(port, "<14>after continue");
					Assert.Contains("after continue", Server.WaitForFile(logs, "*.log", "after continue"));

					Field<Button>(service, "StopButton").PerformClick();
					Assert.Equal("停止", WaitForStatus(service, "停止"));
					// The message sent while paused must be absent from the logs once the stop
					// line appears.
					Assert.DoesNotContain("while paused", Server.WaitForFile(logs, "*.log", "stoped."));

					startupMode.SelectedIndex = 0;
					Field<Button>(service, "ApplyButton").Enabled = true;
					// A status poll comes before Apply and keeps the new selection.
					for(int i = 0; i < 20; i++) {
						Thread.Sleep(200);
						Application.DoEvents();
					}
					Field<Button>(service, "ApplyButton").PerformClick();
					using(RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ServiceKey))
						Assert.Equal(2, key.GetValue("Start"));
				}
			} finally {
				// The key is removed even on failure, because Registry is shared by every test in
				// this run and a later Open would otherwise find the service installed.
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(ServiceKey);
			}
		}
	}
}
