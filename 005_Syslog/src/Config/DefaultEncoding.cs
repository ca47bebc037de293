/*
 * Resolves the default character encoding. It reads the `name` key of the
 * `syslogConfig/settings/defaultEncoding` section and passes that value to `Encoding.GetEncoding`.
 * It falls back to euc-jp when the section or key is missing, or when the configured name is
 * rejected as unknown or unsupported.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.Text;

namespace Syslog.Config {
	/// <summary>
	/// 既定の文字エンコーディング
	/// </summary>
	public class DefaultEncoding {
		//================================================================
		// 設定ファイルのキーとデフォルト値
		//----------------------------------------------------------------
		/// <summary>設定ファイルの既定の文字エンコーディングが記述されているセクション</summary>
		const string ConfigEncodingSection = "syslogConfig/settings/defaultEncoding";
		/// <summary>設定ファイルの既定の文字エンコーディングが記述されているキー</summary>
		const string ConfigEncodingKey = "name";
		/// <summary>
		/// Fallback encoding name; it is used outside the try block, so a platform without this
		/// encoding makes `GetDefaultEncoding` throw.
		/// </summary>
		const string DefaultEncodingName = "euc-jp";

		/// <summary>
		/// 既定の文字エンコーディングを設定ファイルから読み込んで返す
		/// </summary>
		/// <returns></returns>
		public static Encoding GetDefaultEncoding(){
			// The section is read before the try block, so errors raised while loading the
			// configuration itself propagate to the caller instead of falling back.
			IDictionary config = (IDictionary)ConfigurationSettings.GetConfig(ConfigEncodingSection);

			try{
				//設定ファイルから読み込めたら読み込めた設定を使用
				if( config != null && config.Contains(ConfigEncodingKey) )
					return System.Text.Encoding.GetEncoding( config[ConfigEncodingKey].ToString() );
			}catch(Exception e) when (e is ArgumentException || e is NotSupportedException){
				//指定された文字エンコーディングが無効(利用できない)
				Debug.Assert(false, "指定された文字エンコーディングが利用できませんでした!", e.ToString());
				// `Debug.Assert` only fires in debug builds, while this trace line is written in
				// every build before falling through to the fallback.
				Trace.WriteLine("指定された文字エンコーディングが利用できませんでした!", "Syslog.Config.DefaultEncoding");
			}
			
			//既定の文字エンコーディングを設定できなかったら
			//"euc-jp"な文字エンコーディングを返す
			return System.Text.Encoding.GetEncoding( DefaultEncodingName );
		}
	}
}
