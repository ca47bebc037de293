/*
 * Chains the filters as one multicast delegate and runs them one at a time in subscription order.
 * Each filter gets the packet the previous one returned, and the chain stops at the first null.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Syslog.Listener {
	public delegate SyslogPacket ListenerFilterEventHandler(object sender, ReceivedEventArgs e);

	/// <summary>
	/// 受信したパケットをリスナ フィルタに順に通します。フィルタは変更したパケットを返すか、
	/// null を返してパケットを破棄します。
	/// </summary>
	public class ListenerFilterEvent
	{
		private ListenerFilterEventHandler _filteringEvent;
		public event ListenerFilterEventHandler Filtering
		{
			// Synchronized locks the instance, so filters that attach from different threads do
			// not lose each other's handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this._filteringEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this._filteringEvent -= value; }
		}

		public ListenerFilterEvent()
		{
		}

		internal protected SyslogPacket OnFiltering(object sender, ReceivedEventArgs e)
		{
			// フィルタがなければ受信したパケットをそのまま返す
			if (this._filteringEvent == null)
				return e.Packet;

			foreach( ListenerFilterEventHandler del in _filteringEvent.GetInvocationList() ) {
				// 後続のフィルタには前のフィルタが返したパケットを渡す
				e.Packet = del(sender, e);
				if (e.Packet == null){
					// del.Target is cast to ISyslogListenerFilter, so every handler must be an
					// instance method of a filter.
					Trace.WriteLine(string.Format("Syslog Packet Filtered of Listener Filter on {0}, {1}",
						((ISyslogListenerFilter)del.Target).Name,
						DateTime.Now.ToString("s")),
						"Syslog.Listener.ListenerController");
					break;
				}
			}
			return e.Packet;
		}
	}
}
