using System;

namespace Syslog.Listener
{

	/// <summary>
	/// Syslog受信クラスのライセンスフィルタのインターフェース。
	/// </summary>
	public interface ISyslogListenerFilter : IDisposable
	{
		/// <summary>
		/// 初期化メソッド
		/// </summary>
		void Init(ListenerFilterEvent FilterEvent, string config);

		/// <summary>
		/// ライセンスフィルタ名を返す．
		/// 各クラスでオーバーライドしてください．
		/// ※読み取り専用
		/// </summary>
		string Name{get;}

	}
}
