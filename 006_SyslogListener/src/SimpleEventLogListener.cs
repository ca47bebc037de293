/*
 * Turns new event log entries into syslog packets. Listen opens the log, records how many entries
 * it already holds and starts a timer. Each Poll then raises PacketReceived for every entry from
 * that count up to the current one and advances the count. Close disposes the timer and the log,
 * and IsListening is true only while a timer exists. All of this state is read and changed under
 * lock(this), so polls, Listen and Close do not overlap.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Xml;

using Syslog.Config.EventLog;
using Syslog.Config.EventLog.SectionHandler;

namespace Syslog.Listener
{
	/// <summary>
	/// イベントログを一定間隔で調べ、書き込まれたエントリを Syslog として受信するクラス。
	/// </summary>
	public class SimpleEventLogListener : ISyslogListener
	{
		private const string ConfigEventLogKey = "eventlog";
		private const string ConfigTargetKey = "target";
		private const string ConfigIntervalKey = "interval";

		private ReceivedEventHandler f = null;
		/// <summary>
		/// 監視するイベントログ名
		/// </summary>
		private string target = "Application";
		/// <summary>
		/// 監視間隔(ミリ秒)
		/// </summary>
		private int interval = 30000;
		/// <summary>
		/// EventLogPriorityEntry のリスト。最初にマッチしたものを使う
		/// </summary>
		private ArrayList priorityList = new ArrayList();
		private EventLog eventLog = null;
		private Timer pollingTimer = null;
		/// <summary>
		/// 既に受信したエントリの数
		/// </summary>
		private int receivedCount = 0;

		/// <summary>
		/// 設定XMLを指定して構築します。
		/// </summary>
		public SimpleEventLogListener(string setting)
		{
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(setting);
			XmlElement config = xml.DocumentElement;
			// Only an eventlog root element is accepted; the same element is handed to
			// EventLogPriorityListSectionHandler for its priority rules.
			if(config.LocalName != ConfigEventLogKey)
				throw new ArgumentException("eventlog 要素がありません", "setting");

			if(config.HasAttribute(ConfigTargetKey))
				target = config.GetAttribute(ConfigTargetKey);
			if(config.HasAttribute(ConfigIntervalKey))
				interval = int.Parse(config.GetAttribute(ConfigIntervalKey));
			priorityList = (ArrayList)new EventLogPriorityListSectionHandler().Create(null, null, config);
		}

		/// <summary>
		/// ログ受信イベント
		/// </summary>
		public event ReceivedEventHandler PacketReceived
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { f += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { f -= value; }
		}

		/// <summary>
		/// 受け取り開始メソッド。これ以降に書き込まれたエントリを受信します。
		/// </summary>
		public void Listen()
		{
			Trace.WriteLine(string.Format("イベントログ {0} の監視を開始します", target), "Syslog.Listener.SimpleEventLogListener");
			lock(this){
				eventLog = new EventLog(target);
				receivedCount = eventLog.Entries.Count;
				// Due time and period are both interval, so with the default of 30000 the first
				// poll runs 30 s after Listen.
				pollingTimer = new Timer(new TimerCallback(Poll), null, interval, interval);
			}
		}

		/// <summary>
		/// 受け取り終了メソッド
		/// </summary>
		public void Close()
		{
			lock(this){
				if(pollingTimer != null){
					pollingTimer.Dispose();
					pollingTimer = null;
				}
				if(eventLog != null){
					eventLog.Dispose();
					eventLog = null;
				}
			}
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// リスナー名を返します。
		/// </summary>
		public string Name
		{
			get { return "Syslog Simple EventLog Listener, " + target; }
		}

		/// <summary>
		/// リスナーが待ち受け中かどうかを返します。
		/// </summary>
		public bool IsListening
		{
			get { lock(this){ return pollingTimer != null; } }
		}

		/// <summary>
		/// 前回から書き込まれたエントリを Syslog パケットにして通知します。
		/// </summary>
		private void Poll(object state)
		{
			lock(this){
				// A poll that was already waiting when Close ran finds eventLog null and returns.
				if(eventLog == null)
					return;
				EventLogEntryCollection entries = eventLog.Entries;
				// receivedCount moves one entry at a time, so each index is raised once. Example:
				// with a count of 10 at Listen and 13 at a poll, entries 10, 11 and 12 are raised
				// and the count is left at 13. If the log holds fewer entries than the count,
				// nothing is raised until it grows past it.
				for(; receivedCount < entries.Count; receivedCount++){
					SyslogPacket packet = ToPacket(entries[receivedCount]);
					// Handlers run inside the lock, on the timer's thread.
					if(f != null)
						f(this, new ReceivedEventArgs(this, packet));
				}
			}
		}

		/// <summary>
		/// エントリを、最初にマッチした優先度の Syslog メッセージにします。
		/// </summary>
		private SyslogPacket ToPacket(EventLogEntry entry)
		{
			// With no matching rule, the entry uses a default-constructed EventLogPriorityEntry.
			EventLogPriorityEntry priority = new EventLogPriorityEntry();
			foreach(EventLogPriorityEntry rule in priorityList){
				if(rule.IsMatch(entry)){
					priority = rule;
					break;
				}
			}

			SyslogMessage message = new SyslogMessage();
			message.Facility = (int)Priority.ParseFacility(priority.Facility);
			message.Severity = (int)Priority.ParseSeverity(priority.Severity);
			message.TimeStamp = entry.TimeGenerated;
			message.Hostname = entry.MachineName;
			message.SetMSG(entry.Source + ": " + entry.Message);

			SyslogPacket packet = new SyslogPacket();
			packet.PacketData = message.ToByteArray(packet.Encode);
			// There is no network peer, so both endpoints are loopback with port 0.
			packet.LocalEndPoint = new IPEndPoint(IPAddress.Loopback, 0);
			packet.RemoteEndPoint = new IPEndPoint(IPAddress.Loopback, 0);
			return packet;
		}
	}
}
