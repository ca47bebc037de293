/*
 * Tests each collector writer. A module XML fragment is passed to Relaying.Config, and
 * Server.InDomain runs a method in a separate domain, where a RelayController relays one packet
 * built by Relaying.Packet. Disposing the controller at the end of its using block ends the relay
 * before the test inspects the files, event log entries or UDP datagrams the writers produced.
 * SimpleFileWriter is also driven directly to check its open and close lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Syslog.Collector.Writer;
using Syslog.Relay;
using Xunit;

namespace Syslog.Tests
{
	/// <summary>Each writer as configured in collector/modules, given a message by the relay.</summary>
	public class WriterTests
	{
		/// <summary>
		/// Attributes are inserted verbatim, and the format becomes the element's text. For
		/// example, ("d", "/t/d", "rotation=\"daily\"", "") gives an empty simpleFileWriter element
		/// with outputPath="/t/d" rotation="daily".
		/// </summary>
		static string FileWriter(string id, string dir, string attributes, string format)
		{
			return "<assembly id=\"" + id + "\" type=\"Syslog.Collector.Writer.SimpleFileWriter\" name=\"mlog_coll\"><simpleFileWriter outputPath=\""
				+ dir + "\" " + attributes + ">" + format + "</simpleFileWriter></assembly>";
		}

		[Fact]
		public void FileWriterNamesDailyWeeklyAndMonthlyFilesByTheReceivedDate()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string writers = FileWriter("d", dir + "/d", "rotation=\"daily\"", "")
				+ FileWriter("w", dir + "/w", "rotation=\"weekly\"", "")
				+ FileWriter("m", dir + "/m", "rotation=\"monthly\"", "");
			Server.InDomain(Relaying.Config(writers: writers), RelayOnMarch20);
			// File names follow the received time, 2024-03-20, and not the Dec 14 header date: the
			// daily name is 20240320, the monthly name 202403, and the weekly name is 202403
			// followed by week 4.
			Assert.Contains("<14>Dec 14 10:00:00 myhost myapp: hello", File.ReadAllText(dir + "/d/syslog20240320.log"));
			Assert.Contains("hello", File.ReadAllText(dir + "/w/syslog2024034.log"));
			Assert.Contains("hello", File.ReadAllText(dir + "/m/syslog202403.log"));
		}

		static void RelayOnMarch20()
		{
			using(RelayController relay = new RelayController())
				relay.Relay(Relaying.Packet("<14>Dec 14 10:00:00 myhost myapp: hello", received: new DateTime(2024, 3, 20, 9, 0, 0)));
		}

		[Fact]
		public void FileWriterWritesItsFormatInItsEncodingWithReturnCodesReplaced()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			// The attribute holds a backslash and a t, and the assertion expects a real tab
			// between the lines. The format places the tag in brackets, then the source as
			// address:port, then the content.
			string writers = FileWriter("f", dir, "encoding=\"shift_jis\" replaceReturnCode=\" \\t \"", "[{Syslog:tag}] {SrcIP:all} {Syslog:content}")
				+ FileWriter("g", dir + "/g", "encoding=\"utf-8\" replaceReturnCode=\" | \"", "{Syslog:content}");
			Server.InDomain(Relaying.Config(writers: writers), RelayJapaneseLines);
			// Single holds because the g writer's output sits in a subdirectory, which GetFiles
			// does not list.
			string file = Directory.GetFiles(dir).Single();
			Assert.Contains("[app] 192.0.2.7:5000 : 日本語 \t 二行目", File.ReadAllText(file, Encoding.GetEncoding("shift_jis")));
			// Each writer replaces with its own setting only.
			Assert.Contains(": 日本語 | 二行目", File.ReadAllText(Directory.GetFiles(dir + "/g").Single()));
		}

		static void RelayJapaneseLines()
		{
			using(RelayController relay = new RelayController())
				relay.Relay(Relaying.Packet("<14>Dec 14 10:00:00 host app: 日本語\n二行目", "192.0.2.7"));
		}

		[Fact]
		public void FileWriterOpenedAgainAfterCloseWritesItsStopLineAgain()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			SimpleFileWriter writer = new SimpleFileWriter("<simpleFileWriter outputPath=\"" + dir + "\" encoding=\"utf-8\" />");
			writer.Open();
			writer.Close();
			writer.Open();
			writer.Close();
			string[] lines = File.ReadAllLines(Directory.GetFiles(dir).Single());
			// Each Open writes a line ending in "started." and each Close a line ending in
			// "stoped."; taking the text after the last space keeps only that word.
			Assert.Equal(new[] { "started.", "stoped.", "started.", "stoped." }, lines.Select(l => l.Substring(l.LastIndexOf(' ') + 1)));
		}

		[Fact]
		public void EventLogWriterWritesTextAndXmlEntriesToTheLocalEventLog()
		{
			string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string writers = "<assembly id=\"text\" type=\"Syslog.Collector.Writer.SimpleEventLogWriter\" name=\"mlog_coll\"><eventlog format=\"Text\" /></assembly>"
				+ "<assembly id=\"xml\" type=\"Syslog.Collector.Writer.SimpleEventLogWriter\" name=\"mlog_coll\"><eventlog format=\"XML\" /></assembly>";
			// The store path is passed into the domain, and EventLogInDomain sets
			// MONO_EVENTLOG_TYPE from it before relaying.
			Server.InDomain(Relaying.Config(writers: writers), EventLogInDomain, "local:" + store);
		}

		static void EventLogInDomain()
		{
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", Server.Arg<string>(0));
			using(RelayController relay = new RelayController())
				relay.Relay(Relaying.Packet("<12>Dec 14 10:00:00 myhost myapp: warned"));
			EventLogEntry[] entries = new EventLog("Syslog").Entries.Cast<EventLogEntry>().Where(e => e.Message.Contains("warned")).ToArray();
			// Two entries are expected, one from the Text writer and one from the XML writer.
			Assert.Equal(2, entries.Length);
			Assert.All(entries, e => Assert.Equal(EventLogEntryType.Warning, e.EntryType));
			// Priority 12 splits into facility 1 (12 / 8) and severity 4 (12 % 8), which gives a
			// Warning entry. The priority itself becomes the InstanceId.
			Assert.All(entries, e => Assert.Equal(12, e.InstanceId));
			Assert.Contains(entries, e => e.Message.StartsWith("Priority: \t12, User, Warning"));
			Assert.Contains(entries, e => e.Message.Contains("<syslogEntry priority=\"12\" facility=\"1\" severity=\"4\""));
		}

		[Fact]
		public void ForwarderSendsToEveryListedHostCutAtItsSizeLimit()
		{
			int port = Server.FreePort();
			using(UdpClient one = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
			using(UdpClient two = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), port))) {
				// The address list contains a blank item between commas, yet the test expects both
				// listed hosts to receive the datagram.
				string writers = "<assembly id=\"fwd\" type=\"Syslog.Collector.Writer.SimpleSyslogForwarder\" name=\"mlog_coll\"><forward destinationAddress=\"127.0.0.1, ,127.0.0.2\" destinationPort=\""
					+ port + "\" sourceAddress=\"127.0.0.1\" sourcePort=\"" + Server.FreePort() + "\" encoding=\"utf-8\" sizeLimit=\"2000\" /></assembly>";
				Server.InDomain(Relaying.Config(writers: writers), RelayLongMessage);
				// The timeout makes Receive throw after 5 s rather than block forever if a host
				// gets nothing.
				one.Client.ReceiveTimeout = two.Client.ReceiveTimeout = 5000;
				IPEndPoint from = null;
				foreach(UdpClient receiver in new UdpClient[] { one, two }) {
					byte[] data = receiver.Receive(ref from);
					// The header is 25 bytes and 900 'あ' take 2700 bytes in UTF-8, so the
					// 2725-byte message is cut to the 2000-byte limit.
					Assert.Equal(2000, data.Length);
					Assert.StartsWith("<14>Dec 14 10:00:00 host あああ", Encoding.UTF8.GetString(data));
				}
			}
		}

		static void RelayLongMessage()
		{
			using(RelayController relay = new RelayController())
				relay.Relay(Relaying.Packet("<14>Dec 14 10:00:00 host " + new string('あ', 900)));
		}
	}
}
