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
				// Waiting for the started line comes first because UDP has no handshake, so a
				// datagram sent before the listener is bound is silently lost.
				Assert.True(server.WaitFor("Managed Syslog Server Started."), server.Output);
				Server.Send(port, "<14>Dec 14 10:00:00 myhost myapp: hello");
				string log = Server.WaitForFile(Path.Combine(dir, "logs"), "syslog*.log", "hello");
				// The log line holds the sender's address and then the datagram exactly as sent,
				// priority prefix included.
				Assert.Contains(" 127.0.0.1 <14>Dec 14 10:00:00 myhost myapp: hello", log);
				string output = server.Quit();
				Assert.True(server.Process.HasExited);
				Assert.Contains("Syslog.Service.ServiceComponent: Shutdowned.", output);
				Assert.Contains("Managed Syslog Server Stopped.", output);
			}
		}

		[Fact]
		public void AListenerEndpointThatCannotOpenEndsConsoleModeWithItsErrorAndNoCrash()
		{
			int port = Server.FreePort();
			// The first endpoint opens, the second cannot.
			string endpoints = "address=\"127.0.0.1\" port=\"" + Server.FreePort() + "\" /><allow address=\"127.0.0.1\" port=\"" + port + "\"";
			// Server.Take holds the second port for the whole block, so opening that endpoint
			// fails with "Address already in use".
			using(Server.Take(port))
			using(Running server = new Running(Server.Prepare(Server.Config(null).Replace("address=\"0.0.0.0\" port=\"514\"", endpoints)), "mlog_ctl.exe", "--console")) {
				Assert.True(server.Process.WaitForExit(30000), server.Output);
				// The parameterless overload also waits for asynchronous output handling to
				// finish, so Output is complete before the assertions read it.
				server.Process.WaitForExit();
				Assert.Contains("Address already in use", server.Output);
				Assert.DoesNotContain("Unhandled Exception", server.Output);
				// An endpoint that cannot open still ends console mode with exit code 0.
				Assert.Equal(0, server.Process.ExitCode);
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

namespace Syslog.Tests
{
	using System.Threading;

	/// <summary>
	/// Runs the server as a service: in-process through ServiceComponent, or as a separate process
	/// under mono-service that is driven by Unix signals.
	/// </summary>
	public class ServiceModeTests
	{
		[Fact]
		public void StoppingRelaysThePacketsStillQueued()
		{
			int port = Server.FreePort();
			string listener = "<modules><assembly id=\"udp\" type=\"Syslog.Listener.UDPListener\" name=\"mlog_listen\"><allow address=\"127.0.0.1\" port=\"" + port + "\" /></assembly></modules>";
			string plugin = "<assembly id=\"rec\" type=\"Syslog.Tests.RecordingPlugin\" name=\"mlog.Tests\">slow</assembly>";
			// The port is handed to the domain as an argument, and StopWhileQueued reads it back
			// with Server.Arg<int>(0).
			Server.InDomain(Relaying.Config(plugin, listener: listener), StopWhileQueued, port);
		}

		static void StopWhileQueued()
		{
			Syslog.Service.ServiceComponent service = new Syslog.Service.ServiceComponent();
			service.Start();
			for(int i = 0; i < 5; i++)
				Server.Send(Server.Arg<int>(0), "<14>queued " + i);
			// The pause lets all five datagrams reach the listener while the plugin is still
			// working through them, so Stop is called while packets are still queued.
			Thread.Sleep(300);
			service.Stop();
			// All five being recorded after Stop returns means stopping waits for the queued
			// packets to be relayed.
			Assert.Equal(5, RecordingPlugin.Received.Count);
		}

		static void Signal(Running service, string signal)
		{
			System.Diagnostics.Process.Start("kill", "-" + signal + " " + service.Process.Id).WaitForExit();
			// The pause gives mono-service time to act on the signal before the next datagram is
			// sent.
			Thread.Sleep(3000);
		}

		[Fact]
		public void MonoServicePausesContinuesAndStopsTheServer()
		{
			int port = Server.FreePort();
			string dir = Server.Prepare(Server.Config(null).Replace("address=\"0.0.0.0\" port=\"514\"", "address=\"127.0.0.1\" port=\"" + port + "\""));
			string logs = Path.Combine(dir, "logs");
			using(Running service = new Running(dir, "/usr/lib/mono/4.5/mono-service.exe", "-l:" + dir + "/lock -n:mLogServer -d:" + dir + " mlog_ctl.exe")) {
				// Polls at most 100 times at 100 ms each, about 10 s, for the lock file that
				// mono-service creates. It then waits a further 3 s for the listener.
				for(int i = 0; i < 100 && !File.Exists(dir + "/lock"); i++)
					Thread.Sleep(100);
				Thread.Sleep(3000);
				Server.Send(port, "<14>before pause");
				Assert.Contains("before pause", Server.WaitForFile(logs, "*.log", "before pause"));
				// For mono-service, USR1 pauses the service, USR2 continues it and TERM stops it.
				Signal(service, "USR1");
				Server.Send(port, "<14>while paused");
				Signal(service, "USR2");
				Server.Send(port, "<14>after continue");
				Assert.Contains("after continue", Server.WaitForFile(logs, "*.log", "after continue"));
				Signal(service, "TERM");
				Assert.True(service.Process.WaitForExit(20000));
				// The writer's stop line shows that shutdown has flushed the log, so the absence
				// check below is meaningful.
				string log = Server.WaitForFile(logs, "*.log", "stoped.");
				Assert.DoesNotContain("while paused", log);
				Assert.Contains("Simple File Writer stoped.", log);
			}
		}
	}
}
