/*
 * Holds one received datagram as raw bytes, together with the local and remote endpoints, the
 * receive time, the text encoding and an option dictionary. GetPacketString and SetPacketString
 * convert between the bytes and text with Encode, unless another encoding is given. SyslogMessage
 * decodes a packet through GetPacketString, and SyslogInfo copies the endpoints, time and option
 * dictionary from it. The default constructor leaves PacketData and both endpoints null.
 */
using System;
using System.Collections;
using System.Text;
using System.Net;
using Syslog;
using System.Collections.Specialized;

namespace Syslog
{
    /// <summary>
    /// Syslog受信に関するネットワークパケット情報を格納するクラスです。
    /// </summary>
    public class SyslogPacket
    {
        #region " 定数 定義 "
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

        private byte[] packetData = null;
        /// <summary>
        /// パケット内容全体を受け取るバイト配列
        /// </summary>
        public byte[] PacketData
        {
            get { return packetData; }
            set { packetData = value; }
        }

        private IPEndPoint localEndPoint = null;
        /// <summary>
        /// パケットを受信したホスト。
        /// </summary>
        public IPEndPoint LocalEndPoint
        {
            get { return localEndPoint; }
            set { localEndPoint = value; }
        }

        private IPEndPoint remoteEndPoint = null;
        ///<summary>
        /// Syslogの送信元アドレス
        ///</summary> 
        public IPEndPoint RemoteEndPoint
        {
            get { return remoteEndPoint; }
            set { remoteEndPoint = value; }
        }

        /// <summary>
        /// Holds the creation time of the object unless assigned later.
        /// </summary>
        private DateTime receivedDateTime = DateTime.Now;
        /// <summary>
        /// Syslogの受信日時。
        /// </summary>
        public DateTime ReceivedDateTime
        {
            get { return receivedDateTime; }
            set { receivedDateTime = value; }
        }

        /// <summary>
        /// Read from Config.DefaultEncoding.GetDefaultEncoding() once per packet, when it is
        /// created.
        /// </summary>
        private Encoding encoding = Syslog.Config.DefaultEncoding.GetDefaultEncoding();
        /// <summary>
        /// UDPパケットのデコードで使用するエンコード。
        /// </summary>
        public Encoding Encode
        {
            get { return encoding; }
            set { encoding = value; }
        }

        /// <summary>
        /// Keys are case-insensitive. SyslogInfo's packet constructor passes this object to
        /// OptionList, whose setter casts to HybridDictionary, so a replacement of another type
        /// fails there.
        /// </summary>
        private IDictionary optionList = new HybridDictionary(true);
        /// <summary>
        /// <see cref="Syslog.SyslogInfo"/>などに変換を行った場合のみ値が格納されます。
        /// </summary>
        public IDictionary Option
        {
            get { return optionList; }
            set
            {
                // Null is rejected; any other IDictionary is taken as it is.
                if (value != null)
                    optionList = value;
                else
                    throw new ArgumentNullException("Option");
            }
        }
        #endregion

        #region " プロパティ実装 "
        #endregion

        #region " インターフェイス実装 "
        #endregion

        #region " Event handler実装 "
        #endregion

        #region " Constractor/Destructor "

        /// <summary>
        /// 空のSyslogPacketオブジェクトを作成します。
        /// </summary>
        /// <remarks>
        /// <see cref="SyslogPacket.PacketData"/>、
        /// <see cref="SyslogPacket.LocalEndPoint"/>などの値は初期化されません。
        /// </remarks>
        public SyslogPacket()
        {
        }

        #endregion

        #region " Public メソッド実装 "

        /// <summary>
        /// <see cref="PacketData"/>をエンコードした文字列を取得します。
        /// </summary>
        /// <returns>パケット内容</returns>
        /// <see cref="Encoding.GetString(byte[])"/>
        public string GetPacketString()
        {
            // Null data gives null rather than an empty string; SyslogMessage checks PacketData
            // itself before calling.
            if (PacketData != null)
                return Encode.GetString(PacketData);
            return null;
        }

        /// <summary>
        /// <see cref="PacketData"/>を文字列書式に設定します。
        /// </summary>
        /// <remarks>エンコード方式は<see cref="Encode"/>を使用します。</remarks>
        /// <param name="packetData">パケット内容</param>
        public void SetPacketString(string packetData)
        {
            // Uses the packet's current Encode, so set Encode first if the bytes should be in
            // another encoding.
            SetPacketString(packetData, Encode);
        }

        /// <summary>
        /// <see cref="PacketData"/>を文字列書式に設定します。
        /// </summary>
        /// <param name="packetData">パケット内容</param>
        /// <param name="encoding">エンコード時に使用するオブジェクト</param>
        public void SetPacketString(string packetData, Encoding encoding)
        {
            // A null encoding leaves PacketData as it was, and a null string makes
            // Encoding.GetBytes throw ArgumentNullException.
            if (encoding != null)
                PacketData = encoding.GetBytes(packetData);
        }

        #endregion
    }
}
