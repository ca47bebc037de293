/*
 * Gives readable names to the facility codes 0 to 23, in the same order as Facility.
 * Priority.ToString looks a facility up here by its number, so 9 gives ClockDaemon.
 */
namespace Syslog
{
	/// <summary>
	/// ユーザーが利用できる施設値を、人が見やすい表記で列挙します。
	/// </summary>
	/// <remarks>
	/// 日本では、メール管理者はmailシステム(メーラー管理者：MTA)と
	///	mailログを管理している(この施設値を利用している)ことが多い。
	/// </remarks>
	public enum DisplayedFacility
	{
		KernelMessage = 0,
		UserLevel,
		MailSystem,
		SystemDaemons,
		SecurityAuthorization,
		SyslogDaemon,
		LPR,
		NetworkNews,
		UUCP,
		ClockDaemon,
		SecurityAuthorizationPrivate,
		FTP,
		NTP,
		LogAudit,
		LogAlert,
		SystemConsole,
		Local_use_0,	//→16
		Local_use_1,	//→17
		Local_use_2,	//→18
		Local_use_3,	//→19
		Local_use_4,	//→20
		Local_use_5,	//→21
		Local_use_6,	//→22
		Local_use_7		//→23
	}
}
