/*
 * Numbers the EventLog column kinds; EventID sits at -1, and the others run from 0 to 7.
 */
namespace Syslog.Config.EventLog
{
	/// <summary>
	/// EventLog書式のカラムの種類(=Syslog書式の要素名)を定義します。
	/// </summary>
	public enum EventLogEventSourceType
	{
		EventID = -1,
		EntryType = 0,
		Source = 1,
		UserName = 2,
		Hostname = 3,
		DateTime = 4,
		CategoryID = 5,
		Category = 6,
		Message = 7
	}
}
