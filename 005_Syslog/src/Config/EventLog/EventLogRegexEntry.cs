/*
 * Tests one property of a Windows event log entry against a regular expression. `EventSource`
 * selects which property is turned into a string, and `RegexPattern` holds the compiled pattern.
 * `IsMatch` extracts the selected text and matches it, and it treats a missing pattern as matching
 * everything.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Syslog.Config.EventLog {
	/// <summary>
	/// Windowsイベントログを変換するためにRegexに該当するかを調べる時に使用する
	/// </summary>
	public class EventLogRegexEntry {
		/// <summary>
		/// Sortable pattern, year-month-day then "T" then hour:minute:second, so date patterns must
		/// be written against that layout.
		/// </summary>
		const string DateTimeFormat = "s";
		/// <summary>
		/// `IgnorePatternWhitespace` drops unescaped spaces in patterns, so a literal space must be
		/// written as `\s` or an escaped space; `Singleline` lets "." cross newlines in multi-line
		/// messages, and `ExplicitCapture` makes unnamed groups non-capturing.
		/// </summary>
		const RegexOptions	RegexOption			= RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture |
												  RegexOptions.Singleline	| RegexOptions.IgnorePatternWhitespace;
		//================================================================
		// メンバ変数
		//----------------------------------------------------------------
		/// <summary>イベントソースのタイプ</summary>
		EventLogEventSourceType	eventSource = EventLogEventSourceType.EntryType;
		/// <summary>イベントソースを検査するための正規表現オブジェクト</summary>
		Regex					eventRegex	= null;

		/// <summary>初期化を行う</summary>
		public EventLogRegexEntry(){
		}

		/// <summary>イベントソースの文字列表現(タイプ)</summary>
		public string EventSource{
			get{
				return eventSource.ToString();
			}set{
				// Case-insensitive; a name that is not an `EventLogEventSourceType` member throws
				// `ArgumentException` at configuration time.
				eventSource	= (EventLogEventSourceType)Enum.Parse(typeof(EventLogEventSourceType), value, true);
			}
		}

		/// <summary>正規表現のパターンを表す文字列</summary>
		public string RegexPattern{
			get{
				return eventRegex == null ? null : eventRegex.ToString();
			}set{
				if(value != null){
					// The pattern is compiled here, so an invalid pattern throws
					// `ArgumentException` when configured rather than during matching.
					eventRegex = new Regex( value, RegexOption );
				}else{
					eventRegex = null;
				}
			}
		}

		/// <summary>Windowsイベントログと正規表現の比較を行う</summary>
		/// <param name="entry">Windowsイベントログ</param>
		/// <returns>マッチングの結果</returns>
		public bool IsMatch( EventLogEntry entry ){
			// `Source` is the starting value and stays in use when `eventSource` holds a value
			// that none of the cases below handles.
			string target = entry.Source;

			switch(eventSource){
			case EventLogEventSourceType.EventID:
				target = entry.EventID.ToString();
				break;
			case EventLogEventSourceType.EntryType:
				target = entry.EntryType.ToString();
				break;
			case EventLogEventSourceType.Source:
				target = entry.Source;
				break;
			case EventLogEventSourceType.UserName:
				target = entry.UserName;
				break;
			case EventLogEventSourceType.Hostname:
				target = entry.MachineName;
				break;
			case EventLogEventSourceType.DateTime:
				target = entry.TimeGenerated.ToString( DateTimeFormat );
				break;
			case EventLogEventSourceType.CategoryID:
				target = entry.CategoryNumber.ToString();
				break;
			case EventLogEventSourceType.Category:
				// If reading the category throws, the empty string is tested instead, so the entry
				// is still evaluated rather than aborting the scan.
				try{
					target = entry.Category;
				}catch{
					target = String.Empty;
				}
				break;
			case EventLogEventSourceType.Message:
				// Same fallback for the message text: a read failure turns into an empty target.
				try{
					target = entry.Message;
				}catch{
					target = String.Empty;
				}
				break;
			}

			//Regexが設定されていないと全てにマッチする
			if( eventRegex == null )
				return true;
			//正規表現のマッチングをおこなう
			if( target == null )
				target = String.Empty;
			
			// `IsMatch` searches anywhere in the target unless the pattern is anchored, and case
			// is ignored, so the pattern "error" matches an entry type of "Error"; a null target
			// such as a missing user name was turned into the empty string.
			return eventRegex.IsMatch( target );
		}
	}
}
