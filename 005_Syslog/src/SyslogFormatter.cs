/*
 * Expands a format string such as `{DateTime} {Syslog}` with values from one `SyslogInfo`.
 * `Serialize` creates a short-lived instance around the data, and `ToString(format)` trims the
 * format and then runs regex substitutions in a fixed order: date and time, local endpoint, remote
 * endpoint, `Option` fields, then `Syslog` parts. Placeholder names ignore case. Each later pass
 * also scans text inserted by earlier passes, so an option value containing `{Syslog}` is expanded
 * too.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Syslog {
	/// <summary>
	/// SyslogInfoの内容をフォーマット通りに変換する
	/// </summary>
	public class SyslogFormatter {
		/// <summary>
		/// The data that every replacement callback reads; it is set once in the constructor.
		/// </summary>
		private SyslogInfo	ReplaceData	= null;
		
		/// <summary>非公開のコンストラクタ</summary>
		/// <param name="syslog">Syslogの情報</param>
		protected internal SyslogFormatter( SyslogInfo syslog ){
			ReplaceData = syslog;
		}

		/// <summary>
		/// SyslogInfoを指定された形式に変換する
		/// </summary>
		/// <param name="syslog">変換する対象のSyslogInfo</param>
		/// <param name="format">変換に使用するフォーマット</param>
		/// <returns>変換した結果の文字列</returns>
		public static string Serialize( SyslogInfo syslog, string format ){
			if(syslog == null)
				throw new ArgumentNullException("syslog");

			SyslogFormatter serializer = new SyslogFormatter( syslog );
			return serializer.ToString( format );
		}
		
		/// <summary>このインスタンスの内容を表現する文字列</summary>
		/// <returns>
		/// 内容を表す文字列
		/// </returns>
		public override string ToString(){
			return ToString( String.Empty );
		}

		/// <summary>指定された書式で、このインスタンスを表す文字列表現</summary>
		/// <param name="format">要求される書式の変換を示す書式指定文字列</param>
		/// <returns>このインスタンスの値からの文字列表現</returns>
		public string ToString( string format ){
			string fmt = format;
			// A null or empty format falls back to the date and time followed by the whole syslog
			// message.
			if(fmt == null || fmt == String.Empty)
				fmt = @"{DateTime} {Syslog}";

			lock(this){
				//****************************************************************
				// 処理前の調整
				//****************************************************************
				//先頭の空白をカットする
				fmt = Regex.Replace( fmt, @"^\s+(?=\S)", String.Empty, RegexOptions.Singleline|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase );
				//後方の空白をカットする
				fmt = Regex.Replace( fmt, @"(?<=\S)\s+$", String.Empty, RegexOptions.Singleline|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase );

				//****************************************************************
				// 日時
				//****************************************************************
				fmt = Regex.Replace( fmt,
									 @"\{DateTime(:(?<datestyle>.*?))?\}",
									 new MatchEvaluator(DateTimeReplace),
									 RegexOptions.Singleline|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase );

				//****************************************************************
				// IPアドレス
				//****************************************************************
				fmt = Regex.Replace( fmt,
					 @"\{(Dest|Destination|Local)(Addr(ess)?|IP)(:(?<ipstyle>.*?))?\}",
									 new MatchEvaluator(LocalIPReplace),
									 RegexOptions.Singleline|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase );

				// Same forms as the local endpoint, e.g. `{SrcIP}`, `{SourceAddr:port}` or
				// `{RemoteAddress:host}`.
				fmt = Regex.Replace( fmt,
					 @"\{(Src|Source|Remote)(Addr(ess)?|IP)(:(?<ipstyle>.*?))?\}",
									 new MatchEvaluator(RemoteIPReplace),
									 RegexOptions.Singleline|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase );

				//****************************************************************
				// 任意フィールド
				//****************************************************************
				fmt = Regex.Replace( fmt,
									 @"\{Option:(?<optionkey>.*?)\}",
									 new MatchEvaluator(OptionReplace),
									 RegexOptions.Singleline|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase );

				//****************************************************************
				// Syslogメッセージ
				//****************************************************************
				fmt = Regex.Replace( fmt,
									 @"\{Syslog(:(?<syslogPart>.*?))?\}",
									 new MatchEvaluator(this.SyslogMessageReplace),
									 RegexOptions.Singleline|RegexOptions.ExplicitCapture|RegexOptions.IgnoreCase );
			}
			
			return fmt;
		}
		/// <summary>
		/// A custom pattern such as `{DateTime:yyyy/MM/dd}` is used when present; a pattern
		/// rejected by `ToString` falls back to "s". The lazy match ends at the first "}", so the
		/// pattern cannot contain that character.
		/// </summary>
		protected string DateTimeReplace( Match m ){
			string datetime;
			Group syslogPart = m.Groups["datestyle"];
			
			if(syslogPart.Success){
				try{
					datetime = ReplaceData.ReceivedDateTime.ToString( syslogPart.ToString() );
				}catch{
					datetime = ReplaceData.ReceivedDateTime.ToString( "s" );
				}
			}else{
				datetime = ReplaceData.ReceivedDateTime.ToString( "s" );
			}
			return datetime;
		}
		/// <summary>
		/// "port" gives just the port number, "host" does a reverse DNS lookup and falls back to
		/// the address text on `SocketException`, and "all" gives address:port with IPv6 addresses
		/// in brackets; any other style, or none, gives the address alone.
		/// </summary>
		protected string LocalIPReplace( Match m ){
			IPEndPoint ip = ReplaceData.LocalEndPoint;
			Group style = m.Groups["ipstyle"];

			if(style.Success){
				if(style.ToString().ToLower() == "port")
					return ip.Port.ToString();
				if(style.ToString().ToLower() == "host"){
					// 逆引きできなければアドレスのまま出力する
					try{ return Dns.GetHostByAddress( ReplaceData.LocalEndPoint.Address ).HostName; }
					catch(System.Net.Sockets.SocketException){ return ip.Address.ToString(); }
				}
				if(style.ToString().ToLower() == "all"){
					if(ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
						return String.Format("[{0}]:{1}", ip.Address.ToString(), ip.Port);
					else
						return String.Format("{0}:{1}", ip.Address.ToString(), ip.Port);
				}
			}

			return ip.Address.ToString();
		}
		/// <summary>
		/// Same rules as `LocalIPReplace`, applied to the sender's endpoint.
		/// </summary>
		protected string RemoteIPReplace( Match m ){
			IPEndPoint ip = ReplaceData.RemoteEndPoint;
			Group style = m.Groups["ipstyle"];

			if(style.Success){
				if(style.ToString().ToLower() == "port")
					return ip.Port.ToString();
				if(style.ToString().ToLower() == "host"){
					// 逆引きできなければアドレスのまま出力する
					try{ return Dns.GetHostByAddress( ReplaceData.RemoteEndPoint.Address ).HostName; }
					catch(System.Net.Sockets.SocketException){ return ip.Address.ToString(); }
				}
				if(style.ToString().ToLower() == "all"){
					if(ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
						return String.Format("[{0}]:{1}", ip.Address.ToString(), ip.Port);
					else
						return String.Format("{0}:{1}", ip.Address.ToString(), ip.Port);
				}					
			}

			return ReplaceData.RemoteEndPoint.Address.ToString();
		}
		/// <summary>
		/// A key absent from `OptionList` expands to the empty string rather than leaving the
		/// placeholder in place.
		/// </summary>
		protected string OptionReplace( Match m ){
			Group optionKey = m.Groups["optionkey"];

			if(optionKey.Success && ReplaceData.OptionList.Contains(optionKey.ToString())){
				return ReplaceData.OptionList[optionKey.ToString()].ToString();
			}else{
				return String.Empty;
			}
		}
		/// <summary>
		/// A part name such as "pri", "tag" or "content" selects that field of the message,
		/// case-insensitively; an unknown part gives the empty string, and `{Syslog}` without a
		/// part gives the whole message text.
		/// </summary>
		protected string SyslogMessageReplace( Match m ){
			Group syslogPart = m.Groups["syslogPart"];

			if(syslogPart.Success){
				SyslogMessage syslog = ReplaceData.Message;
				switch(syslogPart.ToString().ToLower()){
					case "pri":			return syslog.PRI;
					case "header":		return syslog.HEADER;
					case "msg":			return syslog.MSG;
					case "priority":	return syslog.Priority.ToString();
					case "facility":	return syslog.Facility.ToString();
					case "severity":	return syslog.Severity.ToString();
					case "timestamp":	return syslog.GetTimeStamp();
					case "hostname":	return syslog.Hostname;
					case "tag":			return syslog.TAG;
					case "content":		return syslog.CONTENT;
				}
				
				return String.Empty;
			}else{
				return ReplaceData.Message.ToString();
			}
		}
	}
}
