/*
 * Defines the routing handler signature, whose null return drops a message for one plugin, and the
 * arguments that name the plugin and the message being routed.
 */
using System;

namespace Syslog.Relay {
	public delegate SyslogInfo RoutingEventHandler(object sender, RoutingEventArgs e);
	public class RoutingEventArgs : EventArgs
	{
		private string relayPluginId = string.Empty;
		private ISyslogRelayPlugin relayPlugin = null;
		private SyslogInfo syslogInfo = null;

		public RoutingEventArgs()
		{}

		/// <summary>
		/// All three arguments are required here. The parameterless constructor and the setters
		/// accept anything, leaving an empty ID and a null plugin and message until they are set.
		/// </summary>
		public RoutingEventArgs(string id, ISyslogRelayPlugin plugin, SyslogInfo syslog)
		{
			if (id != null)
				relayPluginId = id;
			else
				throw new ArgumentNullException("id");

			if (plugin != null)
				relayPlugin = plugin;
			else
				throw new ArgumentNullException("plugin");

			if (syslog != null)
				syslogInfo = syslog;
			else
				throw new ArgumentNullException("syslog");
		}

		public string PluginID {
			get { return relayPluginId; }
			set { relayPluginId = value; }
		}

		public ISyslogRelayPlugin Plugin {
			get { return relayPlugin; }
			set { relayPlugin = value; }
		}

		public SyslogInfo Syslog {
			get { return syslogInfo; }
			set { syslogInfo = value; }
		}
	}
}
