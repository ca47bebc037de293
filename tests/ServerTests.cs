using System.IO;
using Xunit;

namespace Syslog.Tests
{
	public class ServerTests
	{
		[Fact]
		public void ConsoleModeWithTheShippedConfigWritesAReceivedDatagramAndStopsOnQ()
		{
			int port = Server.FreePort();
			string config = Server.Config(null).Replace("address=\"0.0.0.0\" port=\"514\"", "address=\"127.0.0.1\" port=\"" + port + "\"");
			string dir = Server.Prepare(config);
			using(Running server = new Running(dir, "mlog_ctl.exe", "--console --trace")) {
				Assert.True(server.WaitFor("Managed Syslog Server Started."), server.Output);
				Server.Send(port, "<14>Dec 14 10:00:00 myhost myapp: hello");
				string log = Server.WaitForFile(Path.Combine(dir, "logs"), "syslog*.log", "hello");
				Assert.Contains(" 127.0.0.1 <14>Dec 14 10:00:00 myhost myapp: hello", log);
				string output = server.Quit();
				Assert.True(server.Process.HasExited);
				Assert.Contains("Syslog.Service.ServiceComponent: Shutdowned.", output);
				Assert.Contains("Managed Syslog Server Stopped.", output);
			}
		}

		[Fact]
		public void HelpSwitchPrintsTheHelpAndStartsNothingEvenWithConsole()
		{
			using(Running server = new Running(Server.Prepare(Server.Config(null)), "mlog_ctl.exe", "--console -?")) {
				Assert.True(server.Process.WaitForExit(30000));
				server.Process.WaitForExit();
				Assert.Contains("mlog_ctl.exe --console --trace -?", server.Output);
				Assert.DoesNotContain("Started", server.Output);
			}
		}
	}
}
