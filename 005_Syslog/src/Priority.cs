/*
 * Converts between facility and severity names and their enum values. ParseFacility and
 * ParseSeverity each match the text, ignoring case, against one pattern anchored at both ends,
 * where every accepted spelling has its own capture group in code order. The index of the first
 * group that succeeded, minus one, is the numeric value. The ToString overloads go the other way
 * through Enum.GetName, using the standard enum or, when verbose, the Displayed enum with the same
 * number. The class keeps no instance state, and both Regex objects are static and built once.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Syslog
{
    /// <summary>
    /// Priority文字列をFacility/Severityに変換するために使用するカスタム型コンバータークラスです。
    /// </summary>
    public class Priority
    {
        #region " 定数 定義 "

        // Priority文字列をFacilityに当てはめるための正規表現です。
        private const string FacilityRegexPattern = @"^(?:(Kern(?:el)?)|(User(?:-level)?)|(Mail)|(Daemon)|(Auth)|(Syslog)|(Lpr)|(News)|(Uucp)|(Cron)|(AuthPriv)|(Ftp)|(Ntp)|(Security)|(Alert)|(Console)|(local[_-]?(?<level>[0-7])))$";

        // Priority文字列をSeverityに当てはめるための正規表現です。
        private const string SeverityRegexPattern = @"^(?:(Emerg(?:ency)?|Panic)|(Alert)|(Crit(?:ical)?)|(Err(?:or)?)|(Warn(?:ing)?)|(Notice)|(Info(?:rmation(?:al)?)?)|(Debug))$";

        #endregion

        #region " 委譲 定義 "
        #endregion

        #region " イベント 定義 "
        #endregion

        #region " 列挙型 定義 "
        #endregion

        #region " Public Field宣言 "
        #endregion

        #region " インスタンス変数 宣言 and プロパティ "
        #endregion

        #region " プロパティ実装 "
        #endregion

        #region " インターフェイス実装 "
        #endregion

        #region " Event handler実装 "
        #endregion

        #region " Constractor/Destructor/Initialize "
        #endregion

        #region " Public メソッド実装 "

        // 正規表現のRegexOptions
        private const RegexOptions RegexOptionGroup = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        // RegexインスタンスはStaticで作成する。
        private static Regex FacilityRegex = new Regex(FacilityRegexPattern, RegexOptionGroup);
        /// <summary>
        /// Shared by every parse call; Regex matching methods can be called from several threads at
        /// once.
        /// </summary>
        private static Regex SeverityRegex = new Regex(SeverityRegexPattern, RegexOptionGroup);

        /// <summary>
        /// Facilityの文字列表記からFacilityの値を取得します。
        /// </summary>
        /// <param name="s">文字列表記</param>
        /// <returns>値</returns>
        public static Facility ParseFacility(string s)
        {
            // int.MinValue marks that no group matched; any real result is 0 to 23.
            int ret = int.MinValue;
            Match m = FacilityRegex.Match(s);
            // Group 0 is the whole match, so the scan starts at 1. .NET numbers unnamed groups
            // before named ones, so groups 1 to 17 are the alternatives in pattern order and the
            // level group comes after them.
            for (int i = 1; i < m.Groups.Count; i++)
            {
                // Groups 1 to 16 map straight to 0 to 15, so "cron" succeeds in group 10 and gives
                // 9. Group 17 is the local form, which adds its digit to 16, so "local_3" or
                // "Local-3" gives 19.
                Group g = m.Groups[i];
                if (g.Success)
                {
                    // 16-23(Local_use_0-7)
                    if (i < (int)Syslog.DisplayedFacility.Local_use_0 + 1)
                        ret = i - 1;
                    else
                        ret = (i - 1) + int.Parse(m.Groups["level"].Value);
                    break;
                }
            }
            // Reached when nothing matched, for example a near spelling such as "kernal", since
            // the pattern is anchored. Debug builds stop at the assertion first, and then
            // ArgumentException is thrown.
            if (ret == int.MinValue)
            {
                Debug.Assert(false, "Facility が不正です。", s);
                throw new ArgumentException("Facility が不正です。", "s");
            }
            return (Facility)ret;
        }

        /// <summary>
        /// Severityの文字列表記からSeverityの値を取得します。
        /// </summary>
        /// <param name="s">文字列表記</param>
        /// <returns>値</returns>
        public static Severity ParseSeverity(string s)
        {
            int ret = int.MinValue;
            Match m = SeverityRegex.Match(s);
            // Same scan as ParseFacility over eight groups, so group n gives severity n-1.
            // "Panic", "emerg" and "Emergency" all land in group 1 and give 0, and "Informational"
            // gives 6.
            for (int i = 1; i < m.Groups.Count; i++)
            {
                Group g = m.Groups[i];
                if (g.Success)
                {
                    ret = i - 1;
                    break;
                }
            }
            if (ret == int.MinValue)
            {
                Debug.Assert(false, "Severity が不正です。", s);
                throw new ArgumentException("Severity が不正です。", "s");
            }

            return (Severity)ret;
        }

        /// <summary>
        /// 指定したFacilityの正式名称を文字列で取得します。
        /// </summary>
        /// <param name="facility">Facility</param>
        /// <returns>文字列表記</returns>
        public static string ToString(Facility facility)
        {
            // Gives the Facility enum's own name, such as Cron for 9. A number with no member
            // makes Enum.GetName return null.
            return Enum.GetName(typeof(Facility), facility);
        }

        /// <summary>
        /// 指定したFacilityを文字列で取得します。
        /// </summary>
        /// <param name="facility">
        /// Facility値
        /// </param>
        /// <param name="verbose">
        /// 正式名称(false)か表示名(true)のどちらか
        /// </param>
        /// <returns>表示名</returns>
        public static string ToString(Facility facility, bool verbose)
        {
            // Enum.GetName looks the value up by its number in DisplayedFacility, so verbose
            // output relies on both enums keeping the same order; Local_2 (18) becomes
            // Local_use_2.
            if (!verbose)
                return ToString(facility);
            else
                return Enum.GetName(typeof(DisplayedFacility), facility);
        }

        /// <summary>
        /// 指定したSeverityの正式名称を文字列で取得します。
        /// </summary>
        /// <param name="severity">Severity</param>
        /// <returns>文字列表記</returns>
        public static string ToString(Severity severity)
        {
            return Enum.GetName(typeof(Severity), severity);
        }

        /// <summary>
        /// 指定したSeverity値を文字列で取得します。
        /// </summary>
        /// <param name="severity">Severity値</param>
        /// <param name="verbose">正式名称(false)か表示名(true)のどちらか</param>
        /// <returns>表示名</returns>
        public static string ToString(Severity severity, bool verbose)
        {
            // Uses the same number-based lookup in DisplayedSeverity, so Err (3) becomes Error and
            // Info (6) becomes Informational.
            if (!verbose)
                return ToString(severity);
            else
                return Enum.GetName(typeof(DisplayedSeverity), severity);
        }

        #endregion

        #region " Protected メソッド実装 "
        #endregion

        #region " Private メソッド実装 "
        #endregion

        #region " static メソッド実装 "
        #endregion
    }
}
