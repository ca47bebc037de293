/*
 * Carries one received packet, and the listener that got it, to PacketReceived handlers and
 * through the filter chain.
 */
using System;

namespace Syslog.Listener
{
	/// <summary>
	/// 受信したパケットを受信イベントのハンドラへ渡します。
	/// </summary>
	public class ReceivedEventArgs : EventArgs
	{
		private ISyslogListener listener = null;
		private SyslogPacket packet = null;

		public ReceivedEventArgs(ISyslogListener listener, SyslogPacket packet)
		{
			this.listener = listener;
			this.packet = packet;
		}

		/// <summary>
		/// パケットを受信したリスナ
		/// </summary>
		public ISyslogListener Listener {
			get { return listener; }
		}

		/// <summary>
		/// 受信したパケット
		/// </summary>
		public SyslogPacket Packet {
			get { return packet; }
			// The setter lets ListenerFilterEvent.OnFiltering put each filter's result back into
			// the same args.
			set { packet = value; }
		}
	}
}
