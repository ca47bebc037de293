using System;

namespace Syslog.Collector.Writer
{
	/// <summary>
	/// 受信した Syslog メッセージを出力するための出力プラグインが実装する 
    /// インタフェースを定義します。
	/// </summary>
	public interface ISyslogWriter : IDisposable
	{
		/// <summary>
		/// ライタが使用できる状態であることを確認し準備する
		/// </summary>
		void Open();

		/// <summary>
		/// Syslog メッセージを出力した直後にフラッシュする
		/// </summary>
		void Flush();

		/// <summary>
		/// ライタを開放する
		/// </summary>
		void Close();

		/// <summary>
		/// Syslog メッセージを書き込む
		/// </summary>
		/// <param name="message">UDP から受け取った Syslog</param>
		void WriteSyslog(SyslogInfo message);

		/// <summary>
		/// プラグイン名を取得する
		/// </summary>
		string Name { get; }
	}
}
