/*
 * Lists the standard severity codes 0 to 7, the low three bits of a syslog priority.
 */
namespace Syslog
{
    /// <summary>
    /// ユーザーが利用できる重要度値を、標準の表記で列挙します。
    /// </summary>
    public enum Severity
    {
        Emerg = 0,
        Alert,
        Crit,
        Err,
        Warning,
        Notice,
        Info,
        Debug
    }
}
