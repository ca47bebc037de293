/*
 * Receives syslog datagrams over UDP on every endpoint parsed from a settings string and raises
 * PacketReceived once for each nonempty datagram. Listen opens and binds one socket per endpoint
 * and posts one BeginReceiveFrom on each, with a fresh ListenerState holding that socket and its
 * buffer. ReceiveFromCallback finishes the receive, copies the bytes into a SyslogPacket, raises
 * the event and then posts the next receive on the same socket. Dispose closes all sockets and
 * sets the disposed flag, which ends each socket's receive loop. The socket list is guarded by its
 * SyncRoot, and the two flags by lock(this).
 */
using System;
using System.Collections;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

using Syslog.Config.SectionHandler;
using System.Diagnostics;

namespace Syslog.Listener
{
    /// <summary>
    /// Syslog UDP受信クラス。
    /// </summary>
    public class UdpListener : ISyslogListener
    {
        /// <summary>
        /// Combined handler delegate, changed only by the synchronized add/remove accessors and
        /// read by OnPacketReceived.
        /// </summary>
        private ReceivedEventHandler f = null;
        /// <summary>
        /// 受信処理のバッファ
        /// </summary>
        private IList sockets = new System.Collections.ArrayList();
        /// <summary>
        /// 待受けアドレス
        /// </summary>
        private IList endPointList = new System.Collections.ArrayList();
        /// <summary>
        /// Backing field for IsListen. It is set true only at the end of a fully successful Listen
        /// and set false by Dispose.
        /// </summary>
        private bool IsListened = false;

        /// <summary>
        /// Dispose() メソッドを呼び出したかどうか。
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// 既定のコンストラクタ
        /// </summary>
        public UdpListener(string setting)
        {
            // Listen casts each element to IPEndPoint as it loops, so the parsed list must hold
            // only IPEndPoint values.
            endPointList = (IList)IPAddressListSectionHandler.Parse(setting);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~UdpListener()
        {
            // Dispose(bool) does not consult its argument, so the finalizer closes the sockets
            // exactly as Dispose() does.
            Dispose(false);
        }

        #region private methods

        /// <summary>
        /// 非同期の Listen 処理を完了します。
        /// </summary>
        /// <param name="ar">捕捉した非同期処理の状態。</param>
        protected void ReceiveFromCallback(IAsyncResult ar)
        {
            // 受信日時を記録
            DateTime dt = DateTime.Now;
            // 破棄されていれば、もう何もしない
            if (Disposed)
            {
                // Closing a socket completes its pending receive, so this callback still runs
                // after Dispose. Returning here stops the loop for that socket.
                return;
            }

            // The state object passed to BeginReceiveFrom, carrying this receive's socket and
            // buffer.
            ListenerState state = (ListenerState)ar.AsyncState;

            // ソケット
            Socket socket = state.Sockets;

            // ソケットの IP Address Family に応じて、Any Address を決める
            IPAddress anyAddr = null;
            // The endpoint given to EndReceiveFrom must match the socket's family. IPv6 sockets
            // get IPv6Any, and every other family gets the IPv4 Any address.
            switch (state.Sockets.AddressFamily)
            {
                case AddressFamily.InterNetworkV6:
                    anyAddr = IPAddress.IPv6Any;
                    break;
                default:
                    anyAddr = IPAddress.Any;
                    break;
            }

            // 送信元のエンドポイント
            EndPoint remoteEP = new IPEndPoint(anyAddr, 0);

            // 受信バイト数
            int receivedBytes = 0;

            // 受信処理完了         
            try
            {
                // Fills remoteEP with the sender's address and returns the datagram length.
                receivedBytes = socket.EndReceiveFrom(ar, ref remoteEP);
            }
            catch (ObjectDisposedException)
            {
                // Dispose closes the sockets before it sets Disposed, so a callback can pass the
                // check above and still land here.
                return;    // CloseされていたらこのPatternが発生するので正常
            }
            catch (SocketException e)
            {
                // receivedBytes stays 0 after this, so no event is raised, but the code still goes
                // on to post the next receive.
                Console.WriteLine(e.ToString());
            }

            // レシーブデータ取得
            if (receivedBytes > 0)
            {
                SyslogPacket packet = new SyslogPacket();

                // レシーブデータ作成
                var rec = new byte[receivedBytes];
                // Only the received bytes are copied. For example, a 120-byte datagram gives a
                // 120-byte PacketData array, not the whole 65507-byte buffer.
                Array.Copy(state.Buffer, 0, rec, 0, receivedBytes);
                packet.PacketData = rec;

                // ログ受信日付
                packet.ReceivedDateTime = dt;

                // These casts hold because the socket was created from an IPEndPoint's family and
                // remoteEP was built as an IPEndPoint.
                packet.LocalEndPoint = (IPEndPoint)socket.LocalEndPoint;
                packet.RemoteEndPoint = (IPEndPoint)remoteEP;

                // ログ受信イベントの発生
                OnPacketReceived(new ReceivedEventArgs(this, packet));
            }

            // 次の受信準備 (受信エラーや長さ 0 のデータグラムのあとも待ち受けを続ける)
            ListenerState nextstate = new ListenerState(socket.AddressFamily);
            // Each receive gets its own ListenerState and a newly allocated buffer.
            nextstate.Sockets = socket;

            // 非同期受信待機
            if (Disposed)
            {
                // Narrows the window after Dispose. If the socket is closed between here and the
                // call, the ObjectDisposedException below ends the loop.
                return;
            }
            try
            {
                // The next receive is posted only after the handlers return. Each socket therefore
                // has at most one pending receive, and a slow handler delays that socket's next
                // datagram.
                socket.BeginReceiveFrom(nextstate.Buffer, 0, nextstate.BufferSize, SocketFlags.None, ref nextstate.TempEndPoint, new AsyncCallback(ReceiveFromCallback), nextstate);
            }
            catch (ObjectDisposedException)
            {
                // Disposeが既に終わってたときのため
                return;
            }
        }
        #endregion

        #region IDisposable メンバ、および関連メソッド
        /// <summary>
        /// オブジェクトの破棄処理(パターン実装)
        /// </summary>
        /// <param name="disposing">呼び出し元が Dispose() メソッドであれば、インスタンスへの参照を開放します。</param>
        protected void Dispose(bool disposing)
        {
            // The finally block sets Disposed and clears IsListen even if tracing or closing a
            // socket throws.
            try
            {
                // A second Dispose leaves the sockets alone. Only the finally block runs again.
                if (!Disposed)
                {
                    // UDP ソケットを閉じる
                    lock (sockets.SyncRoot)
                    {
                        foreach (object sock in sockets)
                        {
                            if (sock != null)
                            {
                                Socket tcp = (Socket)sock;
                                Trace.WriteLine(string.Format("{0} のソケットを閉じています...", tcp.LocalEndPoint.ToString()), "Syslog.Listener.UdpListener");
                                // Closing aborts the socket's pending BeginReceiveFrom, which then
                                // completes through ReceiveFromCallback.
                                tcp.Close();
                            }
                        }
                        // Emptied so a later Listen starts from a clean list and Name lists no
                        // stale endpoints.
                        sockets.Clear();
                    }
                }
            }
            finally
            {
                Disposed = true;
                IsListen = false;
            }

            return;
        }

        /// <summary>
        /// オブジェクトが既に破棄されているかどうかをチェック/設定するネイティブなプロパティです。
        /// </summary>
        private bool Disposed
        {
            get
            {
                // Uses the same lock(this) monitor as IsListen and the synchronized event
                // accessors.
                lock (this)
                {
                    return disposed;
                }
            }
            set
            {
                lock (this)
                {
                    disposed = value;
                }
            }
        }
        #endregion

        #region ISyslogListener インターフェースの定義(イベント、プロパティ、メソッド)
        private bool IsListen
        {
            get
            {
                lock (this)
                {
                    return IsListened;
                }
            }
            set
            {
                lock (this)
                {
                    IsListened = value;
                }
            }

        }

        /// <summary>
        /// ログ受信通知メソッド
        /// ReceivedEventHandler の登録にはこのメソッドを使用して下さい
        /// (他のメソッドを使用すれば登録したメソッドが削除される可能性があります)
        /// </summary>
        public event ReceivedEventHandler PacketReceived
        {
            // MethodImplOptions.Synchronized on an instance accessor locks on this, so add and
            // remove cannot interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                f += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                f -= value;
            }
        }

        /// <summary>
        /// 受け取り開始メソッド
        /// </summary>
        public void Listen()
        {
            // すでに Dispose されていれば、リセットする
            Trace.WriteLine("ソケットを開いています...", "Syslog.Listener.UdpListener");
            // Lets the listener reopen after Close. This also re-registers the finalizer that
            // Dispose() suppressed.
            if (Disposed)
            {
                Disposed = false;
                GC.ReRegisterForFinalize(this);
            }

            Trace.Indent();
            foreach (IPEndPoint endPoint in this.endPointList)
            {
                Trace.WriteLine(string.Format("{0} でソケットを開いています", endPoint.ToString()), "Syslog.Listener.UdpListener");
                // Each socket takes its address family from its endpoint, so IPv4 and IPv6
                // endpoints each get a socket of the matching kind.
                Socket socket = new Socket(endPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                lock (sockets.SyncRoot)
                {
                    // The socket is listed before Bind, so Dispose can close it even while it is
                    // still being set up.
                    sockets.Add(socket);
                }
                try
                {
                    // 受信待ち
                    ListenerState state = new ListenerState(socket.AddressFamily);
                    // The ListenerState constructor throws ArgumentException when this address
                    // family is unsupported. The catch block below handles that like any other
                    // failure.
                    state.Sockets = socket;

                    // バインディング
                    socket.Bind(endPoint);

                    // 非同期受信待機
                    socket.BeginReceiveFrom(state.Buffer, 0, state.BufferSize, SocketFlags.None, ref state.TempEndPoint, new AsyncCallback(ReceiveFromCallback), state);

                    // 待ち受けを開始したログを記録
                    Trace.WriteLine(string.Format("{0} でソケットを開きました", endPoint.ToString()), "Syslog.Listener.UdpListener");
                }
                catch (Exception excep)
                {
                    // Shows a failure dialog only in debug builds. The trace lines below are
                    // written in every build.
                    Debug.Assert(false, "ソケットのオープン中にエラーが発生しました", excep.ToString());

                    Trace.WriteLine("ソケットのオープン中にエラーが発生しました", "Syslog.Listener.UdpListener");
                    Trace.Indent();
                    Trace.WriteLine(excep, "Syslog.Listener.UdpListener");
                    Trace.Unindent();

                    // On failure only this socket is closed and taken off the list. Sockets opened
                    // earlier in the loop stay open and listed, and IsListen stays false.
                    lock (sockets.SyncRoot)
                    {
                        sockets.Remove(socket);
                    }
                    if (socket != null)
                        socket.Close();
                    // The exception goes to the caller of Listen, and endpoints later in the list
                    // are not opened.
                    throw(excep);
                }
            }
            Trace.Unindent();
            Trace.WriteLine("すべてのソケットを開きました", "Syslog.Listener.UdpListener");

            // Set only after every endpoint in the list was bound and has a receive posted.
            IsListen = true;
        }

        /// <summary>
        /// 受け取り終了メソッド
        /// IDisposableを実装しているので本メソッドは使用しなくてもよい
        /// </summary>
        public void Close()
        {
            // Same as Dispose. Listen may be called again afterward and reopens all endpoints.
            Dispose();
        }

        /// <summary>
        /// ログ受信イベントの発生
        /// </summary>
        /// <param name="e">受信情報</param>
        /// <returns>ログの処理が成功していれば、true を返します。それ以外は false を返します。</returns>
        protected bool OnPacketReceived(ReceivedEventArgs e)
        {
            // With several handlers registered, the delegate call returns only the last handler's
            // result. The field is read once, so a handler removed meanwhile cannot leave it null.
            ReceivedEventHandler handler = f;
            // Returns false when no handler is registered or e is null.
            if (handler != null && e != null)
                return (handler(this, e));
            return false;
        }

        /// <summary>
        /// リスナー名を返します。
        /// </summary>
        public string Name
        {
            get
            {
                var sb = new StringBuilder(128);
                sb.Append("Syslog UDP Listener");

                // Count is read without the lock, and the list is then walked under it.
                if (sockets.Count > 0)
                {
                    lock (sockets.SyncRoot)
                    {
                        foreach (Socket sock in sockets)
                        {
                            // Unbound sockets are skipped.
                            if (sock.IsBound)
                                sb.AppendFormat(", {0}", sock.LocalEndPoint.ToString());
                        }
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// リスナーが待ち受け中かどうかを返します。
        /// </summary>
        public bool IsListening
        {
            get
            {
                return IsListen;
            }
        }
        #endregion

        #region IDisposable メンバ
        /// <summary>
        /// オブジェクトに関連するリソースをすべて破棄します。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the sockets are already closed. Listen
            // re-registers it on reuse.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Per-receive state: the socket, the buffer the datagram lands in, and the endpoint slot
        /// BeginReceiveFrom writes into.
        /// </summary>
        class ListenerState
        {
            /// <summary>
            /// 非同期受信を行うソケット。
            /// </summary>
            private Socket socket = null;
            /// <summary>
            /// 非同期受信に使用するバイトの配列。
            /// </summary>
            private byte[] buffer = null;
            /// <summary>
            /// バッファのサイズ。
            /// </summary>
            private ushort bufferSize = 65535;     
            /// <summary>
            /// A public field rather than a property, because BeginReceiveFrom takes it by ref.
            /// </summary>
            public EndPoint TempEndPoint = null;

            /// <summary>
            /// ListenerState クラスの新しいインスタンスを初期化します。
            /// </summary>
            public ListenerState(AddressFamily ipVersion)
            {
                switch(ipVersion)
                {
                    case AddressFamily.InterNetwork:
                        if (!Socket.SupportsIPv4)
                            throw new ArgumentException("現在の環境は IPv4 をサポートしていません。");

                        TempEndPoint = new IPEndPoint(IPAddress.Any, 0);
                        // 65535 minus the 20-byte IPv4 header minus the 8-byte UDP header gives
                        // 65507, the largest IPv4 UDP payload.
                        SetBufferSize(65535 - 20 - 8);
                        break;
                    case AddressFamily.InterNetworkV6:
                        if (!Socket.SupportsIPv6)
                            throw new ArgumentException("現在の環境は IPv6 をサポートしていません。");
                        TempEndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
                        // The IPv6 payload length counts the 8-byte UDP header but not the IPv6
                        // header, so the limit is 65535 - 8 = 65527.
                        SetBufferSize(65535 - 8);
                        break;
                    default:
                        // Only IPv4 and IPv6 are accepted, so a socket of any other family makes
                        // Listen fail here.
                        throw new ArgumentOutOfRangeException("ipVersion", ipVersion, "ipVersion の値は AddressFamily.InterNetwork または AddressFamily.InterNetworkV6 である必要があります。");
                }
            }

            /// <summary>
            /// 非同期受信を行うソケットを取得、または設定します。
            /// </summary>
            public Socket Sockets
            {
                get
                {
                    return socket;
                }
                set
                {
                    // A null socket is rejected, so Sockets is non-null after it has been assigned
                    // once.
                    if (value != null)
                        socket = value;
                    else
                        throw new ArgumentNullException("Sockets");
                }
            }

            /// <summary>
            /// 非同期受信を行うバイトの配列を取得、または設定します。
            /// </summary>
            public byte[] Buffer
            {
                get
                {
                    return buffer;
                }
                set
                {
                    if (value != null)
                        buffer = value;
                    else
                        throw new ArgumentNullException("Buffer");
                }
            }

            /// <summary>
            /// バッファのサイズを取得します。
            /// </summary>
            public ushort BufferSize
            {
                get
                {
                    return bufferSize;
                }
            }

            /// <summary>
            /// The only place that sizes the buffer. It replaces the 65535 default with the value
            /// passed in.
            /// </summary>
            private void SetBufferSize(ushort size) {
                this.bufferSize = size;
                this.buffer = new byte[this.BufferSize];
            }
        }
    }
}
