/*
 * Reads the rule for handling malformed packets from the `rule` key of the
 * `syslogConfig/settings/errorPacket` section. The value is converted to an `ErrorPacketRuleType`
 * by name, and the method returns `Drop` when the section or key is absent or the value cannot be
 * parsed.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;

namespace Syslog.Config {
	/// <summary>
	/// 不正なパケットを受け取った時の処理方法である
	/// ErrorPacketRuleTypeを設定ファイルから取得する
	/// </summary>
	public class ErrorPacketRule {
		//================================================================
		// 設定ファイルのキーとデフォルト値
		//----------------------------------------------------------------
		/// <summary>設定ファイルの不正なパケットの処理方法が記述されているセクション</summary>
		const string ConfigErrorPacketSection = "syslogConfig/settings/errorPacket";
		/// <summary>設定ファイルの不正なパケットの処理方法が記述されているキー</summary>
		const string ConfigErrorPacketKey = "rule";
		/// <summary>既定の不正なパケットの処理方法</summary>
		const ErrorPacketRuleType DefaultErrorPacketRule = ErrorPacketRuleType.Drop;

		/// <summary>
		/// 不正なパケットを受け取った時の処理方法である
		/// ErrorPacketRuleTypeを設定ファイルから取得する
		/// </summary>
		/// <returns></returns>
		public static ErrorPacketRuleType GetErrorPacketRule(){
			try{
				//設定ファイルから不正なパケットの処理方法を取得する
				IDictionary	config = (IDictionary)ConfigurationSettings.GetConfig(ConfigErrorPacketSection);
				
				if( config != null && config.Contains(ConfigErrorPacketKey) ){
					// Parsing ignores case, so "drop" and "DROP" give the same member; an unknown
					// name throws `ArgumentException`, but a numeric string such as "7" parses
					// even when no member has that value.
					return (ErrorPacketRuleType)Enum.Parse(
						typeof(ErrorPacketRuleType),
						config[ConfigErrorPacketKey].ToString(),
						true );
				}
			}catch(ArgumentException e){
				// Reached only for `ArgumentException`; other exceptions from reading the
				// configuration pass to the caller.
				Debug.Assert( false, "不正なパケットの処理方法を設定ファイルから読み込めませんでした!", e.ToString() );
				Trace.WriteLine( "不正なパケットの処理方法を設定ファイルから読み込めませんでした!",
								 "Syslog.Listener.ListenerController" );
			}
			//設定ファイルから不正なパケットの処理方法を取得できなかった時
			//不正なパケットの処理方法をDropにする
			return DefaultErrorPacketRule;
		}
	}
}
