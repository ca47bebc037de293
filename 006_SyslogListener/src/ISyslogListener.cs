using System;

namespace Syslog.Listener
{

	/// <summary>
	/// Syslog受信クラスのインターフェース。
	/// </summary>

	// 受信パケット通知用デリゲート
	public delegate bool ReceivedEventHandler(object sender, ReceivedEventArgs e);

	/// <summary>
	/// ISyslogListenerインタフェースソース
	/// </summary>
	public interface ISyslogListener : IDisposable
	{
		/// <summary>
		/// ログ受信時イベント
		/// </summary>
		event ReceivedEventHandler PacketReceived;

		/// <summary>
		/// 受取開始
		/// </summary>
		void Listen();

		/// <summary>
		/// 受取終了
		/// </summary>
		void Close();

		/// <summary>
		/// 本Listener名を返す．
		/// 各クラスでオーバーライドしてください．
		/// ※読み取り専用
		/// </summary>
		string Name{get;}

		/// <summary>
		/// Listen中かどうかを返す．
		/// 各クラスでオーバーライドしてください．
		/// ※読み取り専用
		/// </summary>
		bool IsListening{get;}

	}
}
