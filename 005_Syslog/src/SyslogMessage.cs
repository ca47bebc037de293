/*
 * Parses a syslog line into priority, timestamp, host, tag and content, and rebuilds the line with
 * ToString or ToByteArray. Init runs one regex of optional PRI, timestamp and host pieces followed
 * by a catch-all MSG part. It then picks a branch by which pieces matched and assigns each value
 * through its property, whose setter checks it. Missing pieces are filled in: the current time cut
 * to whole seconds, a host name from the sender address, and Facility User with Severity Notice.
 * Priority is stored as facility and severity and recombined on read; ToString caps output at 1024
 * characters and ToByteArray at 1024 bytes.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Globalization;

namespace Syslog
{
    /// <summary>
    /// Syslogメッセージに関する情報を格納するクラスです。
    /// </summary>
    [Serializable()]
    public class SyslogMessage : ICloneable
    {
        #region " 定数 定義 "

        // Priority部分を取得する正規表現の文字列
        private const string PriorityRegexPattern = @"
                \A<                                     # 文字列の先頭に < がある
                    (?<PRI>                             # 優先度を PRI にキャプチャする
                        (?!0[0-9])                      # 先頭に 0 が付くことはない
                        ([0-9]{1,2}|1[0-8][0-9]|19[01]) # 3桁の数字 : 最大 191 まで
                    )
                >                                       # 最後に > がある";

        // TimeStamp部分を取得する正規表現の文字列
        private const string TimeStampRegexPattern = @"
                (?=[JFMASOND])                                          # 先頭が月の名前の一部の場合
                (?<TimeStamp>                                           # タイムスタンプを TimeStamp にキャプチャする
                    (Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)   # 月の名前の一致する
                    \                                                   # スペースが1つ入る
                    (\ [1-9]|[12][0-9]|3[01])                           # 1日から31日まで : 一桁の場合は先頭にスペースがもう1つ付く
                    \                                                   # スペースが1つ入る
                    ([01][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]            # 時刻 : 00:00:00 から 23:59:59 まで
                )";

        // HostAddress部分を取得する正規表現の文字列
        private const string HostAddressPattern = @"
                (?<Host>                                                        # ホスト名を Host にキャプチャする
                    (?=[a-zA-Z0-9:])                                            # 先頭がホスト名に使える文字/数字/IPv6省略記号:の場合
                    (                                                           # ホスト名/IPv4アドレス/IPv6アドレスのいずれかをマッチ
                        ([a-zA-z]([-a-zA-Z0-9]{0,61}[a-zA-Z0-9])?)              # ホスト名: 英文字->英数字とハイフン->英数字/63文字以下
                    |
                        (22[0-3]|2[01][0-9]|10[0-9]|1?[0-9][0-9]|[1-9])         # IPv4アドレス: クラスC(223.*)以下とマッチ
                        (                                                       #               先頭が0の場合はマッチしない
                            \.                                                  #               .で区切られる
                            (25[0-5]|2[0-4][0-9]|10[0-9]|1?[1-9][0-9]|[1-9])    #               1から255の間の数値が
                        ){3}                                                    #               3回繰り返される
                    |
                        ([:.a-fA-F0-9]{2,39})                                   # IPv6アドレス: 簡易マッチ/すべてにマッチする
                    )
                )";

        // MSG部分を取得する正規表現の文字列
        //   MSGに含まれる文字が NUL NL CR' ' :
        //   もあるが UNICODE( utf-8 ) 化対応のため、GraphicCharacter:\p{L}\p{N}\p{P}\p{S}
        //   を拡張して Control( unassigned ) \p{Cn} を除いた \P{Cn} にしている。
        private const string MessagePattern = @"
                (?>
                    (?<MSG>             # メッセージ部分を MSG にキャプチャする
                        \P{Cn}*         # 未割り当てコード以外のすべてとマッチする
                    )
                )\z                     # 文字列の末尾までマッチする";

        // Syslog全体を取得する正規表現の文字列
        private const string SyslogPattern = @"
                (?>
                    (                                       # 有効なPRIヘッダがない場合もある" + PriorityRegexPattern + @"
                        (?>
                            (                               # 有効なタイムスタンプがない場合もある" + TimeStampRegexPattern + @"
                                \                           # タイムスタンプとホスト名の間にスペースが1つ
                                (                           # 有効なホスト名がない場合もある" + HostAddressPattern + @"
                                    \                       # ホスト名のあとにスペースが1つ
                                )?
                            )?
                        )
                    )?
                )" + MessagePattern + @"                    # その他すべてをメッセージ部分としてマッチする";

        // RegexOptions UNICODE, EXPLICIT_CAPTURE
        private const RegexOptions RegexOptionGroup = RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;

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

        // Facility(施設) / Severity(重要度)
        private Facility facility = Syslog.Facility.User;
        /// <summary>
        /// These are the defaults when the text has no PRI: User (1) and Notice (5), which give
        /// Priority 13 and PRI "&lt;13&gt;". Inside this class Facility and Severity are int
        /// properties, so the enum types carry the Syslog prefix.
        /// </summary>
        private Severity severity = Syslog.Severity.Notice;

        /// <summary>
        /// PRI
        /// </summary>
        public string PRI
        {
            get
            {
                // Rebuilt from the current parts on each read, for example "<13>".
                return "<" + Priority + ">";
            }
        }

        /// <summary>
        /// HEADER
        /// </summary>
        public string HEADER
        {
            get
            {
                // Timestamp in syslog form, one space, then the host name, as in "Jan 10 08:00:00
                // web1".
                return GetTimeStamp() + " " + Hostname;
            }
        }

        /// <summary>
        /// MSG
        /// </summary>
        public string MSG
        {
            get
            {
                // TAG and CONTENT are joined with nothing between them, because CONTENT keeps the
                // separator that followed the tag: "app" + " started".
                return TAG + CONTENT;
            }
        }

        /// <summary>
        /// 優先度
        /// </summary>
        public int Priority
        {
            // Facility 1 with severity 5 gives 1*8+5 = 13. The largest value the PRI pattern
            // accepts, 191, is 23*8+7.
            get { return (Facility * 8) + Severity; }
            set
            {
                // Shifting right by three divides by 8: 13 >> 3 = 1, and 13 - 1*8 = 5 is left for
                // Severity. Facility must be set first, because the next line reads it back.
                Facility = value >> 3;
                Severity = value - Facility * 8;
            }
        }

        /// <summary>
        /// ファシリティ値
        /// </summary>
        public int Facility
        {
            // A stored value outside 0 to 23 reads as User (1), so Priority and PRI always show a
            // facility in range.
            get { return (0 <= (int)facility && (int)facility <= 23) ? (int)facility : ((int)Syslog.Facility.User); }
            set { facility = (Facility)value; }
        }

        /// <summary>
        /// 重要度値
        /// </summary>
        public int Severity
        {
            // Likewise, a stored severity outside 0 to 7 reads as Notice (5).
            get { return (0 <= (int)severity && (int)severity <= 7) ? (int)severity : ((int)Syslog.Severity.Notice); }
            set { severity = (Severity)value; }
        }

        /// <summary>
        /// Formatting with "s" and parsing back drops the fraction of a second, leaving whole
        /// seconds, which is all a syslog timestamp can show.
        /// </summary>
        private DateTime timestamp = DateTime.Parse(DateTime.Now.ToString("s"));
        /// <summary>
        /// 日時
        /// </summary>
        public DateTime TimeStamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        /// <summary>
        /// Starts as the local machine name, so a message made with the default constructor names
        /// this host.
        /// </summary>
        private string hostname = Dns.GetHostName();
        /// <summary>
        /// ホスト名
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// host 値がnullです。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// host 値が不正な形式です。
        /// </exception>
        public string Hostname
        {
            get
            {
                return hostname;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Hostname");

                // Hostnameが'':NullStringの場合はLookup処理を行い、
                // IPAddressの場合はHostnameに変換する。
                string host = value;
                // An empty value goes through LookupHostname, which returns the local machine name
                // for empty input.
                if (host == string.Empty)
                    host = LookupHostname(value);

                // A value that doesn't fit the host pattern leaves the current name unchanged and
                // throws ArgumentException.
                Regex re = new Regex(HostAddressPattern, RegexOptionGroup);
                if (re.IsMatch(host))
                    hostname = host;
                else
                    throw new ArgumentException("ホスト名として利用できません", "Hostname");
            }
        }

        private string tag = String.Empty;
        /// <summary>
        /// TAGフィールド値
        /// </summary>
        public string TAG
        {
            get
            {
                return tag;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("TAG");

                // TAG is 0 to 32 ASCII letters or digits, and an empty string is allowed. Anything
                // else, such as a colon, a space or a 33rd character, throws and keeps the old
                // value.
                Regex re = new Regex(@"^(?<TAG>[0-9a-zA-Z]{0,32})$", RegexOptionGroup);
                Match m = re.Match(value);
                if (m.Success)
                    tag = m.Groups["TAG"].Value;
                else
                    throw new ArgumentOutOfRangeException("TAG", value, "No Match.");
            }
        }

        /// <summary>
        /// CONTENTフィールド値
        /// </summary>
        public string CONTENT
        {
            get
            {
                return content;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("CONTENT");

                // Any text passes unless it holds a code point of the unassigned Unicode category
                // Cn.
                Regex re = new Regex(@"^(?<Content>\P{Cn}*)$", RegexOptionGroup);
                Match m = re.Match(value);
                if (m.Success)
                    content = m.Groups["Content"].Value;
                else
                    throw new ArgumentOutOfRangeException("Content", value, "No Match.");
            }
        }

        private string content = String.Empty;
        #endregion

        #region " プロパティ実装 "
        #endregion

        #region " インターフェイス実装 "
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        #region " Event handler実装 "
        #endregion

        #region " Constractor/Destructor "

        /// <summary>
        /// SyslogMessageオブジェクトを初期化します。
        /// </summary>
        public SyslogMessage()
        {
        }

        /// <summary>
        /// Syslogパケット情報を指定してSyslogMessageオブジェクトを初期化します。
        /// </summary>
        /// <param name="packet">Syslog受信に関するネットワークパケット情報</param>
        /// <see cref="SyslogMessage(string,string)"/>
        public SyslogMessage(SyslogPacket packet)
        {
            // A packet with no data is parsed as empty text, which lands in Init's last branch
            // with the default priority and the current time.
            if (packet == null)
                throw new ArgumentNullException("packet");

            string packetString;
            if (packet.PacketData != null)
                packetString = packet.GetPacketString();
            else
                packetString = string.Empty;
            // The sender address, as text, is what LookupHostname resolves when the message
            // carries no host. Without an endpoint, the local machine name is used.
            if (packet.RemoteEndPoint != null)
                Init(packetString, packet.RemoteEndPoint.Address.ToString());
            else
                Init(packetString, null);
        }

        /// <summary>
        /// Syslogメッセージ原本および送信元を指定してSyslogMessageオブジェクトを初期化します。
        /// </summary>
        /// <param name="packetData">
        /// Syslog受信メッセージ文字列を表す<see cref="string"/>。
        /// </param>
        /// <param name="remoteHost">Syslog送信元</param>
        /// <exception cref="ArgumentNullException">
        /// packetData についてnullを指定しました。
        /// </exception>
        internal SyslogMessage(string packetData, string remoteHost)
        {
            if (packetData == null)
                throw new ArgumentNullException("packet");

            Init(packetData, remoteHost);
        }

        /// <summary>
        /// Called only from constructors. Every value goes through its property or Set method, so a
        /// failed check there comes out as an exception from the constructor.
        /// </summary>
        private void Init(string packetData, string remoteHost)
        {
            if (packetData == null)
                throw new ArgumentNullException("packetData");

            // Every header piece is optional and MSG takes whatever is left, down to an empty
            // string, so the named groups that succeeded tell how much header was present. Atomic
            // groups keep a half-matched header from being retried. The host piece sits inside the
            // timestamp piece, so a host is only found after a timestamp.
            Match m = SyslogRegex.Match(packetData);
            Group pri = m.Groups["PRI"];
            Group timeStamp = m.Groups["TimeStamp"];
            Group host = m.Groups["Host"];
            Group msg = m.Groups["MSG"];

            // With a full header, as in "<13>Jan 10 08:00:00 web1 app started", this gives
            // Priority 13, the timestamp from the text and host "web1". SetMSG then splits "app
            // started" into TAG "app" and CONTENT " started".
            if (pri.Success && timeStamp.Success && host.Success)
            {
                this.Priority = Int32.Parse(pri.Value);
                SetTimeStamp(timeStamp.Value);
                this.Hostname = host.Value;
                SetMSG(msg.Value);
            }
            else if (pri.Success && timeStamp.Success && !host.Success)
            {
                // PRI and timestamp but no host: the host comes from the sender, and all of MSG
                // becomes CONTENT with TAG left empty.
                this.Priority = Int32.Parse(pri.Value);
                SetTimeStamp(timeStamp.Value);
                this.Hostname = LookupHostname(remoteHost);
                this.CONTENT = msg.Value;
            }
            else if (pri.Success && !timeStamp.Success && !host.Success)
            {
                // PRI only: the receive time stands in for the missing timestamp.
                this.Priority = Int32.Parse(pri.Value);
                this.TimeStamp = DateTime.Parse(DateTime.Now.ToString("s"));
                this.Hostname = LookupHostname(remoteHost);
                this.CONTENT = msg.Value;
            }
            else
            {
                // No valid PRI at the start: the text becomes CONTENT, and Facility and Severity
                // keep their defaults.
                this.TimeStamp = DateTime.Parse(DateTime.Now.ToString("s"));
                this.Hostname = LookupHostname(remoteHost);
                this.CONTENT = msg.Value;
            }
        }

        #endregion

        #region " Public メソッド実装 "

        // 正規表現オブジェクト
        private static Regex SyslogRegex = new Regex(SyslogPattern, RegexOptionGroup);

        /// <summary>
        /// 指定したArrayListを解析しSyslogMessageオブジェクト初期化に必要な値を取得します。
        /// </summary>
        /// <param name="packetData">
        /// Syslog受信メッセージを含むバイト配列。
        /// </param>
        /// <returns>Syslogメッセージ情報オブジェクト<see cref="SyslogMessage"/></returns>
        /// <exception cref="ArgumentNullException">
        /// packetData についてnullを指定しました。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// packetData を正しく解釈できません。
        /// </exception>
        /// <example>
        ///		<code>
        ///			SyslogMessage msg = SyslogMessage.Parse("&lt;14&gt;Apr  9 12:22:38 myhost.example.com myapp: ok.");
        ///		</code>
        /// </example>
        public static SyslogMessage Parse(string packetData)
        {
            // A null sender makes LookupHostname fall back to the local machine name when the text
            // has no host.
            return Parse(packetData, null);
        }

        /// <summary>
        /// 指定したArrayListを解析しSyslogMessageオブジェクト初期化に必要な値を取得します。
        /// </summary>
        /// <param name="packetData">
        /// Syslog受信メッセージを含むバイト配列。
        /// </param>
        /// <param name="encoding">
        /// packetDataのエンコードで使用されるEncodingオブジェクト。
        /// </param>
        /// <returns>Syslogメッセージ情報オブジェクト<see cref="SyslogMessage"/></returns>
        /// <exception cref="ArgumentNullException">
        /// packetData についてnullを指定しました。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// packetData を正しく解釈できません。
        /// </exception>
        /// <example>
        ///		<code>
        ///			SyslogMessage msg = SyslogMessage.Parse("&lt;14&gt;Apr  9 12:22:38 myhost.example.com myapp: ok.");
        ///		</code>
        /// </example>
        public static SyslogMessage Parse(byte[] packetData, Encoding encoding)
        {
            // The local machine name is passed as the sender. It isn't an address, so
            // LookupHostname takes its FormatException path and keeps the name as given when it
            // starts with a valid label.
            return Parse(packetData, Dns.GetHostName(), encoding);
        }

        /// <summary>
        /// 指定したArrayListを解析しSyslogMessageオブジェクト初期化に必要な値を取得します。
        /// </summary>
        /// <param name="packetData">
        /// Syslog受信パケット内容を表す<see cref="string"/>。
        /// </param>
        /// <param name="remoteHost">Syslog送信元</param>
        /// <returns>Syslogメッセージ情報オブジェクト<see cref="SyslogMessage"/></returns>
        /// <exception cref="ArgumentNullException">
        /// packetDataについてnullを指定しました。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// packetDataを正しく解釈できません。
        /// </exception>
        /// <example>
        ///		<code>
        ///			SyslogMessage msg = SyslogMessage.Parse("&lt;14&gt;Apr  9 12:22:38 myhost.example.com myapp: ok.");
        ///		</code>
        /// </example>
        public static SyslogMessage Parse(string packetData, string remoteHost)
        {
            return new SyslogMessage(packetData, remoteHost);
        }

        /// <summary>
        /// 指定したArrayListを解析しSyslogMessageオブジェクト初期化に必要な値を取得します。
        /// </summary>
        /// <param name="packetData">
        /// Syslog受信メッセージを含むバイト配列。
        /// </param>
        /// <param name="remoteHost">Syslog送信元</param>
        /// <param name="encoding">
        /// packetDataのエンコードで使用されるEncodingオブジェクト。
        /// </param>
        /// <returns>Syslogメッセージ情報オブジェクト<see cref="SyslogMessage"/></returns>
        /// <exception cref="ArgumentNullException">
        /// packetDataについてnullを指定しました。
        /// </exception>
        /// <exception cref="ArgumentException">
        /// packetDataを正しく解釈できません。
        /// </exception>
        /// <example>
        ///		<code>
        ///			SyslogMessage msg = SyslogMessage.Parse("&lt;14&gt;Apr  9 12:22:38 myhost.example.com myapp: ok.");
        ///		</code>
        /// </example>
        public static SyslogMessage Parse(byte[] packetData, string remoteHost, Encoding encoding)
        {
            // Without an encoding, the bytes are decoded as EUC-JP.
            if (encoding != null)
                return Parse(encoding.GetString(packetData), remoteHost);
            else
                // 漢字コードはEUC-JPを使用します。
                return Parse(Encoding.GetEncoding("euc-jp").GetString(packetData), remoteHost);
        }

        /// <summary>
        /// 指定した日時を取得します。
        /// </summary>
        /// <returns>日時(例:"Jan  8 22:01:34")</returns>
        public string GetTimeStamp()
        {
            // Days 1 to 9 get two spaces so the field keeps a fixed width, as in "Jan  8 22:01:34"
            // against "Jan 18 22:01:34". InvariantInfo keeps English month names whatever the
            // thread culture.
            return (TimeStamp.Day < 10)
                ? TimeStamp.ToString("MMM  d HH:mm:ss", DateTimeFormatInfo.InvariantInfo)
                : TimeStamp.ToString("MMM dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// 日時設定を行います。
        /// </summary>
        /// <param name="timeStamp">日時(例:"Jan  8 22:01:34")</param>
        public void SetTimeStamp(string timeStamp)
        {
            // Null or empty input leaves the timestamp as it was. The format has a single d, and
            // AllowInnerWhite lets the extra space before a one-digit day through, so "Jan  8 ..."
            // and "Jan 18 ..." both parse. The text carries no year.
            if (timeStamp != null && timeStamp != "")
                this.TimeStamp = DateTime.ParseExact(
                    timeStamp,
                    "MMM d HH:mm:ss",
                    System.Globalization.DateTimeFormatInfo.InvariantInfo,
                    DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite);
        }

        /// <summary>
        /// メッセージ内容(=MSG部:TAG+CONTENT)の設定を行います。
        /// </summary>
        /// <param name="msg">メッセージ内容文字列</param>
        public void SetMSG(string msg)
        {
            // Null or empty input clears both parts.
            if (msg != null && msg != string.Empty)
            {
                // The atomic group takes the longest run of up to 32 letters and digits as TAG and
                // gives none of it back, so CONTENT starts at the first other character. Text
                // starting with a space or colon gets an empty TAG. A run of 40 letters gives a
                // 32-character TAG and an 8-character CONTENT.
                Regex re = new Regex(@"^(?>(?<TAG>[0-9a-zA-Z]{0,32}))(?<CONTENT>\P{Cn}*)", RegexOptionGroup);
                Match m = re.Match(msg);
                TAG = m.Groups["TAG"].Value;
                CONTENT = m.Groups["CONTENT"].Value;
            }
            else
            {
                TAG = string.Empty;
                CONTENT = string.Empty;
            }
        }

        /// <summary>
        /// Byte配列形式のSyslogメッセージを作成します。
        /// byte配列変換では、エンコードにDefaultEncoding、文字制限数として1024byteを適用しています。
        /// </summary>
        public virtual byte[] ToByteArray()
        {
            return ToByteArray(null);
        }

        /// <summary>
        /// 指定したエンコードでバイト配列にSyslogメッセージを出力します。
        /// 文字制限数として1024byteを適用しています。
        /// </summary>
        /// <param name="encoding">バイト配列に変換する際のEncodingオブジェクト</param>
        public virtual byte[] ToByteArray(Encoding encoding)
        {
            return ToByteArray(encoding, true);
        }

        /// <summary>
        /// 指定したエンコードでバイト配列にSyslogメッセージを出力します。
        /// </summary>
        /// <param name="encoding">バイト配列に変換する際のEncodingオブジェクト</param>
        /// <param name="lengthLimit">SyslogのlengthLimit指針に基づいて切り詰めを行う場合はtrue</param>
        public virtual byte[] ToByteArray(Encoding encoding, bool lengthLimit)
        {
            Encoding encode = encoding;
            // A null encoding falls back to Config.DefaultEncoding.GetDefaultEncoding(), which the
            // parameterless overload relies on.
            if (encode == null)
                encode = Config.DefaultEncoding.GetDefaultEncoding();

            // ToString() here is the length-limited form, so the text is at most 1024 characters
            // before encoding.
            byte[] byte_packet = encode.GetBytes(ToString());
            if (lengthLimit)
            {
                // "パケットとしての長さ"は決められていないが、多くのsyslogdでは1024バイトが指針となっている。
                int length = byte_packet.Length;
                // The byte limit matters for multi-byte encodings: 600 characters at two bytes
                // each make 1200 bytes, and keeping the first 1024 bytes leaves 512 characters.
                if (length > 1024)
                {
                    length = 1024;
                    // The first 1024 bytes are decoded and encoded again instead of sliced, so the
                    // result is rebuilt from the decoded characters. The decoder is not flushed, so
                    // a character cut at the end is dropped rather than replaced.
                    char[] char_packet = new char[encode.GetMaxCharCount(length)];
                    int char_length = encode.GetDecoder().GetChars(byte_packet, 0, length, char_packet, 0, false);
                    // byte配列を再度全体取得してしまう。
                    return encode.GetBytes(char_packet, 0, char_length);
                }
            }
            return byte_packet;
        }

        /// <summary>
        /// Syslogメッセージを作成します。
        /// </summary>
        /// <returns>Syslogメッセージ</returns>
        public override string ToString()
        {
            // This override always applies the 1024-character limit.
            return ToString(true);
        }

        /// <summary>
        /// Syslogメッセージを作成します。
        /// </summary>
        /// <param name="lengthLimit">SyslogのlengthLimit指針に基づいて切り詰めを行う場合はtrue</param>
        /// <returns></returns>
        public virtual string ToString(bool lengthLimit)
        {
            // Built as PRI + HEADER + space + MSG: "<13>" + "Jan 10 08:00:00 web1" + " " + "app
            // started".
            System.Text.StringBuilder msg = new System.Text.StringBuilder(1024);
            msg.Append(PRI);
            msg.Append(HEADER);
            msg.Append(' ');
            msg.Append(MSG);

            // The cut counts UTF-16 characters, not bytes, and may fall inside the message.
            if (lengthLimit && (msg.Length > 1024))
                return msg.ToString(0, 1024);
            else
                return msg.ToString();
        }

        /// <summary>
        /// 現在のインスタンスを複製します。
        /// </summary>
        /// <returns>現在のインスタンスとは個別に操作可能な構成・同一の値を持つインスタンス</returns>
        public virtual SyslogMessage Clone()
        {
            // A memberwise copy is enough because every field is a string, an enum or a DateTime,
            // so setting values on the copy doesn't touch the original.
            return (SyslogMessage)MemberwiseClone();
        }
        #endregion

        #region " Protected メソッド実装 "
        #endregion

        #region " Private メソッド実装 "

        /// <summary>
        /// ホスト名を取得します。
        /// </summary>
        /// <param name="host">IPアドレスまたはホスト名。</param>
        /// <returns>ホスト名</returns>
        /// <exception cref="ArgumentException">
        /// hostで利用できない文字(またはドメインレベルが64文字以上)が指定されました。
        /// </exception>
        private string LookupHostname(string host)
        {
            // Null or empty input gives the local machine name.
            if (host != null && host != string.Empty)
            {
                try
                {
                    // Dns.GetHostByAddress throws FormatException when the text isn't an IP
                    // address and SocketException when the lookup fails; both cases are handled
                    // below.
                    IPHostEntry lookup = Dns.GetHostByAddress(host);
                    // Only the first label of the resolved name is kept, e.g. "myhost.example.com"
                    // gives "myhost"; a name without a dot is kept whole.
                    Regex re = new Regex(@"^(?>(?<Host>[a-zA-Z]([-a-zA-Z0-9]{0,61}[a-zA-Z0-9])?))(\.|$)", RegexOptionGroup);
                    Match m = re.Match(lookup.HostName);
                    if (m.Success)
                        return m.Groups["Host"].Value;
                    // A resolved name whose first label fails the pattern gives back the address
                    // text itself.
                    return host;
                }
                catch (FormatException)
                {
                    // The value was a name, not an address. It is returned unchanged when it
                    // starts with a letter and a valid label; otherwise ArgumentException is
                    // thrown.
                    Regex re = new Regex(@"^(?>(?<Host>[a-zA-Z]([-a-zA-Z0-9]{0,61}[a-zA-Z0-9])?))", RegexOptionGroup);
                    if (re.IsMatch(host))
                        return host;
                    throw new ArgumentException("ホスト名に長さまたは利用できない文字が含まれています。", "host");
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // A failed lookup keeps the address text as the host name.
                    return host;
                }
            }
            else
                return Dns.GetHostName();
        }

        #endregion

        #region " static メソッド実装 "
        #endregion
    }
}
