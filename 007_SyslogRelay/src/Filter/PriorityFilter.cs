/*
 * Decides, for each relay plugin, whether a syslog message passes, using rules read from a
 * configuration string. Init parses the rules into PriorityList and then subscribes
 * FilterEvent_Routing to the shared routing event. The handler walks the rules in order and
 * returns the message on the first rule that applies to the plugin and matches. If no rule
 * matches, it traces the drop and returns null.
 */
using System.Diagnostics;
using System.Collections;
using System.Collections.Specialized;

using Syslog.Config.SectionHandler;

namespace Syslog.Relay.Filter {
	public class PriorityFilter : ISyslogRelayFilter {
		private const string ConfigTarget = "target";
		private const string ConfigFacility = "facility";
		private const string ConfigSeverity = "severity";

		// ハッシュの値としては、リストの形式で、
		// ConfigTarget, ConfigFacility, ConfigSeverity が格納されている
		// Severity, Facility は値がなかった場合、格納されない

		private ArrayList PriorityList = new ArrayList();

		public PriorityFilter() {}

		/// <summary>
		/// Called by the controller with the shared event: loads the rules, then adds this filter's
		/// handler to that event.
		/// </summary>
		public void Init(RelayFilterEvent FilterEvent, string config)
		{
			this.LoadPrioritySetting(config);
			FilterEvent.Routing += new RoutingEventHandler(this.FilterEvent_Routing);
		}

		// Name Interface for ISyslogRelayFilter
		public string Name
		{
			// フィルタ自体の名称
			get {return "Priority Relay Filter";}
		}

		public void Dispose(){}

		/// <summary>
		/// Returns e.Syslog to let the message go on to e.PluginID's plugin, or null to drop it for
		/// that plugin. An empty rule list drops everything, and so does a rule whose target
		/// matches but which has neither facility nor severity, because it falls through every
		/// branch.
		/// </summary>
		private SyslogInfo FilterEvent_Routing(object sender, RoutingEventArgs e)
		{
			int facility = e.Syslog.Message.Facility;
			int severity = e.Syslog.Message.Severity;
			foreach(IDictionary hash in this.PriorityList) {
				string hashTarget = (string)hash[ConfigTarget];
				// A rule without a target applies to every plugin; a rule with a target is skipped
				// for all other plugins.
				if (hashTarget != null && hashTarget != e.PluginID) {
					//
					//	ターゲットが指定されている場合、プラグインのIDと一致しなければ、何もしない
					//
				}
				else if (hash[ConfigFacility] != null && hash[ConfigSeverity] != null) {
					//
					//	ファシリティ と Severity フィルタリング
					//
					Facility Facility = (Facility)hash[ConfigFacility];
					Severity Severity = (Severity)hash[ConfigSeverity];

					// Severity passes at or below the configured number: with a configured value
					// of 3, a message of severity 2 or 3 passes and one of 5 does not.
					if (facility == (int)Facility && severity <= (int)Severity)
						return e.Syslog;
				}
				else if (hash[ConfigFacility] != null) {
					//
					//	ファシリティ フィルタリング
					//
					Facility Facility = (Facility)hash[ConfigFacility];

					if (facility == (int)Facility)
						return e.Syslog;
				}
				else if (hash[ConfigSeverity] != null) {
					//
					//	Severity フィルタリング
					//
					Severity Severity = (Severity)hash[ConfigSeverity];

					if (severity <= (int)Severity)
						return e.Syslog;
				}
			}

			// Reached only when no rule matched. Info level logs the facility and severity names,
			// and Verbose also logs the full message.
			if (PriorityTracingSwitch.TraceInfo) {
				Trace.Indent();
					Trace.WriteLine(string.Format("[{0}], [{1}]: Message Filtered on PriorityFilter.",
						Priority.ToString((Facility)facility),
						Priority.ToString((Severity)severity)),
						"Syslog.Relay.PriorityFilter");

				if (PriorityTracingSwitch.TraceVerbose) {
					Trace.Indent();
						Trace.WriteLine(e.Syslog.Message.ToString(), "Syslog.Relay.PriorityFilter");
					Trace.Unindent();
				}

				Trace.Unindent();
			}

			return null;	// すべてのPriorityフィルタに合致しなかった場合
		}

		// 設定内容のロード
		// 設定が存在しない場合は、何もしない。
		private void LoadPrioritySetting(string setting)
		{
			// Each parsed section is a Hashtable keyed by the target, facility and severity
			// attribute names; facility and severity strings are turned into enums here, once per
			// rule.
			ArrayList settingList =
				(ArrayList)CustomValueListSectionHandler.Parse(setting);

			foreach(Hashtable section in settingList) {
				// 各定義ごと
				string	id, strFacility, strSeverity;
				id = (string)section[ConfigTarget];
				strFacility = (string)section[ConfigFacility];
				strSeverity = (string)section[ConfigSeverity];
				// The target is always stored, even as null, while facility and severity are
				// stored only when given, so the handler's null checks tell which kind of rule
				// this is.
				ListDictionary hash = new ListDictionary();

				// ターゲットないDだけは、存在しない場合もあるので
				// Nullは、格納する
					hash.Add(ConfigTarget, id);

				// ファシリティの格納
				if (strFacility != null) {
					Facility Facility = Priority.ParseFacility(strFacility);
					hash.Add(ConfigFacility, Facility);
				}

				// Severityの格納
				if (strSeverity != null) {
					Severity Severity = Priority.ParseSeverity(strSeverity);
					hash.Add(ConfigSeverity, Severity);
				}

				this.PriorityList.Add(hash);
			}
			return;
		}

		// トレーススイッチ
		private static TraceSwitch PriorityTracingSwitch =
			new TraceSwitch("PriorityFilterTraceSwitch",
							"Priority Filter でフィルタリングされたパケットの除法をトレース出力するかを決定します");
	}
}
