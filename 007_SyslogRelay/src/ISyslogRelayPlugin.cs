using System;

namespace Syslog.Relay{
	/// <summary>
	/// Plugin を使用して 、受信したメッセージを他のサービスに転送するための動的プラグインをインターフェイスであり
	/// , アセンブリローダによって、アセンブリをロードし、スタートします
	/// </summary>
	public interface ISyslogRelayPlugin : IDisposable{
		/// <summary>
		/// 処理するメッセージ SyslogMessage object を渡します
		/// </summary>
		/// <param name="syslog">処理するメッセージSyslogMessageオブジェクト</param>
		void Process(SyslogInfo syslog);
		/// <summary>
		/// Display name used when tracing this plugin.
		/// </summary>
		string Name {get;}
	}
}
