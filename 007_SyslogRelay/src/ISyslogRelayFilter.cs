/*
 * Contract for relay filters: Init receives the shared routing event and configuration.
 */
using System;

namespace Syslog.Relay {
	public interface ISyslogRelayFilter : IDisposable {
		void Init(RelayFilterEvent FilterEvent, string config);
		string Name { get; }
	}
}
