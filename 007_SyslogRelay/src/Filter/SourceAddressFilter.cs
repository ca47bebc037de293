/*
 * Passes a message only when its sender's endpoint appears in a list parsed from the configuration
 * string; otherwise it traces the drop and returns null. Init parses the list and subscribes the
 * handler to the shared routing event.
 */
using System.Net;
using System.Diagnostics;
using System.Collections;

using Syslog.Config.SectionHandler;

namespace Syslog.Relay.Filter {
	public class SourceAddressFilter : ISyslogRelayFilter {
		private System.Collections.IList AddressList = null;

		public SourceAddressFilter() {}

		public void Init(RelayFilterEvent filterEvent, string config)
		{
			this.AddressList = (IList)IPAddressListSectionHandler.Parse(config);

			filterEvent.Routing += new RoutingEventHandler(FilterEvent_Routing);
		}

		// Name Interface for ISyslogRelayFilter
		public string Name
		{
			get {return "Source Address Routing Filter";}
		}

		public void Dispose(){}
		private SyslogInfo FilterEvent_Routing(object sender, RoutingEventArgs e)
		{
			// Endpoints are compared as text, so both address and port must equal a listed entry;
			// the first hit returns the message unchanged.
			foreach(IPEndPoint endpoint in this.AddressList)
				if (e.Syslog.RemoteEndPoint.ToString() == endpoint.ToString())
					return e.Syslog;

			if (SourceTracingSwitch.TraceInfo) {
				Trace.Indent();
					Trace.WriteLine(string.Format("{0}, Message Filtered on SourceAddressFilter.",
						e.Syslog.RemoteEndPoint.ToString()),
						"Syslog.Relay.SourceAddressFilter");

				if (SourceTracingSwitch.TraceVerbose) {
					Trace.Indent();
						Trace.WriteLine(e.Syslog.Message.ToString(), "Syslog.Relay.SourceAddressFilter");
					Trace.Unindent();
				}
				
				Trace.Unindent();
			}
			
			// null drops the message for the plugin currently being routed.
			return null;
		}

		// トレーススイッチ
		private static TraceSwitch SourceTracingSwitch =
			new TraceSwitch("SourceAddressFilterTraceSwitch",
							"SourceAddress Filter でフィルタリングされたパケットの除法をトレース出力するかを決定します");
	}
}
