/*
 * Builds the listener pipeline from configuration and hands received packets to a polling
 * consumer. The constructor loads the filters and attaches each one to a single shared
 * ListenerFilterEvent, then loads the modules, subscribes to their PacketReceived and starts them
 * with Continue. Each received packet runs through the filter chain on the listener's callback, is
 * queued under a lock, and then WaitSignal is set. GetPacket takes packets off the queue. Close
 * also disposes the filters and empties both tables.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using Syslog.Config;

namespace Syslog.Listener
{
	/// <summary>
	/// リスナ モジュールとリスナ フィルタを制御し、受信したパケットをキューに溜めるクラスです。
	/// </summary>
	public class ListenerController : IDisposable
	{
		#region constructor

		/// <summary>
		/// 構成ファイルのリスナ モジュールとフィルタを読み込み、受信を開始します。
		/// </summary>
		public ListenerController()
		{
			AssemblyEntryCollection filterEntries = (AssemblyEntryCollection)ConfigurationSettings.GetConfig(ConfigFilterSection);
			// A missing section gives an empty collection, so nothing is loaded and GetPacket can
			// only time out.
			if( filterEntries == null )
				filterEntries = new AssemblyEntryCollection(0);

			// リスナ フィルタの読み込み
			foreach (AssemblyEntry entry in filterEntries) {
				try{
					ISyslogListenerFilter filter = (ISyslogListenerFilter)entry.CreateInstance();
					if(filter == null)
						throw new ModuleLoadingException( string.Format("[{0}] リスナ フィルタのロードに失敗しました", entry.ID) );
					filter.Init(this.FilterEvent, entry.Config);
					FilterList[entry.ID] = filter;
				}
				catch(Exception ex){
					Trace.WriteLine("リスナ フィルタの読み込みに失敗しました!", "Syslog.Listener.ListenerController");
					Trace.Indent();
						Trace.WriteLine(ex, "Syslog.Listener.ListenerController");
					Trace.Unindent();
					throw ex;
				}
			}

			AssemblyEntryCollection entries = (AssemblyEntryCollection)ConfigurationSettings.GetConfig(ConfigModuleSection);
			if( entries == null )
				entries = new AssemblyEntryCollection(0);

			// リスナ モジュールの読み込み
			foreach (AssemblyEntry entry in entries) {
				try{
					ISyslogListener listener = (ISyslogListener)entry.CreateInstance(entry.Config);
					if(listener == null)
						throw new ModuleLoadingException( string.Format("[{0}] リスナ モジュールのロードに失敗しました", entry.ID) );
					listener.PacketReceived += new ReceivedEventHandler(this.Listener_PacketReceived);
					ListenerList[entry.ID] = listener;
				}
				catch(Exception ex){
					Trace.WriteLine("リスナ モジュールの読み込みに失敗しました!", "Syslog.Listener.ListenerController");
					Trace.Indent();
						Trace.WriteLine(ex, "Syslog.Listener.ListenerController");
					Trace.Unindent();
					// Close releases the listeners and filters that were already loaded before the
					// error is passed on.
					Close();
					throw ex;
				}
			}

			try{
				Continue();
			}
			catch(Exception){
				// 開いたリスナを閉じてから伝える
				Close();
				throw;
			}
		}

		#endregion

		#region Funciton

		/// <summary>
		/// 受信キューからパケットを取り出します。キューが空ならば指定した時間まで待ちます。
		/// </summary>
		/// <param name="milliseconds">待ち時間(ミリ秒)</param>
		/// <returns>受信したパケット、なければ null</returns>
		public SyslogPacket GetPacket(int milliseconds)
		{
			return GetPacket(TimeSpan.FromMilliseconds(milliseconds));
		}

		/// <summary>
		/// 受信キューからパケットを取り出します。キューが空ならば指定した時間まで待ちます。
		/// </summary>
		/// <param name="timeout">待ち時間</param>
		/// <returns>受信したパケット、なければ null</returns>
		public SyslogPacket GetPacket(TimeSpan timeout)
		{
			// WaitSignal is an AutoResetEvent, so several Set calls leave only one signal.
			// Example: three packets arrive while nobody waits. The next three calls dequeue at
			// once, and the fourth wakes on the leftover signal, finds the queue empty and returns
			// null before the timeout.
			SyslogPacket packet = Dequeue();
			// WaitSignal は受信のほか Pause, Continue, Stop でもセットされるので、起きても空のことがある
			if(packet == null && WaitSignal.WaitOne(timeout, false))
				packet = Dequeue();
			return packet;
		}

		/// <summary>
		/// 受信を止めます。
		/// </summary>
		public void Pause()
		{
			// The listeners stay in ListenerList, so Continue can reopen the same objects; packets
			// already queued stay in the queue.
			foreach(ISyslogListener listener in ListenerList.Values)
				if(listener.IsListening)
					listener.Close();
		}

		/// <summary>
		/// 受信を始めます。
		/// </summary>
		public void Continue()
		{
			foreach(ISyslogListener listener in ListenerList.Values)
				if(!listener.IsListening)
					listener.Listen();
		}

		/// <summary>
		/// リスナを閉じます。受信キューに残ったパケットは GetPacket で取り出せます。
		/// </summary>
		public void Close()
		{
			// Each close and each dispose runs in its own try, so one module that fails does not
			// keep the rest open.
			foreach(ISyslogListener listener in ListenerList.Values){
				try{
					listener.Close();
				}
				catch(Exception ex){
					Debug.Assert(false, "リスナのリソース解放中にエラーが発生しました", ex.ToString());
				}
			}
			foreach(ISyslogListenerFilter filter in FilterList.Values){
				try{
					filter.Dispose();
				}
				catch(Exception ex){
					Debug.Assert(false, "リスナ フィルタのリソース解放中にエラーが発生しました", ex.ToString());
				}
			}
			// After the clear, Continue has nothing to start and a second Close does nothing.
			ListenerList.Clear();
			FilterList.Clear();
		}

		/// <summary>
		/// リソースを解放します。
		/// </summary>
		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// 受信したパケットをフィルタに通してキューに入れます。
		/// </summary>
		private bool Listener_PacketReceived(object sender, ReceivedEventArgs e)
		{
			// If filtering throws, packet still holds the unfiltered packet, so under the Ignore
			// rule the original packet is queued.
			SyslogPacket packet = e.Packet;
			try{
				packet = FilterEvent.OnFiltering(sender, e);
			}
			catch(Exception ex){
				// UDP の Syslog には返信がないので Reject も Drop と同じく破棄する
				ErrorPacketRuleType rule = ErrorPacketRule.GetErrorPacketRule();
				Trace.WriteLine(string.Format("リスナ フィルタでエラーが発生しました ({0})", rule), "Syslog.Listener.ListenerController");
				Trace.Indent();
					Trace.WriteLine(ex, "Syslog.Listener.ListenerController");
				Trace.Unindent();
				if(rule != ErrorPacketRuleType.Ignore)
					return false;
			}
			// A filter returned null, so the packet is dropped and false reports that nothing was
			// queued.
			if(packet == null)
				return false;

			// Listener callbacks and GetPacket's caller can run on different threads, so both lock
			// SyncRoot.
			lock(ReceiveQueue.SyncRoot){
				ReceiveQueue.Enqueue(packet);
			}
			// Set comes after the enqueue so that a waiter woken by it finds the packet.
			WaitSignal.Set();
			return true;
		}

		private SyslogPacket Dequeue()
		{
			lock(ReceiveQueue.SyncRoot){
				if(ReceiveQueue.Count > 0)
					return (SyslogPacket)ReceiveQueue.Dequeue();
			}
			return null;
		}

		#endregion

		#region Field

		/// <summary>
		/// パケットの受信を知らせるイベントです。
		/// </summary>
		public readonly AutoResetEvent WaitSignal = new AutoResetEvent(false);

		private Queue ReceiveQueue = new Queue();
		/// <summary>
		/// Both tables are keyed by the entry's ID; a repeated ID overwrites the earlier value.
		/// </summary>
		private Hashtable ListenerList = new Hashtable();
		private Hashtable FilterList = new Hashtable();
		private ListenerFilterEvent FilterEvent = new ListenerFilterEvent();

		private const string ConfigModuleSection = "syslogConfig/listener/modules";
		private const string ConfigFilterSection = "syslogConfig/listener/filters";

		#endregion
	}
}
