/*
 * Tests message parsing and output directly, without a config or an AppDomain. It covers
 * SyslogMessage.Parse and its fallbacks, the 1024-byte cut in ToByteArray, the SyslogFormatter
 * tokens, and parsing of facility and severity names.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Xunit;

namespace Syslog.Tests
{
	public class MessageTests
	{
		[Fact]
		public void ParseSplitsAFullHeaderIntoItsParts()
		{
			SyslogMessage m = SyslogMessage.Parse("<134>Apr  9 12:22:38 myhost myapp: ok.");
			// 134 = 16*8+6, which gives facility 16 (Local_0) and severity 6 (Info).
			Assert.Equal(134, m.Priority);
			Assert.Equal((int)Facility.Local_0, m.Facility);
			Assert.Equal((int)Severity.Info, m.Severity);
			// The header carries no year, so the timestamp takes the current year.
			Assert.Equal(new DateTime(DateTime.Now.Year, 4, 9, 12, 22, 38), m.TimeStamp);
			Assert.Equal("myhost", m.Hostname);
			Assert.Equal("myapp", m.TAG);
			Assert.Equal(": ok.", m.CONTENT);
			Assert.Equal("<134>Apr  9 12:22:38 myhost myapp: ok.", m.ToString());
		}

		[Fact]
		public void ParseWithoutHostOrTimestampOrPriKeepsTheRestAsContent()
		{
			// "[x]" is not taken as a hostname, so Hostname falls back to the second argument, TAG
			// stays empty, and everything after the timestamp is content.
			SyslogMessage noHost = SyslogMessage.Parse("<14>Dec 14 10:00:00 [x] msg", "sender");
			Assert.Equal(14, noHost.Priority);
			Assert.Equal("sender", noHost.Hostname);
			Assert.Equal("", noHost.TAG);
			Assert.Equal("[x] msg", noHost.CONTENT);

			SyslogMessage priOnly = SyslogMessage.Parse("<11>just text", "sender");
			Assert.Equal(11, priOnly.Priority);
			Assert.Equal("just text", priOnly.CONTENT);

			SyslogMessage noPri = SyslogMessage.Parse("<999>x", "sender");
			// 999 is not accepted as a priority, so Priority falls back to 13 (1*8+5) and the
			// whole text, PRI included, stays as content.
			Assert.Equal(13, noPri.Priority);
			Assert.Equal("<999>x", noPri.CONTENT);
		}

		[Fact]
		public void ToByteArrayCutsTheEncodedMessageAt1024Bytes()
		{
			SyslogMessage m = SyslogMessage.Parse("<14>Dec 14 10:00:00 host " + new string('あ', 600));
			// Each あ takes 3 bytes in UTF-8, so the message exceeds 1800 bytes. The default cuts
			// it to exactly 1024, and passing false turns the cut off.
			Assert.Equal(1024, m.ToByteArray(Encoding.UTF8).Length);
			Assert.True(m.ToByteArray(Encoding.UTF8, false).Length > 1024);
		}

		[Fact]
		public void FormatterReplacesEachToken()
		{
			SyslogInfo info = new SyslogInfo();
			info.Message = SyslogMessage.Parse("<14>Dec  4 10:00:00 myhost myapp: hi");
			info.ReceivedDateTime = new DateTime(2024, 3, 20, 8, 5, 0);
			info.LocalEndPoint = new IPEndPoint(IPAddress.Parse("10.0.0.1"), 514);
			info.RemoteEndPoint = new IPEndPoint(IPAddress.IPv6Loopback, 4000);
			// The dictionary is case-insensitive, so {Option:key} finds "Key". {Option:none} and
			// {Syslog:other} render as empty.
			info.OptionList = new HybridDictionary(true);
			info.OptionList["Key"] = "value";
			string s = SyslogFormatter.Serialize(info, "  {DateTime} {DateTime:yyyy/MM} {LocalIP} {DestAddr:port} {SrcIP:all} {Option:key}{Option:none} {Syslog:pri}|{Syslog:header}|{Syslog:tag}|{Syslog:content}|{Syslog:facility}.{Syslog:severity}|{Syslog:other}|{Syslog}  ");
			// The padding spaces around the format are not in the result. For <14>,
			// facility.severity is 1.6, and the IPv6 source is bracketed with its port.
			Assert.Equal("2024-03-20T08:05:00 2024/03 10.0.0.1 514 [::1]:4000 value <14>|Dec  4 10:00:00 myhost|myapp|: hi|1.6||<14>Dec  4 10:00:00 myhost myapp: hi", s);
			// A null format yields the received time, a space, and the whole message.
			Assert.Equal("2024-03-20T08:05:00 <14>Dec  4 10:00:00 myhost myapp: hi", SyslogFormatter.Serialize(info, null));
		}

		[Fact]
		public void PriorityNamesParseToTheirValues()
		{
			Assert.Equal(Facility.AuthPriv, Priority.ParseFacility("authpriv"));
			Assert.Equal(Facility.Auth, Priority.ParseFacility("Auth"));
			// Names match regardless of case and accept aliases such as "kernel", "error" and
			// "Informational".
			Assert.Equal(Facility.Kern, Priority.ParseFacility("kernel"));
			Assert.Equal(Facility.Local_3, Priority.ParseFacility("local3"));
			Assert.Equal(Facility.Local_7, Priority.ParseFacility("Local_7"));
			Assert.Equal(Severity.Err, Priority.ParseSeverity("error"));
			Assert.Equal(Severity.Info, Priority.ParseSeverity("Informational"));
			Assert.Throws<ArgumentException>(() => Priority.ParseFacility("mailx"));
			Assert.Throws<ArgumentException>(() => Priority.ParseSeverity("panicky"));
			Assert.Equal("SecurityAuthorizationPrivate", Priority.ToString(Facility.AuthPriv, true));
		}
	}
}
