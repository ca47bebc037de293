/*
 * Loads the writer modules listed in the syslogConfig/collector/modules configuration section,
 * opens each one, and then passes every received message to all of them. The constructor builds a
 * Hashtable of open writers keyed by entry ID. Collect walks that table for each message, and
 * Close or Dispose closes and empties it. If any writer fails to load, the writers already opened
 * are closed and the exception is rethrown, so no half-built controller is returned.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Configuration;
using Syslog.Config;
using Syslog.Collector.Writer;

namespace Syslog.Collector
{
	/// <summary>
	/// コレクタモジュールを制御するクラスです。
	/// </summary>
	public class CollectorController : IDisposable
	{
		#region constructor

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		public CollectorController()
		{
			// A missing section yields null. It is replaced by an empty collection, so the loop
			// below loads no writers.
			AssemblyEntryCollection entries = (AssemblyEntryCollection)ConfigurationSettings.GetConfig(ConfigSection);
			if( entries == null ){
				entries = new AssemblyEntryCollection(0);
			}

			// コレクタ モジュールの読み込み
			foreach (AssemblyEntry entry in entries) {
				try{
					ISyslogWriter writer = (ISyslogWriter)entry.CreateInstance(entry.Config);
					Debug.Assert(! (writer == null), "Syslogライタのロードに失敗しました");
					if(writer != null){
						writer.Open();
							// Entries are keyed by entry ID, so a duplicate ID replaces the
							// earlier writer, which is closed first.
							if( WriterList.Contains(entry.ID) )
								((ISyslogWriter)WriterList[entry.ID]).Close();
							WriterList[entry.ID] = writer;
					}
					else{
						throw new ModuleLoadingException( string.Format("[{0}] リスナ モジュールのロードに失敗しました", entry.ID) );
					}
				}
				catch(Exception ex){
					Debug.Assert(false, "Syslogライタの読み込みに失敗しました", ex.ToString());
					Trace.WriteLine("Syslogライタの読み込みに失敗しました!", "Syslog.Collector.CollectorController");
					Trace.Indent();
						Trace.WriteLine(ex, "Syslog.Collector.CollectorController");
					Trace.Unindent();
					// 開いたライタを閉じてから投げ直す
					Dispose();
					throw ex;
				}
			}

		}

		#endregion

		#region Funciton

		/// <summary>
		/// メッセージを記録します
		/// </summary>
		/// <param name="syslog"></param>
		public void Collect(SyslogInfo syslog)
		{
			// Each writer's exception is only traced, so one failing writer does not stop the
			// others from getting the message. Hashtable enumeration gives no fixed order among
			// writers.
			foreach(ISyslogWriter writer in WriterList.Values){
				try{
					writer.WriteSyslog(syslog);
				}
				catch(Exception ex){
					Debug.Assert(false, "メッセージのコレクト処理中にエラーが発生しました", ex.ToString());
					Trace.WriteLine("メッセージのコレクト処理中にエラーが発生しました!", "Syslog.Collector.CollectorController");
					Trace.Indent();
						Trace.WriteLine(ex, "Syslog.Collector.CollectorController");
					Trace.Unindent();
				}
			}
		}

		/// <summary>
		/// リソースを解放します。
		/// </summary>
		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// リソースを解放します。
		/// </summary>
		public void Dispose()
		{
			if( WriterList != null ){
				foreach(ISyslogWriter writer in WriterList.Values){
					try{
						writer.Close();
					}
					catch(Exception ex){
						Debug.Assert(false, "Syslogライタのリソース解放中にエラーが発生しました", ex.ToString());
					}
				}
				// Clearing after closing makes a second Close or Dispose do nothing. A writer
				// whose Close throws is still removed.
				WriterList.Clear();
			}
		}

		#endregion

		#region Field

		/// <summary>
		/// ライタのリストを示すDictionaryオブジェクトを示します。
		/// </summary>
		private Hashtable WriterList = new Hashtable();

		/// <summary>
		/// 構成ファイルのモジュールコレクションセクション名を示します。
		/// </summary>
		private const string ConfigSection = "syslogConfig/collector/modules";

		#endregion
	}
}
