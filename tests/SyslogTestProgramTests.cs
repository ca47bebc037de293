using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Syslog.Tests
{
	public class SyslogTestProgramTests
	{
		[Fact]
		public void MainPrintsTheHttpReplyOfTheGivenAddressThenTheEventLogListing()
		{
			string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			// Mono's "local:" event log type keeps the logs as files under the given directory.
			// The program is given the same store on its command line.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + store);
			// Three logs with two entries each are created; the expected output ends with indices
			// taken from the third one.
			foreach(string log in new string[] { "LogA", "LogB", "LogC" }) {
				EventLog.CreateEventSource("source" + log, log);
				EventLog.WriteEntry("source" + log, "entry");
				EventLog.WriteEntry("source" + log, "entry");
			}
			TcpListener http = new TcpListener(IPAddress.Parse("127.0.0.80"), 80);
			http.Start();
			try {
				using(Running program = new Running(Server.Prepare(""), "SyslogTest.exe", "127.0.0.80", "local:" + store)) {
					using(TcpClient client = http.AcceptTcpClient()) {
						StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII);
						// The program sends an HTTP/1.0 request line. Disposing the client
						// afterwards closes the connection, which ends the reply.
						Assert.Equal("GET / HTTP/1.0", reader.ReadLine());
						byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n\r\nreply from the test");
						client.GetStream().Write(reply, 0, reply.Length);
					}
					Assert.True(program.Process.WaitForExit(30000));
					program.Process.WaitForExit();
					// the reply, then the last entry's index and every entry's index of the third log
					Assert.EndsWith("HTTP/1.0 200 OK\n\nreply from the test\n2\n1\n2", program.Output.Replace("\r", "").TrimEnd());
				}
			} finally {
				http.Stop();
			}
		}

		[Fact]
		public void DebugWriterLoadsAsARelayPluginAndIsCalledForEachMessage()
		{
			int port = Server.FreePort();
			// The empty plugin element of the shipped config is replaced with one that loads
			// DebugWriter from the SyslogTest assembly.
			string config = Server.Config(null).Replace("address=\"0.0.0.0\" port=\"514\"", "address=\"127.0.0.1\" port=\"" + port + "\"")
				.Replace("<plugin />", "<plugin><assembly id=\"debug\" type=\"Syslog.Test.DebugWriter\" name=\"SyslogTest\" /></plugin>");
			using(Running server = new Running(Server.Prepare(config), "mlog_ctl.exe", "--console --trace")) {
				Assert.True(server.WaitFor("Managed Syslog Server Started."), server.Output);
				Server.Send(port, "<14>to the debug writer");
				// "Debug!" shows up in the console output once DebugWriter has been called for the
				// datagram.
				Assert.True(server.WaitFor("Debug!", 10), server.Output);
				server.Quit();
			}
		}
	}
}
