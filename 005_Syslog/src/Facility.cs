/*
 * Lists the standard facility codes 0 to 23, the upper part of a syslog priority (priority =
 * facility * 8 + severity). Priority.ParseFacility produces these values from their names.
 */
using System;

namespace Syslog
{
    /// <summary>
    /// ユーザーが利用できる施設値を、標準の表記で列挙します。
    /// </summary>
    /// <remarks>
    /// 日本では、メール管理者はmailシステム(メーラー管理者：MTA)と
    ///	mailログを管理している(この施設値を利用している)ことが多い。
    /// </remarks>
    public enum Facility
    {
        Kern = 0,
        User,
        Mail,
        Daemon,
        Auth,
        Syslog,
        Lpr,
        News,
        Uucp,
        Cron,
        AuthPriv,
        Ftp,
        Ntp,
        Security,
        Alert,
        Console,
        Local_0,   // 16
        Local_1,   // 17
        Local_2,   // 18
        Local_3,   // 19
        Local_4,   // 20
        Local_5,   // 21
        Local_6,   // 22
        Local_7    // 23
    }
}
