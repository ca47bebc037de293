/*
 * Tests two listener modules through ListenerController in a config-specific AppDomain. The event
 * log listener turns new event log entries into syslog packets according to priority rules. The
 * EncodingSelector filter chooses how to decode a packet based on the sender's address.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Syslog.Listener;
using Xunit;

namespace Syslog.Tests
{
	/// <summary>The event log listener and the encoding selector as configured in listener/.</summary>
	public class ListenerModuleTests
	{
		[Fact]
		public void EventLogListenerSendsNewEntriesWithTheFirstMatchingRulesPriority()
		{
			string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string listener = "<modules><assembly id=\"eventlog-listener\" type=\"Syslog.Listener.SimpleEventLogListener\" name=\"mlog_listen\"><eventlog target=\"TestLog\" interval=\"200\">"
				+ "<priority facility=\"local3\" severity=\"err\"><regex source=\"Message\">disk</regex></priority>"
				+ "<priority facility=\"mail\" severity=\"info\"><regex source=\"Message\">d</regex><regex source=\"EntryType\">Warning</regex></priority>"
				+ "</eventlog></assembly></modules>";
			// The local store sits in a fresh temp folder, so each run writes to an event log of
			// its own.
			Server.InDomain(Relaying.Config(listener: listener), EventLogInDomain, "local:" + store);
		}

		static void EventLogInDomain()
		{
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", Server.Arg<string>(0));
			EventLog.CreateEventSource("mlogtest", "TestLog");
			// This entry is written before the controller exists, so it must not be among the
			// packets read below.
			EventLog.WriteEntry("mlogtest", "written before listening");
			using(ListenerController controller = new ListenerController()) {
				EventLog.WriteEntry("mlogtest", "disk full", EventLogEntryType.Warning);
				EventLog.WriteEntry("mlogtest", "dns ok", EventLogEntryType.Warning);
				EventLog.WriteEntry("mlogtest", "dns info");
				// "disk full" matches both rules and takes the first: local3.err, 19*8+3 = 155.
				// "dns ok" matches both regexes of the second rule: mail.info, 2*8+6 = 22. "dns
				// info" is not a Warning, so no rule matches and it gets 1*8+5 = 13.
				string[] expected = { "<155>", "<22>", "<13>" };
				string[] content = { ": disk full", ": dns ok", ": dns info" };
				for(int i = 0; i < 3; i++) {
					SyslogMessage message = new SyslogInfo(controller.GetPacket(5000)).Message;
					Assert.Equal(expected[i], message.PRI);
					// The source name becomes TAG and is also the start of MSG.
					Assert.Equal("mlogtest" + content[i], message.MSG);
					Assert.Equal("mlogtest", message.TAG);
				}
				// No packet is left after the three, so the entry written before start was never
				// sent.
				Assert.Null(controller.GetPacket(500));
			}
		}

		[Fact]
		public void EncodingSelectorDecodesListedSendersWithTheirEncodingAndOthersWithTheDefault()
		{
			int port = Server.FreePort();
			string filter = "<assembly id=\"encoding-selector-filter\" type=\"Syslog.Listener.Filter.EncodingSelector\" name=\"mlog_listen\"><select source=\"127.0.0.1\" encoding=\"shift_jis\" /></assembly>";
			Server.InDomain(Server.Config(ListenerControllerTests.ListenerConfig(port, "Drop", filter)), EncodingInDomain, port);
		}

		static void EncodingInDomain()
		{
			int port = Server.Arg<int>(0);
			using(ListenerController controller = new ListenerController()) {
				Server.Send(port, Encoding.GetEncoding("shift_jis").GetBytes("<14>日本語"));
				Assert.Equal("日本語", new SyslogInfo(controller.GetPacket(5000)).Message.CONTENT);
				using(UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0))) {
					byte[] data = Encoding.UTF8.GetBytes("<14>日本語");
					other.Send(data, data.Length, "127.0.0.1", port);
				}
				Assert.Equal("日本語", new SyslogInfo(controller.GetPacket(5000)).Message.CONTENT);
			}
		}
	}
}
