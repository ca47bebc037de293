/*
 * Forwards each received syslog message over UDP to one or more other hosts, and also holds an
 * installer that registers an event log source and sets registry values for it. The forwarder's
 * constructor reads the attributes of a `forward` XML element into a Hashtable, then checks and
 * stores the destination, source endpoint, encoding and size limit. `Open` binds a `UdpClient` to
 * the source endpoint. `WriteSyslog` sends only after that, encoding the message once and sending
 * a possibly truncated copy to each destination. `Close` and `Dispose` release the client.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;

namespace Syslog.Collector.Writer
{

    /// <summary>
    /// 受信した Syslog データを別のマシンへ転送します
    /// </summary>
    public class SimpleSyslogForwarder : ISyslogWriter
    {
        /// <summary>
        /// These key names are matched against the attribute names of the `forward` element
        /// returned by `GetCustomSettingNode`.
        /// </summary>
        private const string DisplayName = "Simple Syslog Forwarder";
        private const string ConfigForwardKey = "forward";
        private const string ConfigDestAddressKey = "destinationAddress";
        private const string ConfigDestPortKey = "destinationPort";
        private const string ConfigSourceAddressKey = "sourceAddress";
        private const string ConfigSourcePortKey = "sourcePort";
        private const string ConfigEncodingKey = "encoding";
        private const string ConfigMaxForwardingSizeKey = "sizeLimit";


        private const string DefaultLocalAddress = "0.0.0.0";
        private const int DefaultSyslogPort = 514;
        private const int DefaultLocalPort = 514 * 100; //: ローカルポートが 514 だとエラーが生じることがある
        private const int DefaultMaxForwardingSize = 1024;

        /// <summary>
        /// Null until `Open` runs and again after `Dispose`; `WriteSyslog` sends nothing while it
        /// is null.
        /// </summary>
        private UdpClient Forward = null;
        /// <summary>
        /// May hold several hosts separated by commas, for example "hostA, hostB"; `WriteSyslog`
        /// splits, trims and sends to each one in turn.
        /// </summary>
        private String DestAddress = String.Empty;
        private int DestPort = DefaultSyslogPort;
        private IPEndPoint LocalEP = null;

        private Encoding encode = Encoding.GetEncoding("euc-jp");

        /// <summary>
        /// Byte limit per forwarded packet; 0 means the whole encoded message is sent.
        /// </summary>
        private int MaxForwardingSize = DefaultMaxForwardingSize;

        /// <summary>
        /// `setting` must be an XML string whose root is a `forward` element; without that element,
        /// or without a non-empty `destinationAddress` attribute, the constructor throws
        /// `ArgumentException`.
        /// </summary>
        public SimpleSyslogForwarder(string setting)
        {
            String localAddress = DefaultLocalAddress;
            int localPort = DefaultLocalPort;

            Hashtable settings = GetCustomSettingNode(setting);
            if (settings != null)
            {
                // 一つでも指定があれば初期化を開始する
                if (!settings.Contains(ConfigDestAddressKey))
                    throw new ArgumentException("転送先ホストが指定されていません", "DestAddress");

                DestAddress = settings[ConfigDestAddressKey].ToString();
                if (DestAddress == String.Empty)
                    throw new ArgumentException("転送先ホストが指定されていません", "DestAddress");

                // 転送先ポート
                if (settings.Contains(ConfigDestPortKey))
                {
                    try
                    {
                        // If parsing fails, the assert fires only in debug builds and `DestPort`
                        // keeps its previous value of 514.
                        DestPort = int.Parse(settings[ConfigDestPortKey].ToString());
                    }
                    catch (FormatException ex)
                    {
                        Debug.Assert(false, "接続先ポート番号が不正な値です", ex.ToString());
                    }

                    // Port range check; an out-of-range value such as 70000 throws
                    // `ArgumentOutOfRangeException`.
                    if (DestPort < 0 || DestPort > 65535)
                        throw new ArgumentOutOfRangeException("DestPort", DestPort, "転送先ポート番号が不正な値です。");
                }

                // 送信元アドレス
                if (settings.Contains(ConfigSourceAddressKey))
                {
                    localAddress = settings[ConfigSourceAddressKey].ToString();
                    if (localAddress == String.Empty)
                        localAddress = DefaultLocalAddress;
                }

                // 送信元ポート
                if (settings.Contains(ConfigSourcePortKey))
                {
                    try
                    {
                        localPort = int.Parse(settings[ConfigSourcePortKey].ToString());
                    }
                    catch (FormatException ex)
                    {
                        Debug.Assert(false, "送信元ポート番号が不正な値です", ex.ToString());
                    }

                    if (localPort < 0 || localPort > 65535)
                        throw new ArgumentOutOfRangeException("LocalPort", localPort, "送信元ポート番号が不正な値です。");
                }

                // エンコーディング
                if (settings.Contains(ConfigEncodingKey))
                {
                    try
                    {
                        // An unknown encoding name is traced and leaves the euc-jp default in
                        // place.
                        encode = Encoding.GetEncoding(settings[ConfigEncodingKey].ToString());
                    }
                    catch (ArgumentException ex)
                    {
                        Debug.Assert(false, "不明な文字エンコーディングが指定されています。", ex.ToString());
                        Trace.WriteLine("不明な文字エンコーディングが指定されています。", typeof(SimpleSyslogForwarder).ToString());
                        Trace.Indent();
                        Trace.WriteLine(ex, typeof(SimpleSyslogForwarder).ToString());
                        Trace.Unindent();
                    }
                }

                // 最大転送サイズ
                if (settings.Contains(ConfigMaxForwardingSizeKey))
                {
                    try
                    {
                        // Worked values for the limit: "500" becomes 1024, "-5" also becomes 1024,
                        // "0" stays 0 (unlimited), and "4096" stays 4096. A parse failure leaves
                        // 1024.
                        MaxForwardingSize = int.Parse(settings[ConfigMaxForwardingSizeKey].ToString());
                    }
                    catch (FormatException ex)
                    {
                        Debug.Assert(false, "最大転送サイズが不正な値です。", ex.ToString());
                    }

                    // 1KB 以下だった場合は強制的に 1KB とする
                    if (MaxForwardingSize < DefaultMaxForwardingSize && MaxForwardingSize != 0)
                        MaxForwardingSize = DefaultMaxForwardingSize;
                }


                // The endpoint is only built here; the socket is bound later in `Open`.
                // `IPAddress.Parse` throws if the source address is not a literal IP.
                LocalEP = new IPEndPoint(IPAddress.Parse(localAddress), localPort);
            }
            else
                throw new ArgumentException("転送先ホストが指定されていません");
        }

        #region ISyslogWriter メンバ

        /// <summary>
        /// Calling `Open` again closes the existing client before binding a new one, so the same
        /// local port is not bound twice by this instance.
        /// </summary>
        public void Open()
        {
            if (Forward != null)
            {
                Forward.Close();
                Forward = null;
            }
            Forward = new UdpClient(LocalEP);
        }

        /// <summary>
        /// Nothing to flush: each datagram is sent immediately by `WriteSyslog`.
        /// </summary>
        public void Flush()
        {
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// The message is encoded once, outside the loop, and the same bytes go to every
        /// destination. A send failure to one host is traced and the loop moves on to the next
        /// host.
        /// </summary>
        public void WriteSyslog(SyslogInfo message)
        {
            if (Forward != null)
            {
                byte[] bMessage = encode.GetBytes(message.Message.ToString());
                int fwdLength;
                // An address list such as "a,,b" yields an empty entry, which the trim check below
                // skips.
                foreach (string dest in DestAddress.Split(','))
                {
                    if (dest.Trim() != String.Empty)
                    {
                        try
                        {
                            // MaxForwardingSize が 0 だったら無限大に転送
                            fwdLength = bMessage.Length;
                            // Example: a 1500-byte encoded message with a 1024 limit sends only
                            // the first 1024 bytes.
                            if (MaxForwardingSize != 0 && fwdLength > MaxForwardingSize)
                                fwdLength = MaxForwardingSize;

                            Forward.Send(bMessage, fwdLength, dest.Trim(), DestPort);
                        }
                        catch (SocketException ex)
                        {
                            Debug.Assert(false, "Syslog パケットを転送できませんでした", ex.ToString());
                            Trace.WriteLine(String.Format("{0} へ転送できませんでした。", dest.Trim()),
                                typeof(SimpleSyslogForwarder).ToString());
                            Trace.Indent();
                            Trace.WriteLine(ex, typeof(SimpleSyslogForwarder).ToString());
                            Trace.Unindent();
                        }
                    }
                }
            }
        }

        public string Name
        {
            get { return DisplayName; }
        }

        /// <summary>
        /// Exceptions from closing the socket are swallowed, so `Close` and `Dispose` can be called
        /// repeatedly without throwing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Forward != null)
                {
                    Forward.Close();
                    Forward = null;
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// XML からカスタムの設定ノードを取得します
        /// </summary>
        private Hashtable GetCustomSettingNode(string setting)
        {
            // `LoadXml` throws `XmlException` on malformed input; the constructor does not catch
            // it.
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(setting);

            if (xml.HasChildNodes)
            {
                foreach (XmlNode node in xml.ChildNodes)
                {
                    // Only top-level nodes are checked, so the `forward` element must be the
                    // document's root.
                    if (node.NodeType == XmlNodeType.Element &&
                        node.LocalName == ConfigForwardKey)
                    {
                        // `SingleTagSectionHandler` returns the element's attributes as name/value
                        // pairs, which is why the constructor looks options up by attribute name.
                        return (System.Collections.Hashtable) new SingleTagSectionHandler().Create(null, null, node);
                    }
                }
            }
            // A null here makes the constructor throw, because no destination can be known.
            return null;
        }
    }

    /// <summary>
    /// Syslogファイルライタのインストールをサポートするインストーラクラスです
    /// </summary>
    [System.ComponentModel.RunInstallerAttribute(true)]
    public class SyslogEventLogInstaller : System.Configuration.Install.Installer
    {
        // Retention ではなく Retract とすると "破壊的な値が格納されています。" とエラーが出て、
        // インストールが失敗する
        private const string EventLogKeyPath = @"SYSTEM\CurrentControlSet\Services\EventLog\Syslog";
        /// <summary>
        /// These two values are written under the event log's registry key during `Install`, and
        /// deleted during `Rollback` and `Uninstall`.
        /// </summary>
        private const string EventLogMaxSizeKey = "MaxSize";
        /// <summary>
        /// 10 * 1024 * 1024 = 10485760 bytes.
        /// </summary>
        private const int EventLogMaxSizeValue = 10 * 1024 * 1024;  //: 10MB    
        private const string EventLogRetentionKey = "Retention";
        private const int EventLogRetentionValue = 0;   //: 過去のログは上書き

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// SyslogEventLogInstaller クラスのインスタンスを初期化します
        /// </summary>
        public SyslogEventLogInstaller()
            : base()
        {
            // InitializeComponent() 呼び出しは、コンポーネント イニシャライザ
            // で必要です。
            InitializeComponent();

            // 同名のイベントソースが登録済みであるかどうか
            if (EventLog.SourceExists(SimpleEventLogWriter.Source))
                EventLog.DeleteEventSource(SimpleEventLogWriter.Source);

            // Adding this child installer lets `base.Install`, `base.Rollback` and
            // `base.Uninstall` create or remove the event source and log named by
            // `SimpleEventLogWriter`.
            EventLogInstaller installer = new System.Diagnostics.EventLogInstaller();
            installer.Source = SimpleEventLogWriter.Source;
            installer.Log = SimpleEventLogWriter.Log;
            base.Installers.Add(installer);
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合は True、破棄されない場合は False です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer 生成コード
        /// <summary>
        /// デザイナのサポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// インストール
        /// </summary>
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // The base call runs the child `EventLogInstaller` first, so the event log is
            // registered before its registry key is opened for writing.
            base.Install(stateSaver);

            // レジストリ設定
            using (Microsoft.Win32.RegistryKey root =
                  Microsoft.Win32.Registry.LocalMachine.OpenSubKey(string.Format(EventLogKeyPath,
                                                                                SimpleEventLogWriter.Log), true))
            {
                // `OpenSubKey` is opened writable (`true`) so that these values can be set.
                root.SetValue(EventLogMaxSizeKey, EventLogMaxSizeValue);
                root.SetValue(EventLogRetentionKey, EventLogRetentionValue);
                root.Close();
            }
        }

        /// <summary>
        /// インストール失敗時の後始末
        /// </summary>
        public override void Rollback(System.Collections.IDictionary savedState)
        {
            // The base rollback runs first; the registry clean-up below then runs even if the
            // event log was never fully created.
            base.Rollback(savedState);

            try
            {
                // レジストリ操作
                using (Microsoft.Win32.RegistryKey root =
                      Microsoft.Win32.Registry.LocalMachine.OpenSubKey(string.Format(EventLogKeyPath,
                                                                                    SimpleEventLogWriter.Log), true))
                {
                    // Passing false means a value that does not exist is ignored instead of
                    // throwing.
                    root.DeleteValue(EventLogMaxSizeKey, false);
                    root.DeleteValue(EventLogRetentionKey, false);
                    root.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the installer log instead of being rethrown, so a failed
                // clean-up does not abort the rollback.
                this.Context.LogMessage(ex.ToString());
            }
        }

        /// <summary>
        /// アンインストール
        /// </summary>
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // As in `Rollback`: the child installers are undone first, then the registry values
            // are removed, and any failure is only logged.
            base.Uninstall(savedState);

            try
            {
                // レジストリ操作
                using (Microsoft.Win32.RegistryKey root =
                      Microsoft.Win32.Registry.LocalMachine.OpenSubKey(string.Format(EventLogKeyPath,
                                                                                    SimpleEventLogWriter.Log), true))
                {
                    root.DeleteValue(EventLogMaxSizeKey, false);
                    root.DeleteValue(EventLogRetentionKey, false);
                    root.Close();
                }
            }
            catch (Exception ex)
            {
                this.Context.LogMessage(ex.ToString());
            }
        }
    }
}
