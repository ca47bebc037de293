/*
 * Gives readable names to severity codes 0 to 7, matched to Severity by number.
 */
namespace Syslog
{
	/// <summary>
	/// ユーザーが利用できる重要度値を、人が見やすい表記で列挙します。
	/// </summary>
	public enum DisplayedSeverity
	{
		Emergency = 0,
		Alert,
		Critical,
		Error,
		Warning,
		Notice,
		Informational,
		Debug
	}
}
