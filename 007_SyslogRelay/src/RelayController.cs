/*
 * Loads relay plugins and filters from the application configuration and routes each received
 * packet to every plugin that the filters let through. The constructor builds PluginList, starting
 * with a built-in collector plugin, and then FilterList. Each filter subscribes itself to the one
 * shared FilterEvent, so every filter is asked about every plugin. Relay wraps a packet once and,
 * for each plugin, asks FilterEvent.OnRouting for the message to process. Dispose releases both
 * lists and is also the cleanup path when loading fails.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;

using Syslog.Collector;
using Syslog.Config;

namespace Syslog.Relay {
	/// <summary>
	/// Built-in plugin that hands each routed message to a CollectorController it owns and
	/// disposes.
	/// </summary>
	public class CollectorRoutingPlugin : ISyslogRelayPlugin
	{
		private CollectorController collector = new CollectorController();

		public CollectorRoutingPlugin(string config)
		{}

		public void Process(SyslogInfo syslog)
		{
			this.collector.Collect(syslog);
		}

		public string Name {
			get { return "Collector Routing Internal Plugin"; }
		}

		public void Dispose()
		{
			this.collector.Dispose();
		}
	}

	/// <summary>
	/// Plugin that only writes one trace line per processed message; the message itself is not
	/// read.
	/// </summary>
	public class RelayTracer : ISyslogRelayPlugin
	{
		public RelayTracer(string config)
		{ }

		public void Process(SyslogInfo syslog)
		{
			Trace.Indent();
				Trace.WriteLine("Relay Plugin Process Event.", "Syslog.Relay.RelayTracer");
			Trace.Unindent();
		}

		public string Name {
			get { return "Syslog Relay Tracer"; }
		}

		public void Dispose()
		{}
	}

	public class RelayController : IDisposable
	{
		// Configuration conatants
		private const string ConfigModuleSection = "syslogConfig/relay/plugin";
		private const string ConfigFilterSection = "syslogConfig/relay/filters";

		// Plugin IDs
		private const string CollectorPluginID = "##collector";

		// Module holder
		private IDictionary PluginList = new Hashtable();
		private IDictionary FilterList = new Hashtable();
		// RelayFilterEvent object
		private RelayFilterEvent FilterEvent = new RelayFilterEvent();

		/// <summary>
		/// Plugins are keyed by ID in a Hashtable, so a configured entry reusing an earlier ID
		/// replaces it. Hashtable enumeration does not follow insertion order, so adding the
		/// collector first does not make it run first.
		/// </summary>
		public RelayController()
		{
			// 必ず、最初に加えるプラグイン
			this.PluginList[CollectorPluginID] = new CollectorRoutingPlugin(string.Empty);

			AssemblyEntryCollection pluginEntries =
				(AssemblyEntryCollection)ConfigurationSettings.GetConfig(ConfigModuleSection);

			// A missing plugin section counts as empty, which leaves only the collector.
			if (pluginEntries == null)
				pluginEntries = new AssemblyEntryCollection(0);

			foreach(AssemblyEntry entryItem in pluginEntries) {
				try {
					// Plugins get their configuration text as the sole constructor argument.
					ISyslogRelayPlugin plugin = (ISyslogRelayPlugin)entryItem.CreateInstance(new object[] { entryItem.Config });
					Debug.Assert(plugin != null, "プラグインのロードに失敗しました");

					if (plugin != null)
						this.PluginList[entryItem.ID] = plugin;
					else
						throw new ModuleLoadingException(
							string.Format("[{0}] リスナ モジュールのロードに失敗しました",
							entryItem.ID));
				}
				catch(Exception fe ) {
					Debug.Assert(false,
						"リレープラグインモジュールの読み込みに失敗しました",
						fe.ToString());
					Trace.WriteLine("リレープラグインモジュールの読み込みに失敗しました!",
						"Syslog.Relay.RelayController");
					// 読み込み済みのプラグインを解放してから投げ直す
					this.Dispose();
					throw fe;
				}
			}

			AssemblyEntryCollection filterEntries =
				(AssemblyEntryCollection)ConfigurationSettings.GetConfig(ConfigFilterSection);

			if (filterEntries == null)
				filterEntries = new AssemblyEntryCollection(0);

			foreach(AssemblyEntry filterItem in filterEntries) {
				try {
					// Filters are built without arguments and receive their configuration through
					// Init, which hooks them onto the shared FilterEvent.
					ISyslogRelayFilter filter = (ISyslogRelayFilter)filterItem.CreateInstance();
					Debug.Assert(filter != null, "フィルタのロードに失敗しました");

					if (filter != null) {
						filter.Init(this.FilterEvent, filterItem.Config);
						this.FilterList[filterItem.ID] = filter;
					}
					else
						throw new ModuleLoadingException(
							string.Format("[{0}] リスナ モジュールのロードに失敗しました",
							filterItem.ID));
				}
				catch(Exception fe ) {
					Debug.Assert(false,
						"リレーフィルタ読み込みに失敗しました",
						fe.ToString());
					Trace.WriteLine("リレーフィルタの読み込みに失敗しました!",
						"Syslog.Relay.RelayController");
					// 読み込み済みのプラグインとフィルタを解放してから投げ直す
					this.Dispose();
					throw fe;
				}
			}
		}

		// プラグインを呼び出す
		public void Relay(SyslogPacket packet)
		{
			// One SyslogInfo is shared by every plugin for this packet. If no filter is
			// registered, OnRouting returns null, and no plugin receives the message, not even the
			// collector.
			SyslogInfo pktInfo = new SyslogInfo(packet);

			foreach(string id in this.PluginList.Keys) {
				SyslogInfo info;
				ISyslogRelayPlugin plugin = (ISyslogRelayPlugin)this.PluginList[id];
				try {
					// The filters' verdict is per plugin: a null result skips only this plugin.
					info = this.FilterEvent.OnRouting(
						plugin,
						new RoutingEventArgs(id, plugin, pktInfo));
					if (info != null)
						plugin.Process(info);
					else
						continue;
				}
				catch(Exception fe) {
					// An exception from one plugin or its filters is logged, and the loop moves on
					// to the next plugin.
					Debug.Assert(false,
						"メッセージのリレー処理中にエラーが発生しました",
						fe.ToString());
					Trace.WriteLine("メッセージのリレー処理中にエラーが発生しました!.",
						"Syslog.Relay.RelayController");
					Trace.Indent();
						Trace.WriteLine(fe.ToString(),
							"Syslog.Relay.RelayController");
					Trace.Unindent();
				}
			}
		}

		public void Close()
		{ Dispose(); }

		/// <summary>
		/// Each Dispose is guarded so that one failing plugin or filter does not stop the rest.
		/// Clearing the lists afterwards makes a repeated call do nothing.
		/// </summary>
		public void Dispose()
		{
			foreach(ISyslogRelayPlugin plugins in this.PluginList.Values) {
				try {
					plugins.Dispose();
				}
				catch(Exception fe) {
					Debug.Assert(false,
						"リレー プラグインのリソース解放中にエラーが発生しました",
						fe.ToString());
				}
			}
			foreach(ISyslogRelayFilter filter in this.FilterList.Values) {
				try {
					filter.Dispose();
				}
				catch(Exception fe) {
					Debug.Assert(false,
						"リレー フィルタのリソース解放中にエラーが発生しました",
						fe.ToString());
				}
			}
			this.PluginList.Clear();
			this.FilterList.Clear();
		}
	}
}
