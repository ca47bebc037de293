/*
 * Bundles one received syslog message with where and when it arrived and a dictionary of extra
 * options. The packet constructor takes the endpoints, receive time and option dictionary from a
 * SyslogPacket and parses the packet text into a SyslogMessage. Clone builds a copy whose
 * endpoints, message and option dictionary are new objects; dictionary keys and values are copied
 * only when they implement ICloneable. Clone(false) gives a plain memberwise copy that shares all
 * of these.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;

namespace Syslog
{
    /// <summary>
    /// Syslog受信時に付加情報を含むクラスです。
    /// </summary>
    [Serializable]
    public class SyslogInfo : ICloneable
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

        private SyslogMessage message = null;
        /// <summary>
        /// Syslogメッセージです。
        /// </summary>
        public SyslogMessage Message
        {
            get { return message; }
            set { message = value; }
        }

        private IPEndPoint localEndPoint = null;
        /// <summary>
        /// ソケットの待受を行うローカルアドレスです。
        /// </summary>
        public IPEndPoint LocalEndPoint
        {
            get { return localEndPoint; }
            set { localEndPoint = value; }
        }

        private IPEndPoint remoteEndPoint = null;
        /// <summary>
        /// Syslogの送信元アドレスです。
        /// </summary>
        public IPEndPoint RemoteEndPoint
        {
            get { return remoteEndPoint; }
            set { remoteEndPoint = value; }
        }

        /// <summary>
        /// Set to the time the object is created; the packet constructor overwrites it with the
        /// packet's own receive time.
        /// </summary>
        private DateTime receivedDateTime = DateTime.Now;
        /// <summary>
        /// Syslogの受信日時です。
        /// </summary>
        public DateTime ReceivedDateTime
        {
            get { return receivedDateTime; }
            set { receivedDateTime = value; }
        }

        /// <summary>
        /// HybridDictionary(true) makes keys case-insensitive, so "Foo" and "foo" are one entry.
        /// </summary>
        private IDictionary optionList = new HybridDictionary(true);
        /// <summary>
        /// オプション情報を格納する辞書です。
        /// <see cref="SyslogPacket.Option"/>の値をShallow Cloneします。
        /// </summary>
        public IDictionary OptionList
        {
            get { return optionList; }
            // The setter casts to HybridDictionary, so assigning any other IDictionary type throws
            // InvalidCastException; null passes the cast.
            set { optionList = (HybridDictionary)value; }
        }

        #endregion

        #region " プロパティ実装 "
        #endregion

        #region " インターフェイス実装 "
        /// <summary>
        /// The explicit ICloneable member forwards to the virtual Clone, so a subclass override is
        /// also used through the interface.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        #region " Event handler実装 "
        #endregion

        #region " Constractor/Destructor "

        /// <summary>
        /// SyslogInfoオブジェクトを初期化します。
        /// </summary>
        public SyslogInfo()
        {
        }

        /// <summary>
        /// パケット情報を指定してSyslogInfoオブジェクトを初期化します。
        /// </summary>
        /// <param name="packet">Syslog受信に関するネットワークパケット情報</param>
        public SyslogInfo(SyslogPacket packet)
        {
            // packet is dereferenced at once, so it must not be null. Its PacketData may be null,
            // and then the message is built from empty text.
            LocalEndPoint = packet.LocalEndPoint;
            RemoteEndPoint = packet.RemoteEndPoint;
            ReceivedDateTime = packet.ReceivedDateTime;
            Message = new SyslogMessage(packet);
            // The dictionary object is assigned, not copied, so entries added through this object
            // or through the packet show up in both.
            OptionList = packet.Option;
        }

        #endregion

        #region " Public メソッド実装 "

        public virtual SyslogInfo Clone()
        {
            // MemberwiseClone copies the DateTime and every reference; the steps below then
            // replace the shared reference fields one by one.
            SyslogInfo clone = (SyslogInfo)MemberwiseClone();

            // New endpoint objects get the same address and port, but the IPAddress itself is the
            // same object. An endpoint whose Address is null keeps the shared reference.
            if (LocalEndPoint != null && LocalEndPoint.Address != null)
                clone.LocalEndPoint = new IPEndPoint(LocalEndPoint.Address, LocalEndPoint.Port);
            if (RemoteEndPoint != null && RemoteEndPoint.Address != null)
                clone.RemoteEndPoint = new IPEndPoint(RemoteEndPoint.Address, RemoteEndPoint.Port);
            if (Message != null)
                clone.Message = Message.Clone();
            if (this.OptionList != null)
            {
                // Locking the source's SyncRoot holds off other code that locks the same root
                // while entries are copied; it doesn't stop writers that take no lock.
                lock (OptionList.SyncRoot)
                {
                    // Sized to the source count and case-insensitive like the default dictionary.
                    IDictionary cloneHash = new HybridDictionary(
                        OptionList.Count,
                        true);

                    foreach (object key in OptionList.Keys)
                    {
                        object value = OptionList[key];
                        object keyClone = key;
                        object valueClone = value;

                        // A key or value is cloned only when its type implements ICloneable, found
                        // by interface name with case ignored; other objects are shared with the
                        // original, and null values stay null.
                        if (key.GetType().GetInterface("ICloneable", true) != null)
                            keyClone = ((ICloneable)key).Clone();
                        if (value != null && value.GetType().GetInterface("ICloneable", true) != null)
                            valueClone = ((ICloneable)value).Clone();

                        cloneHash.Add(keyClone, valueClone);
                    }

                    clone.OptionList = cloneHash;
                }
            }
            return clone;
        }

        /// <summary>
        /// 現在のインスタンスのコピーを新しく生成されたインスタンスにクローンします。 
        /// </summary>
        /// <returns>現在のインスタンスのコピー</returns>
        public virtual object Clone(bool deep)
        {
            // With deep set to false, the copy shares its endpoints, message and option dictionary
            // with this instance.
            if (deep)
                return Clone();
            else
                return MemberwiseClone();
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
