namespace Syslog.Config
{
	/// <summary>
	/// エラー時のパケット破棄ルールを指定します。
	/// </summary>
	public enum ErrorPacketRuleType
	{
		/// <summary>
		/// 生PDU(pdu_sys0)ログにパケットを格納するのみでパケットを継続して処理をします。
		/// </summary>
		Ignore = 0,
		
		/// <summary>
		/// エラーが発生したパケットを破棄します。
		/// </summary>
		Drop = 1,

		/// <summary>
		/// 送信元のホストにエラー報告を返却します。
		/// </summary>
		Reject = 2
	}
}
