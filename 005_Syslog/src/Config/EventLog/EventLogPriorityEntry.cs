/*
 * Pairs a syslog facility and severity with a list of `EventLogRegexEntry` conditions. A Windows
 * event log entry belongs to this priority only when every condition in the list matches it, and
 * an empty list matches every entry.
 */
using System.Diagnostics;
using System.Collections;

namespace Syslog.Config.EventLog {
	/// <summary>
	/// Windowsイベントログを変換するためにプライオリティに該当するかを調べる時に使用する
	/// </summary>
	public class EventLogPriorityEntry {
		//================================================================
		// メンバ変数
		//----------------------------------------------------------------
		/// <summary>ファシリティ</summary>
		Facility	facility	= Syslog.Facility.User;
		/// <summary>セベリティ</summary>
		Severity	severity	= Syslog.Severity.Notice;
		/// <summary>EventLogRegexEntryがはいったArrayList</summary>
		ArrayList	RegexCollection	= new ArrayList();

		/// <summary>初期化を行う</summary>
		public EventLogPriorityEntry(){
		}

		/// <summary>プライオリティの文字列表現(ファシリティ)</summary>
		public string Facility{
			get{
				return facility.ToString();
			}set{
				// Parsing happens in the setter, so an unrecognised name is rejected when the
				// entry is configured rather than when it is matched.
				facility = Priority.ParseFacility(value);
			}
		}

		/// <summary>プライオリティの文字列表現(セベリティ)</summary>
		public string Severity{
			get{
				return severity.ToString();
			}set{
				severity = Priority.ParseSeverity(value);
			}
		}
		
		/// <summary>EventLogRegexEntryを含んだArrayList</summary>
		public ArrayList Regexes{
			get{
				return RegexCollection;
			}set{
				// Stores the given list itself rather than a copy, and `IsMatch` iterates it, so
				// the list must not be null and must hold only `EventLogRegexEntry` items or the
				// cast in the loop fails.
				RegexCollection = value;
			}
		}

		/// <summary>EventLogEntryとこのインスタンスがマッチするか調べる</summary>
		/// <param name="entry">EventLogEntry</param>
		/// <returns>マッチ</returns>
		public bool IsMatch( EventLogEntry entry ){
			// Logical AND over the conditions: the first non-matching condition returns false, and
			// with no conditions the loop is skipped and the result is true.
			foreach(EventLogRegexEntry m in Regexes)
				if(!m.IsMatch(entry))
					return false;

			return true;
		}
	}

}
