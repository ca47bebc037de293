/*
 * Holds the routing handlers that filters subscribe and runs them as a chain for one plugin at a
 * time, reducing their answers to a single message or null.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Syslog.Config;

namespace Syslog.Relay {
	public class RelayFilterEvent
	{
		private RoutingEventHandler _routingEvent;
		public event RoutingEventHandler Routing
		{
			// Synchronized accessors lock this instance, so concurrent subscriptions cannot lose a
			// handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this._routingEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this._routingEvent -= value; }
		}

		public RelayFilterEvent()
		{

		}

		/// <summary>
		/// Handlers run in subscription order, with e.Plugin as sender and the same e each time.
		/// Each filter therefore sees the original message, not an earlier filter's return. The
		/// first null stops the chain and is returned; otherwise the last handler's result is. With
		/// no handlers, the result is null.
		/// </summary>
		internal protected SyslogInfo OnRouting(object sender, RoutingEventArgs e)
		{
			if (this._routingEvent != null){
				SyslogInfo ret = e.Syslog;

				Delegate[] invokes = _routingEvent.GetInvocationList();
				foreach( Delegate del in invokes ) {
					ret = (SyslogInfo)del.DynamicInvoke(e.Plugin, e);
					if (ret == null){
						//
						// 後続のMessageフィルタで、該当のメッセージを何もしない
						//
						Trace.Indent();
						// del.Target is cast to the filter interface, so every handler must be an
						// instance method of a filter.
						Trace.WriteLine(string.Format("Syslog Message Filtered of Routing Filter on {0}, {1}",
							((ISyslogRelayFilter)del.Target).Name,
							DateTime.Now.ToString("s")),
							"Syslog.Relay.RelayController");
						Trace.Unindent();

						break;
					}
				}

				return ret;
			}
			else
				return null;
		}
	}
}
