/*
 * Runs RelayController in a fresh AppDomain for each test, feeding it packets from Relaying.Packet
 * and checking what RecordingPlugin kept. Each AppDomain has its own statics, so
 * RecordingPlugin.Received starts empty in every test. The tests cover PriorityFilter targets, how
 * several filters combine, how the plugin section reads its entries, and RelayTracer with the
 * default-encoding fallback.
 */
using System;
using System.Diagnostics;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using Syslog.Config;
using Syslog.Relay;
using Xunit;

namespace Syslog.Tests
{
	/// <summary>Relay filters and plugins as configured in relay/plugin and relay/filters.</summary>
	public class RelayTests
	{
		/// <summary>
		/// The element text "rec" is passed to the plugin as its config, so every recorded entry
		/// reads "rec:" followed by the message content.
		/// </summary>
		const string Recorder = "<assembly id=\"rec\" type=\"Syslog.Tests.RecordingPlugin\" name=\"mlog.Tests\">rec</assembly>";

		[Fact]
		public void PriorityFilterRoutesByTargetFacilityAndSeverity()
		{
			// A targeted rule feeds only the plugin with that id; "other" names no configured
			// plugin, so its matches never reach rec.
			string filters = "<assembly id=\"prio\" type=\"Syslog.Relay.Filter.PriorityFilter\" name=\"mlog_relay\">"
				+ "<priority target=\"rec\" facility=\"mail\" severity=\"err\" /><priority target=\"other\" severity=\"debug\" /><priority facility=\"authpriv\" /></assembly>";
			Server.InDomain(Relaying.Config(Recorder, filters), RelayPriorities);
		}

		static void RelayPriorities()
		{
			using(RelayController relay = new RelayController())
				foreach(string text in new string[] { "<18>mail.crit", "<20>mail.warning", "<11>user.err", "<87>authpriv.debug", "<39>syslog.debug" })
					relay.Relay(Relaying.Packet(text));
			// <18> is mail.crit (2*8+2) and passes the mail.err rule; <20> is mail.warning and
			// does not. <11> and <39> match only the rule aimed at "other". <87> (10*8+7) matches
			// the targetless authpriv rule.
			Assert.Equal(new object[] { "rec:mail.crit", "rec:authpriv.debug" }, RecordingPlugin.Received.ToArray());
		}

		[Fact]
		public void EveryFilterMustPassAndSourceAddressFilterComparesAddressAndPort()
		{
			string filters = "<assembly id=\"src\" type=\"Syslog.Relay.Filter.SourceAddressFilter\" name=\"mlog_relay\"><allow address=\"192.0.2.1\" port=\"5000\" /></assembly>"
				+ "<assembly id=\"prio\" type=\"Syslog.Relay.Filter.PriorityFilter\" name=\"mlog_relay\"><priority severity=\"warning\" /></assembly>";
			Server.InDomain(Relaying.Config(Recorder, filters), RelaySources);
		}

		static void RelaySources()
		{
			using(RelayController relay = new RelayController()) {
				relay.Relay(Relaying.Packet("<12>passes", "192.0.2.1", 5000));
				relay.Relay(Relaying.Packet("<12>other port", "192.0.2.1", 5001));
				relay.Relay(Relaying.Packet("<12>other address", "192.0.2.2", 5000));
				relay.Relay(Relaying.Packet("<14>info", "192.0.2.1", 5000));
			}
			// Every filter must pass. Only the packet whose address and port both match, and that
			// is at least a warning, reaches rec: <12> is 1*8+4, while <14> is info.
			Assert.Equal(new object[] { "rec:passes" }, RecordingPlugin.Received.ToArray());
		}

		[Fact]
		public void ModuleSectionKeepsEntriesSharingAnIdAndReadsUnsetNamePartsAsNull()
		{
			string plugins = "<assembly id=\"dup\" type=\"Syslog.Relay.RelayTracer\" name=\"mlog_relay\" />"
				+ "<assembly id=\"dup\" type=\"Syslog.Tests.RecordingPlugin\" name=\"mlog.Tests\" version=\"1.0\" culture=\"neutral\" publicKeyToken=\"0a1B\" />";
			Server.InDomain(Relaying.Config(plugins), ReadPluginSection);
		}

		static void ReadPluginSection()
		{
			AssemblyEntryCollection entries = (AssemblyEntryCollection)ConfigurationSettings.GetConfig("syslogConfig/relay/plugin");
			// Both entries with id "dup" are kept, in config order.
			Assert.Equal(new[] { "Syslog.Relay.RelayTracer", "Syslog.Tests.RecordingPlugin" }, entries.AllValues.Select(e => e.Type));
			Assert.Equal(new string[] { null, null, null }, new[] { entries[0].PublicKeyToken, entries[0].Culture, entries[0].Version });
			// publicKeyToken is lowercased and culture capitalised; attributes that are left out
			// read as null.
			Assert.Equal(new[] { "0a1b", "Neutral", "1.0" }, new[] { entries[1].PublicKeyToken, entries[1].Culture, entries[1].Version });
		}

		[Theory]
		[InlineData("shift_jis", "shift_jis")]
		[InlineData("no-such-encoding", "euc-jp")]
		public void RelayTracerTracesEachMessageAndPacketsDecodeWithTheDefaultEncoding(string name, string decodedWith)
		{
			string settings = "<defaultEncoding name=\"" + name + "\" /><errorPacket rule=\"Drop\" />";
			string plugins = Recorder + "<assembly id=\"tracer\" type=\"Syslog.Relay.RelayTracer\" name=\"mlog_relay\" />";
			// For an unknown name the bytes are made with euc-jp and must still decode, so euc-jp
			// is what the default falls back to. The flag says whether the fallback trace line is
			// expected.
			Server.InDomain(Relaying.Config(plugins, settings: settings), TraceInDomain, decodedWith, name != decodedWith);
		}

		static void TraceInDomain()
		{
			StringWriter trace = new StringWriter();
			Trace.Listeners.Add(new TextWriterTraceListener(trace));
			// PacketData is replaced after construction so that the relay, not Packet, decodes the
			// bytes with the default encoding.
			SyslogPacket packet = Relaying.Packet("");
			packet.PacketData = Encoding.GetEncoding(Server.Arg<string>(0)).GetBytes("<14>日本語");
			using(RelayController relay = new RelayController())
				relay.Relay(packet);
			Trace.Flush();
			Assert.Contains("Syslog.Relay.RelayTracer: Relay Plugin Process Event.", trace.ToString());
			// The DefaultEncoding trace line appears only when the configured encoding was
			// unavailable.
			Assert.Equal(Server.Arg<bool>(1), trace.ToString().Contains("Syslog.Config.DefaultEncoding: 指定された文字エンコーディングが利用できませんでした!"));
			Assert.Equal(new object[] { "rec:日本語" }, RecordingPlugin.Received.ToArray());
		}
	}
}
