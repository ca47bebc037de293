/*
 * Tests ListenerController in a separate AppDomain for each test, because the controller reads
 * syslogConfig from that domain's config file. Ports and flags are passed in through Server.Arg.
 * The tests cover GetPacket timeouts and ordering, Pause and Continue, a start that fails on a
 * port that is already held, and the errorPacket rule when a filter throws.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using Syslog.Listener;
using Xunit;

namespace Syslog.Tests
{
	/// <summary>A listener filter that fails on every packet, for the error packet rule.</summary>
	public class FailingListenerFilter : ISyslogListenerFilter
	{
		public void Init(ListenerFilterEvent filterEvent, string config)
		{
			// The handler throws on every packet, so every packet fails the filter under whichever
			// errorPacket rule is configured.
			filterEvent.Filtering += delegate(object sender, ReceivedEventArgs e) { throw new FormatException("bad packet"); };
		}
		public string Name { get { return "failing"; } }
		public void Dispose() { }
	}

	public class ListenerControllerTests
	{
		public static string ListenerConfig(int port, string rule = "Drop", string filters = "")
		{
			return "<syslogConfig><settings><defaultEncoding name=\"utf-8\" /><errorPacket rule=\"" + rule + "\" /></settings>"
				+ "<listener><modules><assembly id=\"udp\" type=\"Syslog.Listener.UDPListener\" name=\"mlog_listen\"><allow address=\"127.0.0.1\" port=\"" + port + "\" /></assembly></modules>"
				+ "<filters>" + filters + "</filters></listener></syslogConfig>";
		}

		[Fact]
		public void GetPacketWaitsUpToItsTimeoutThenReturnsTheNextReceivedPacket()
		{
			int port = Server.FreePort();
			Server.InDomain(Server.Config(ListenerConfig(port)), GetPacketInDomain, port);
		}

		static void GetPacketInDomain()
		{
			int port = Server.Arg<int>(0);
			using(ListenerController controller = new ListenerController()) {
				Stopwatch watch = Stopwatch.StartNew();
				// No packet has arrived, so GetPacket waits out its 700 ms and returns null. The
				// lower bound of 600 proves that it waited.
				Assert.Null(controller.GetPacket(700));
				Assert.InRange(watch.ElapsedMilliseconds, 600, 5000);
				Assert.Null(controller.GetPacket(TimeSpan.Zero));

				// An empty datagram leaves the socket listening.
				Server.Send(port, new byte[0]);
				Server.Send(port, "<14>first");
				Server.Send(port, "<14>second");
				// The empty datagram is not returned: the packets come back as "<14>first" and
				// then "<14>second", in the order they were sent.
				Assert.Equal("<14>first", controller.GetPacket(5000).GetPacketString());
				Assert.Equal("<14>second", controller.GetPacket(5000).GetPacketString());
			}
		}

		[Fact]
		public void PauseStopsReceivingAndContinueReceivesAgain()
		{
			int port = Server.FreePort();
			Server.InDomain(Server.Config(ListenerConfig(port)), PauseInDomain, port);
		}

		static void PauseInDomain()
		{
			int port = Server.Arg<int>(0);
			using(ListenerController controller = new ListenerController()) {
				controller.Pause();
				Server.Send(port, "<14>while paused");
				Assert.Null(controller.GetPacket(700));
				controller.Continue();
				Server.Send(port, "<14>after continue");
				// Only the packet sent after Continue comes back, so the packet sent while paused
				// was never queued.
				Assert.Equal("<14>after continue", controller.GetPacket(5000).GetPacketString());
			}
		}

		[Fact]
		public void AnEndpointThatCannotOpenFailsTheStartAndClosesTheEndpointsOpenedBeforeIt()
		{
			int port = Server.FreePort(), takenPort = Server.FreePort();
			string second = "<allow address=\"127.0.0.1\" port=\"" + takenPort + "\" /></assembly>";
			// Holding takenPort with an exclusive bind makes the second allow entry fail to open.
			using(Server.Take(takenPort))
				Server.InDomain(Server.Config(ListenerConfig(port).Replace("</assembly>", second)), FailedStartInDomain, port);
		}

		static void FailedStartInDomain()
		{
			Assert.ThrowsAny<SocketException>(() => new ListenerController());
			// This bind succeeds only if the failed start closed the first port; Close then
			// releases the port again.
			Server.Take(Server.Arg<int>(0)).Close();
		}

		[Theory]
		[InlineData("Ignore", true)]
		[InlineData("Drop", false)]
		public void APacketOnWhichAFilterFailsIsQueuedOnlyUnderIgnore(string rule, bool queued)
		{
			int port = Server.FreePort();
			string filter = "<assembly id=\"failing\" type=\"Syslog.Tests.FailingListenerFilter\" name=\"mlog.Tests\" />";
			Server.InDomain(Server.Config(ListenerConfig(port, rule, filter)), ErrorRuleInDomain, port, queued);
		}

		static void ErrorRuleInDomain()
		{
			using(ListenerController controller = new ListenerController()) {
				Server.Send(Server.Arg<int>(0), "<14>failing");
				// Under Ignore the test waits up to 5 s for the packet; under Drop it spends only
				// 1 s showing that nothing arrives.
				SyslogPacket packet = controller.GetPacket(Server.Arg<bool>(1) ? 5000 : 1000);
				Assert.Equal(Server.Arg<bool>(1), packet != null);
			}
		}
	}
}
