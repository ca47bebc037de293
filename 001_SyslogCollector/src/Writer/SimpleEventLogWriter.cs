/*
 * Writes each syslog message as an entry in the Windows event log named Syslog, under the source
 * Managed Syslog Server, on the local machine or the one named by the machine setting. Open checks
 * the machine, registers the source when it is missing and writes a start entry. WriteSyslog turns
 * the message into text or XML through Transform and maps its severity to an entry type. Dispose
 * writes a stop entry and releases the EventLog. The static members register or remove the source
 * and log without needing an instance.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Syslog.Config.SectionHandler;

namespace Syslog.Collector.Writer
{
	/// <summary>
	/// Windows のイベントログにSyslogメッセージを出力する Syslog コレクタクラスです。
	/// </summary>
	public class SimpleEventLogWriter : ISyslogWriter, IDisposable
	{
		// Machine name
		private const string machineKey = "machine";


		/// <summary>
		/// The finalizer runs Dispose and swallows any exception it raises.
		/// </summary>
		~SimpleEventLogWriter()
		{
			try{ Dispose(); }
			catch { }
		}

		// インスタンス
		private IDictionary ConfigSetting = new Hashtable();

		private EventLog eventLog = null;
		/// <summary>
		/// In the EventLog API "." means the local machine. Open falls back to this value when the
		/// configured machine is rejected.
		/// </summary>
		private string machineName = ".";

		/// <summary>
		/// 設定XMLを指定して構築します。
		/// </summary>
		public SimpleEventLogWriter(string setting)
		{
			if(setting != null)
				ConfigSetting = (IDictionary)CustomValueSectionHandler.Parse( setting );
			if( ConfigSetting.Contains(machineKey) )
				machineName = (string)ConfigSetting[machineKey];
		}

		#region Static Interface

		/// <summary>
		/// イベントソースをシステムに登録します。
		/// </summary>
		/// <remarks>すでに存在する場合は一度削除します。</remarks>
		internal static void CreateEventSource()
		{
			// Any existing registration of the source is removed first, so the source ends up
			// bound to the Syslog log on the local machine. Any failure is asserted and rethrown.
			try{
				if( EventLog.SourceExists(sourceName) )
					EventLog.DeleteEventSource(sourceName);

				EventLog.CreateEventSource(sourceName, logName);
			}
			catch(Exception ex){
				Debug.Assert(false, "イベントログのレジストリエントリにアクセスできませんでした", ex.ToString());
				throw ex;
			}
		}

		/// <summary>
		/// イベントログを削除します。
		/// </summary>
		internal static void DeleteEventSource()
		{
			// This removes the whole Syslog log and its entries from the local machine, not only
			// the source registration. Nothing happens when the log does not exist.
			if( EventLog.Exists( logName ) )
					EventLog.Delete( logName );
		}

		/// <summary>
		/// イベントソースの名称を取得します。
		/// </summary>
		internal static string Source
		{
			get{ return sourceName; }
		}

		/// <summary>
		/// イベントログの名称を取得します。
		/// </summary>
		internal static string Log
		{
			get{ return logName; }
		}


		// イベントログ名
		private const string logName = "Syslog";
		// イベントソース名
		private const string sourceName = "Managed Syslog Server";
		private const string datetimeFormat = "yyyy-MM-ddTHH:mm:ss";

	#endregion


		/// <summary>
		/// 情報が保存されるオブジェクトを割り当てます。
		/// </summary>
		public void Open()
		{
			if( eventLog != null )
				eventLog.Dispose();

			// 指定されたマシンでログが存在するか調べる
			try{
				// The result is discarded. The call is made only for the ArgumentException it
				// throws on an invalid machine name.
				EventLog.Exists( logName, machineName );
			}
			catch(ArgumentException aex){
				// Only an invalid machineName switches to the local machine. Any other
				// ArgumentException is rethrown, and Open fails.
				if(aex.ParamName == "machineName"){
					Debug.Assert(false, "指定されたリモートコンピュータが存在しません", aex.ToString());
					Trace.WriteLine("指定されたリモートコンピュータが存在しません。ローカルコンピュータのイベントログを利用します。", "Syslog.Collector.Writer.SimpleEventLogWriter");
					// ローカルコンピュータを利用する
					machineName = ".";
				}
				else
					throw aex;
			}

			// イベントソースが存在しなければ登録する
			try{
				// Registering a source needs access to the event log registry entries. A
				// SecurityException here is traced and rethrown, and CollectorController then
				// closes the writers it has already opened.
				if(!EventLog.SourceExists(sourceName, machineName)){
					EventLog.CreateEventSource(sourceName, logName, machineName);
				}
			}
			catch(System.Security.SecurityException secex){
				Debug.Assert(false, "イベントログのレジストリエントリにアクセスできませんでした", secex.ToString());
				Trace.WriteLine("イベントログのレジストリエントリにアクセスできませんでした", "Syslog.Collector.Writer.SimpleEventLogWriter");
				Trace.Indent();
					Trace.WriteLine(secex, "Syslog.Collector.Writer.SimpleEventLogWriter");
				Trace.Unindent();
				throw secex;
			}

			// Entries go through the source on machineName, the local machine unless configured.
			eventLog = new EventLog();
			eventLog.MachineName = machineName;
			eventLog.Source = sourceName;
			// This first WriteEntry throws if the log cannot be written, so a log that cannot be
			// used shows up in Open rather than at the first message.
			eventLog.WriteEntry( string.Format("The {0} was started.", Name ), EventLogEntryType.Information );
		}

		/// <summary>
		/// 保存先リソースに対して保存中の情報を保存するようにバッファしてあった内容を
		/// フラッシュするようもとめます。
		/// </summary>
		/// <remarks>適時実装してください。実装しない場合は何もしません。</remarks>
		public void Flush()
		{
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
		/// <param name="message">メッセージを格納する</param>
		public void WriteSyslog(SyslogInfo message)
		{
			SyslogMessage msg = message.Message;

			// Open must have run first: before it, and after Dispose, eventLog is null. The
			// priority becomes the event ID and the facility the category. For example, priority
			// 13 with facility 1 gives event ID 13 and category 1.
			eventLog.WriteEntry(
				Transform( message ),
				GetEntryType( msg.Severity ),
				msg.Priority,
				(short)msg.Facility);
		}

		/// <summary>
		/// コレクタの名称を取得します。
		/// </summary>
		public string Name
		{
			get{ return "Syslog Simple Windows Eventlog Writer"; }
		}

		/// <summary>
		/// このインスタンスが使用しているすべてのリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			// Dispose can run more than once, through Close and through the finalizer. Setting
			// eventLog to null makes the later calls do nothing.
			if( eventLog != null )
			{
				try{
					try{
						// A failure to write the stop entry is ignored, so the EventLog is still
						// disposed.
						eventLog.WriteEntry( string.Format("The {0} was stopped.", Name ), EventLogEntryType.Information);
					}
					catch{
						// 何もしない
					}
				}
				finally{
					eventLog.Dispose();
				}
				eventLog = null;
			}
		}

		/// <summary>
		/// Syslog の Severity 値から対応するイベントログの型を返却します。
		/// </summary>
		/// <param name="severity">Syslog Severity 値</param>
		/// <returns></returns>
		protected virtual EventLogEntryType GetEntryType(int severity)
		{
			// For example, Warning gives Warning and Notice gives Information. Every severity not
			// listed, including values outside the enum, gives Error.
			switch(severity){
				case (int)Severity.Info:
				case (int)Severity.Notice:
				case (int)Severity.Debug:
					return EventLogEntryType.Information;
				case (int)Severity.Warning:
					return EventLogEntryType.Warning;
				default:
					// さらに深刻な情報はすべてErrorにする
					return EventLogEntryType.Error;
			}
		}

		/// <summary>
		/// Syslogメッセージをイベントログに記録する形式に変換します。
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		protected virtual string Transform(SyslogInfo info)
		{
			// The comparison ignores case: "xml" or "XML" selects SyslogToXml, and any other
			// value, or no value, selects SyslogToString.
			string format = (string) ConfigSetting["format"];
			if( format != null && format.ToLower() == "xml"){
				return SyslogToXml( info );
			}
			return SyslogToString( info );
		}

		/// <summary>
		/// Syslogメッセージをイベントログに格納する文字列に変換する。
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		protected virtual string SyslogToString(SyslogInfo info)
		{
			// Builds labelled lines, each a label, a tab and comma-separated values. They give the
			// priority number with the facility and severity names, then the timestamp, the
			// hostname with the remote address and port, the local interface, the content and the
			// options.
			StringBuilder sb = new StringBuilder( 1024 + 512 );

			TextWriter stringWriter = new StringWriter(sb);

			SyslogMessage msg = info.Message;

			stringWriter.Write("Priority: \t");
			stringWriter.Write(msg.Priority);
			stringWriter.Write(", ");
			stringWriter.Write( Priority.ToString((Facility)msg.Facility, false) );
			stringWriter.Write(", ");
			stringWriter.WriteLine( Priority.ToString((Severity)msg.Severity, true) );
			stringWriter.Write("Timestamp: \t");
			stringWriter.WriteLine(msg.TimeStamp.ToString(datetimeFormat));
			stringWriter.Write("Hostname: \t");
			stringWriter.Write(msg.Hostname);
			stringWriter.Write(", ");
			stringWriter.Write(info.RemoteEndPoint.Address.ToString());
			stringWriter.Write(", ");
			stringWriter.WriteLine(info.RemoteEndPoint.Port);
			stringWriter.Write("Interface: \t");
			stringWriter.Write(info.LocalEndPoint.Address.ToString());
			stringWriter.Write(", ");
			stringWriter.WriteLine(info.LocalEndPoint.Port);
			stringWriter.Write("Content: \t");
			stringWriter.WriteLine(msg.MSG);
			stringWriter.Write("Option: \t");

			// Each option prints as "key, value". The following "\t\t" indents the next option
			// under the Option: label. With no options, the label is followed only by a line
			// break.
			foreach(object key in info.OptionList.Keys){
				stringWriter.Write( key.ToString() );
				stringWriter.Write(", ");
				
				if( info.OptionList.Contains(key) )
					stringWriter.WriteLine( info.OptionList[key].ToString() );
				stringWriter.Write("\t\t");
			}
			stringWriter.WriteLine();
			stringWriter.Close();

			// Closing the StringWriter leaves the StringBuilder's content intact, so it can still
			// be read here.
			return sb.ToString();
		}

		/// <summary>
		/// Syslogメッセージをイベントログに格納するXML形式に変換する。
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		protected virtual string SyslogToXml(SyslogInfo info)
		{
			// Produces an indented XML document with one syslogEntry element. Its attributes hold
			// the priority, facility, severity, timestamp, hostname, remote and local address and
			// port, and content. Each option entry becomes an option child element with its key as
			// an attribute and its value as text. XmlTextWriter escapes all values.
			StringBuilder sb = new StringBuilder(2048);

			TextWriter stringWriter = new StringWriter(sb);
			XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

			SyslogMessage msg = info.Message;

			xmlWriter.Formatting = Formatting.Indented;
			xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("syslogEntry");
					xmlWriter.WriteStartAttribute("priority", null);
						xmlWriter.WriteString( msg.Priority.ToString() );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("facility", null);
						xmlWriter.WriteString( msg.Facility.ToString() );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("severity", null);
						xmlWriter.WriteString( msg.Severity.ToString() );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("timestamp", null);
						xmlWriter.WriteString( msg.TimeStamp.ToString(datetimeFormat) );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("hostname", null);
						xmlWriter.WriteString( msg.Hostname );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("remoteHost", null);
						xmlWriter.WriteString( info.RemoteEndPoint.Address.ToString() );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("remotePort", null);
						xmlWriter.WriteString( info.RemoteEndPoint.Port.ToString() );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("localHost", null);
						xmlWriter.WriteString( info.LocalEndPoint.Address.ToString() );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("localPort", null);
						xmlWriter.WriteString( info.LocalEndPoint.Port.ToString() );
					xmlWriter.WriteEndAttribute();
					xmlWriter.WriteStartAttribute("content", null);
						xmlWriter.WriteString( msg.MSG );
					xmlWriter.WriteEndAttribute();
					
					foreach(object key in info.OptionList.Keys){
						xmlWriter.WriteStartElement("option", null);
						xmlWriter.WriteStartAttribute("key", null);
							xmlWriter.WriteString( key.ToString() );
						xmlWriter.WriteEndAttribute();
						if( info.OptionList.Contains(key) )
							xmlWriter.WriteString( info.OptionList[key].ToString() );
						else
							xmlWriter.WriteString( string.Empty );
						xmlWriter.WriteEndElement();
					}
				xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
			xmlWriter.Close();
			stringWriter.Close();

			return sb.ToString();
		}
	}
}
