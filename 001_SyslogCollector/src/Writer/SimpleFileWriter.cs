/*
 * Appends each syslog message as a formatted text line to a log file chosen from the message's
 * receive time. It switches to a new file when the daily, weekly or monthly rotation yields
 * another name. Open opens the file for the current time and writes a start line. WriteSyslog
 * recomputes the path for every message through GetOutputPath and reopens the file through
 * SetupTextWriter when the path changes. Dispose writes a stop line and closes the file. Before
 * formatting, the message is copied and its line breaks are replaced by the configured string.
 */
using System;
using System.Security.Permissions;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using Syslog.Config.SectionHandler;

namespace Syslog.Collector.Writer
{
	/// <summary>
	/// ファイルにテキストでSyslogメッセージを出力する Syslog コレクタクラスです。
	/// </summary>
	public class SimpleFileWriter : ISyslogWriter, IDisposable
	{
		/// <summary>
		/// 構築します。
		/// </summary>
		/// <param name="setting">設定XML</param>
		public SimpleFileWriter(string setting)
		{
			// Without a setting there is no rotation, output path or encoding entry. Files are
			// then daily, go to the default folder and use Unicode, and line breaks become
			// Environment.NewLine.
			if(setting != null){
				ConfigSetting = (IDictionary)CustomValueSectionHandler.Parse( setting );
				GetReplacedReturnCode();
			}
		}

		/// <summary>
		/// アプリがメッセージの受信を開始するまえに出力先を準備します。
		/// </summary>
		public void Open()
		{
			// Reopening closes the current stream first. The disposed flag is cleared, also after
			// Close, so a later Dispose writes the "stopped" line again.
			if(SyslogWriter != null){
				SyslogWriter.Close();
			}
			disposed = false;

			// 一度，保存先を取る
			SetupTextWriter( DateTime.Now );

			SyslogWriter.WriteLine("# {0} - {1} started.", DateTime.Now.ToString("s"), Name) ;
		}

		/// <summary>
		/// 保存リソースに対して保存中の情報を保存するようにバッファしてあった内容を
		/// フラッシュするようもとめます。
		/// </summary>
		/// <remarks>適時実装してください。実装しない場合は何もしません。</remarks>
		public void Flush()
		{
			if(SyslogWriter != null)
				SyslogWriter.Flush();
		}
	
		/// <summary>
		/// アプリがメッセージの受信を終了したときに処理全体の後始末を実行します。
		/// </summary>
		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Syslog メッセージを指定されたオブジェクトに書き込みます。
		/// </summary>
		/// <param name="message">書き込むSyslogメッセージ</param>
		public void WriteSyslog(SyslogInfo message)
		{
			if( message == null )
				throw new ArgumentNullException("message");

			// Before Open, or after Close or Dispose, there is no writer, and an
			// ObjectDisposedException is thrown.
			if( SyslogWriter != null){
				FileInfo outputFile = GetOutputPath(message.ReceivedDateTime);
				// Rotation follows the message's receive time, not the clock. With daily rotation,
				// a message received just after midnight yields the next day's syslogyyyyMMdd.log
				// name, so the old file is closed and the new one opened.
				if (OutputFile.FullName != outputFile.FullName)
				{
					SyslogWriter.Close();
					SetupTextWriter(message.ReceivedDateTime);
				}

				SyslogWriter.WriteLine( GetFormattedMessage(message) );
			}
			else
				throw new ObjectDisposedException("SyslogWriter");
		}

		/// <summary>
		/// コレクタの名称を取得します。
		/// </summary>
		public string Name
		{
			get{ return "Syslog Simple File Writer"; }
		}

		// 保存ファイルのパスを取得
		protected virtual FileInfo GetOutputPath(DateTime date)
		{
			IDictionary setting = ConfigSetting;
			string rotation = (string)setting["rotation"];
			string output = (string)setting["outputPath"];
			string backupName = null;
			DateTimeFormatInfo currentLocale = DateTimeFormatInfo.InvariantInfo;

			if(rotation == null) rotation = string.Empty;
			if(output == null) output = string.Empty;

			// ローテーションの単位に応じてファイル名を決める
			switch(rotation.ToLower()){
				// (月内の週)
				case "weekly":
					// 月初の週番号
					DateTime firstDate = date.AddDays(1 - date.Day);
					// The first week of the month counts as 1. If the first day of the month falls
					// in week 10 and the date in week 12, relativeWeek is 12 - (10 - 1) = 3, and
					// the name is syslogyyyyMM3.log.
					int firstWeek = currentLocale.Calendar.GetWeekOfYear(firstDate, currentLocale.CalendarWeekRule, currentLocale.FirstDayOfWeek);
					// その日の週番号
					int relativeWeek = currentLocale.Calendar.GetWeekOfYear(date, currentLocale.CalendarWeekRule, currentLocale.FirstDayOfWeek);
					// 月初の週を1とした月内の週番号にする
					relativeWeek -= (firstWeek -= 1);
					backupName = string.Format("syslog{0}{1}.log", date.ToString("yyyyMM", currentLocale), relativeWeek);
					break;
				// (当該月)
				case "monthly":
					backupName = string.Format("syslog{0}.log", date.ToString("yyyyMM", currentLocale));
					break;
				// (当該日)
				default:
					backupName = string.Format("syslog{0}.log", date.ToString("yyyyMMdd", currentLocale));
					break;
			}

			// An empty or missing outputPath uses the default folder. Environment variables such
			// as %SystemRoot% are expanded after the folder and file name are combined.
			if(output == string.Empty)
				output = OutputLogFilePath;

			FileInfo outputFile = new FileInfo(Environment.ExpandEnvironmentVariables(Path.Combine(output, backupName)));

			try{
				// Create does nothing when the folder exists. It runs on every path lookup, which
				// means for each message written.
				outputFile.Directory.Create();
			}
			catch(System.UnauthorizedAccessException aex){
				Debug.Assert(false, "ログファイルの保存先ディレクトリを作成できませんでした。", aex.ToString());
				Trace.WriteLine("ログファイルの保存先ディレクトリを作成できませんでした!", "Syslog.Collector.Writer.SimpleFileWriter");
				throw aex;
			}
			return outputFile;
		}

		// メッセージを整形する
		protected virtual string GetFormattedMessage(SyslogInfo info)
		{
			string format = (string)ConfigSetting[string.Empty];

			// 改行コードを置換する (他のライタへ渡るメッセージは変えないよう複製に対して行う)
			info = info.Clone();
			// Both "\r\n" and a lone "\n" become ReturnCode. With ReturnCode set to " | ", the
			// text "a\r\nb" becomes "a | b". A lone "\r" is left as it is.
			info.Message.SetMSG( ReplaceReturnCode.Replace(info.Message.MSG, ReturnCode) );

			return SyslogFormatter.Serialize(info, format);
		}

		/// <summary>
		/// このインスタンスが使用しているすべてのリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		protected void Dispose(bool disposing)
		{
			// The disposed flag makes a repeated call do nothing, so the stop line is written once
			// per Open. Only the disposing path touches the writer, and Dispose passes true.
			if(!this.disposed){
				if(disposing){
					if(SyslogWriter != null){
						SyslogWriter.WriteLine("# {0} - {1} stoped.", DateTime.Now.ToString("s"), Name);
						SyslogWriter.Close();
						SyslogWriter = null;
					}
				}
			}
			this.disposed = true;
		}

		/// <summary>
		/// 指定された時間を利用して出力先パスを安全に開き，出力ストリーム「TextWriter」を
		/// 「SyslogWriter」に格納します。
		/// </summary>
		/// <param name="receivedTime">処理するSyslogメッセージの受信時刻</param>
		private void SetupTextWriter(DateTime receivedTime)
		{
			Encoding outputEncoding = null;
			
			try{
				string configEncoding = (string)ConfigSetting["encoding"];
				// A missing or unknown encoding name makes GetEncoding throw, and the catch falls
				// back to Unicode.
				if(configEncoding != null || configEncoding != string.Empty)
					outputEncoding = Encoding.GetEncoding(configEncoding);
				else
					outputEncoding = Encoding.Unicode;
			}
			catch{
				outputEncoding = Encoding.Unicode;
			}
			
			// 指定したファイル名が正しい/ファイル作成の権限があるか調べる
			OutputFile = GetOutputPath(receivedTime);

			try{
				// The file is opened in append mode, so restarting, or rotating back to an
				// existing name, adds to that file instead of overwriting it.
				SyslogWriter = new StreamWriter(OutputFile.FullName, true, outputEncoding);
			}
			catch(UnauthorizedAccessException aex){
				Debug.Assert(false, "ログファイルへのアクセスが拒否され指定されたパスにファイルを作成できませんでした。", aex.ToString());
				Trace.WriteLine("ログファイルログファイルへのアクセスが拒否され指定されたパスにファイルを作成できませんでした!", "Syslog.Collector.Writer.SimpleFileWriter");
				Trace.Indent();
					Trace.WriteLine(aex, "Syslog.Collector.Writer.SimpleFileWriter");
				Trace.Unindent();
				throw aex;
			}
			// With AutoFlush, every line is pushed to the file as it is written, so nothing waits
			// in the buffer for Flush.
			SyslogWriter.AutoFlush = true;
		}

		// 変換する改行コードを取得
		private void GetReplacedReturnCode()
		{
			if( ConfigSetting[ConfigReturnCodeKey] != null ){
				string code = ConfigSetting[ConfigReturnCodeKey].ToString();
				StringBuilder sb = new StringBuilder(code);
				// Double backslashes are set aside first and become one backslash last, so "\\n"
				// gives a backslash followed by n instead of a newline.
				sb.Replace(@"\\", "\uFFFF");
				// For example, the setting text \r\n gives CR LF and \t gives a tab. Sequences not
				// listed, such as \x, stay as written.
				sb.Replace(@"\0", "\0");
				sb.Replace(@"\a", "\a");
				sb.Replace(@"\b", "\b");
				sb.Replace(@"\f", "\f");
				sb.Replace(@"\n", "\n");
				sb.Replace(@"\r", "\r");
				sb.Replace(@"\t", "\t");
				sb.Replace(@"\v", "\v");
				sb.Replace("\uFFFF", @"\");

				ReturnCode = sb.ToString();

				return;
			}
		}

		private StreamWriter SyslogWriter = null;
		private IDictionary ConfigSetting = new Hashtable();
		private FileInfo OutputFile = null;
		private Regex ReplaceReturnCode = new Regex(@"\r\n|\n", RegexOptions.Compiled | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		private string ReturnCode = Environment.NewLine;
		// 未定義の出力先ファイル
		private const string OutputLogFilePath = @"%SystemRoot%\System32\Logfiles\Syslog";

		/// <summary>
		/// デフォルトの改行コード以外の物で出力したい場合の設定Key(system.confに記述する場合)
		/// </summary>
		/// <remarks>
		/// 文字列リテラルのみ
		/// 正規表現ではないもの(ex)\n\t - 改行+タブ)
		/// エスケープ文字は変換される
		/// 文字列リテラルを"\r\n"で表記したい場合は"\\r\\n"と書くこと
		/// </remarks>
		private const string ConfigReturnCodeKey = "replaceReturnCode";

		// Dispose周りのコードはVStudioのTemplate
		private bool disposed = false;
	}
}
