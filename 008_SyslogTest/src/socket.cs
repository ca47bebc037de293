/*
 * A console test harness. Main sends an HTTP request and then prints event-log entry indexes. The
 * other static methods are not called from Main; they exercise syslog parsing, configuration
 * handlers, relaying, assembly names, console locking across threads, and IPv6 UDP receiving. The
 * UDP test shares ReceiveQueue with ReceiveCallback, which re-arms its receive after each datagram
 * using a ReceiveDgram state object. Console.Out is the common lock for output from concurrent
 * callers.
 */
using	System;
using	System.Collections;
using	System.Diagnostics;
using	System.IO;
using	System.Reflection;
using	System.Text;
using	System.Text.RegularExpressions;
using	System.Net;
using	System.Net.Sockets;
using	System.Threading;
using	System.Xml;
using	System.Xml.Schema;
using	Syslog.Config;
using	Syslog.Config.SectionHandler;
using	Syslog.Collector.Writer;
using	Syslog.Relay;
using	Syslog.Listener;

namespace Syslog.Test
{
	class SocketTester
	{
		/// <summary>
		/// ReceiveCallback adds two items per datagram, the decoded text and then the sender
		/// endpoint. Socket() takes one item per iteration. Both sides serialize on this queue's
		/// SyncRoot.
		/// </summary>
		public static Queue	ReceiveQueue = new Queue();
		/// <summary>
		/// Starts unsignaled; MutexWait resets it, and both MutexWait and Hello set it.
		/// </summary>
		static AutoResetEvent	WaitEvent = new AutoResetEvent(false);
		/// <summary>
		/// Matches one '/', '-' or '+' character; with ExplicitCapture, unnamed groups capture
		/// nothing.
		/// </summary>
		static Regex	PritableReplacing = new Regex( @"[/\-+]", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant );

		[STAThread]
		static void Main(string[] args)
		{
			// Sends a bare HTTP/1.0 request to port 80 and prints the whole reply; ReadToEnd
			// returns only once the server closes the connection. The first argument names
			// another address to ask.
			IPAddress	addr = IPAddress.Parse( args.Length > 0 ? args[0] : "203.178.141.194" );
			// Creating the client with the parsed address's family lets the same code connect to
			// either an IPv4 or an IPv6 address.
			using( TcpClient client = new TcpClient(addr.AddressFamily) )
			{
				client.Connect( addr, 80 );
				NetworkStream	stream = client.GetStream();
				StreamWriter	sw = new StreamWriter( stream, Encoding.ASCII);
				StreamReader	sr = new StreamReader( stream, Encoding.ASCII);
				if( stream.CanRead && stream.CanWrite )
				{
					sw.WriteLine("GET / HTTP/1.0" );
					sw.WriteLine();
					// The writer buffers its output, so without Flush the request would not be
					// sent before ReadToEnd starts waiting for a reply.
					sw.Flush();

					Console.WriteLine( sr.ReadToEnd() );
				}
				client.Close();
			}
			EventView();
		}

		/// <summary>
		/// Takes the third log from GetEventLogs, prints the index of its last entry and then the
		/// index of every entry in order, and finally breaks into an attached debugger.
		/// </summary>
		static void EventView()
		{
			EventLog[] list = EventLog.GetEventLogs();

			Console.WriteLine( list[2].Entries[list[2].Entries.Count-1].Index );
			foreach( EventLogEntry entry in list[2].Entries )
				Console.WriteLine( entry.Index.ToString() );

			Debugger.Break();

		}
		/// <summary>
		/// Prints a parsed facility and severity, passes an XML fragment to the custom value
		/// section handlers, then opens and closes a SimpleFileWriter built from the string
		/// "config".
		/// </summary>
		static private void ConfigTest()
		{
			Console.WriteLine( Priority.ParseFacility("kern") );
			Console.WriteLine( Priority.ParseSeverity("error") );

			XmlDocument		doc = new XmlDocument();
			XmlDocumentFragment	fragment = doc.CreateDocumentFragment();

			// 1つ目の example
			fragment.InnerXml = "<simpleFileWriter rotation=\"day\" outputPath=\".\" />"
								+ "<simpleFileWriter rotation=\"day\" outputPath=\".\" />"
								;

			// 2つ目の example
			fragment.InnerXml = "<allow priority=\"1\" facility=\"1\" target=\"keys\" />"
								+	"<allow priority=\"10\" facility=\"5\" target=\"debug\" />";

			// 3つ目の example
			doc.AppendChild( doc.CreateElement("assembly") );


			// Each InnerXml assignment above replaces the fragment's content, so only the two
			// allow elements reach Create and Parse; the assembly element went into the document,
			// not the fragment.
			CustomValueListSectionHandler	v = new CustomValueListSectionHandler();
			object			ret;
			ret = v.Create( null, null, fragment );

			IDictionary		dict = (IDictionary)CustomValueSectionHandler.Parse( fragment.InnerXml );
			string			key = (string)dict["keys"];

			SimpleFileWriter	simpleFile = new SimpleFileWriter("config");
			simpleFile.Open();
			simpleFile.Close();
		}

		/// <summary>
		/// Polls the listener ten times and passes each non-null packet to RelayController.Relay,
		/// then closes the listener before the relay.
		/// </summary>
		static private void RunService()
		{
			RelayController		relayService = new RelayController();
			SyslogPacket		packet = new SyslogPacket();
			packet.LocalEndPoint = new IPEndPoint( IPAddress.Loopback, 10 );
			packet.RemoteEndPoint = new IPEndPoint( IPAddress.Loopback, 0 );
			packet.PacketData = SyslogMessage.Parse("<23>Sep  6 07:58:08 gw PP[01] Rejected at IN(200021) filter: TCP 203.0.113.29:1917 > 203.0.113.26:135", "203.0.113.25").ToByteArray();
			packet.ReceivedDateTime = DateTime.Parse("2002/01/01");
			ListenerController	listenService = new ListenerController();
			for( int i=0; i<10; i++)
			{
				SyslogPacket	receive = listenService.GetPacket(2000);
				if( receive != null )
					relayService.Relay( receive );
				// Sleep(0) yields the rest of the time slice to any other ready thread between
				// polls.
				Thread.Sleep(0);
			}
			listenService.Close();
			relayService.Close();
		}

		/// <summary>
		/// Prints the name and full name of the assembly that defines StreamReader. Then prints the
		/// display name of a hand-built AssemblyName with invariant culture, a null public key
		/// token and version 1.0, and waits for Enter.
		/// </summary>
		static private void Assemblies()
		{
			Assembly	assembly = Assembly.GetAssembly( typeof(StreamReader) );
			Console.WriteLine( assembly.ToString() );

			AssemblyEntry	asmEntry = new AssemblyEntry();
			asmEntry.Culture = "";
			Console.WriteLine( assembly.GetName().Name );
			Console.WriteLine( assembly.GetName().FullName );

			AssemblyName	assemblyName = new AssemblyName();
			assemblyName.Name = "Microsoft.DirectX";
			assemblyName.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
			assemblyName.SetPublicKeyToken( null );
			assemblyName.Version = new Version( "1.0" );
			Console.WriteLine( assemblyName.ToString() );

			Console.ReadLine();
		}

		/// <summary>
		/// Parses a sample line, then prints it, its severity and an ICloneable copy, and then
		/// tests SyslogInfo.Clone.
		/// </summary>
		static private void message()
		{
			SyslogMessage	message = SyslogMessage.Parse("<23>Sep  6 07:58:08 gw PP[01] Rejected at IN(200021) filter: TCP 203.0.113.29:1917 > 203.0.113.26:135", "203.0.113.25");
			Console.WriteLine( message.ToString() );
			Console.WriteLine( message.Severity );
			object	clone = ((ICloneable)message).Clone();
			Console.WriteLine( clone.ToString() );

			SyslogInfo		info = new SyslogInfo();
			info.LocalEndPoint = new IPEndPoint( IPAddress.IPv6Any, 513 );
			SyslogInfo		infoClone = info.Clone();
			// Clearing the clone's address and then printing the original's address shows whether
			// Clone shares the endpoint object between the two.
			infoClone.LocalEndPoint.Address = null;
			Console.WriteLine( info.LocalEndPoint.Address.ToString() );
			Console.ReadLine();
		}

		static private void RegexPattern()
		{
			// Atomic groups stop a matched PRI, timestamp or host part from being retried;
			// everything after them up to the end goes to MSG. PRI accepts 0 through 191 with no
			// leading zero. For the sample line: PRI is "2", TimeStamp is "Jun  3 23:54:01" (day 3
			// takes a leading space, so two spaces follow the month), Host is "hostname", and MSG
			// starts at "TAG[test]:".
			string	pattern = @"
                (?>
                    (                                       # 有効なPRIヘッダがない場合もある
                \A<                                     # 文字列の先頭に < がある
                    (?<PRI>                             # 優先度を PRI にキャプチャする
                        (?!0[0-9])                      # 先頭に 0 が付くことはない
                        ([0-9]{1,2}|1[0-8][0-9]|19[01]) # 3桁の数字 : 最大 191 まで
                    )
                >                                       # 最後に > がある
                        (?>
                            (                               # 有効なタイムスタンプがない場合もある
                (?=[JFMASOND])                                          # 先頭が月の名前の一部の場合
                (?<TimeStamp>                                           # タイムスタンプを TimeStamp にキャプチャする
                    (Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)   # 月の名前の一致する
                    \                                                   # スペースが1つ入る
                    (\ [1-9]|[12][0-9]|3[01])                           # 1日から31日まで : 一桁の場合は先頭にスペースがもう1つ付く
                    \                                                   # スペースが1つ入る
                    ([01][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]            # 時刻 : 00:00:00 から 23:59:59 まで
                )

                                \                           # タイムスタンプとホスト名の間にスペースが1つ
                                (                           # 有効なホスト名がない場合もある
                (?<Host>                                                        # ホスト名を Host にキャプチャする
                    (?=[a-zA-Z0-9:])                                            # 先頭がホスト名に使える文字/数字/IPv6省略記号:の場合
                    (                                                           # ホスト名/IPv4アドレス/IPv6アドレスのいずれかをマッチ
                        ([a-zA-z]([-a-zA-Z0-9]{0,61}[a-zA-Z0-9])?)                            # ホスト名: 先頭は英文字で以降は英数字/63文字以下
                    |
                        (22[0-3]|2[01][0-9]|10[0-9]|1?[0-9][0-9]|[1-9])         # IPv4アドレス: クラスC(223.*)以下とマッチ
                        (                                                       #               先頭が0の場合はマッチしない
                            \.                                                  #               .で区切られる
                            (25[0-5]|2[0-4][0-9]|10[0-9]|1?[1-9][0-9]|[1-9])    #               1から255の間の数値が
                        ){3}                                                    #               3回繰り返される
                    |
                        ([:.a-fA-F0-9]{2,39})                                   # IPv6アドレス: 簡易マッチ/すべてにマッチする
                    )
                )

                                \                           # ホスト名のあとにスペースが1つ
                                )?
                            )?
                        )
                    )?
                )
                (?>
                    (?<MSG>             # メッセージ部分を MSG にキャプチャする
                        \P{Cn}*         # 未割り当てコード以外のすべてとマッチする
                    )
                )\z                     # 文字列の末尾までマッチする                    # その他すべてをメッセージ部分としてマッチする";
			Regex		re = new Regex( pattern, RegexOptions.ExplicitCapture | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant );
			// Splits a MSG value into TAG, up to 32 leading letters or digits, and CONTENT, the
			// rest. For "TAG[test]: ..." the TAG is "TAG" and CONTENT starts at "[".
			Regex		content = new Regex( @"^(?>(?<TAG>[0-9a-zA-Z]{0,32}))(?<CONTENT>\P{Cn}*)", RegexOptions.ExplicitCapture | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant );

			SyslogMessage	m = SyslogMessage.Parse("<2>Jun  3 23:54:01 hostname TAG[test]: チャム＆レオ");
			// Each line below runs the same match again and prints one group. This first line
			// prints the whole match, which, anchored by \A and \z, is the entire input.
			Console.WriteLine( re.Match( "<2>Jun  3 23:54:01 hostname TAG[test]: チャム＆レオ").Value );
			Console.WriteLine( "PRI: " + re.Match( "<2>Jun  3 23:54:01 hostname TAG[test]: チャム＆レオ").Groups["PRI"].Value );
			Console.WriteLine( "TME: " + re.Match( "<2>Jun  3 23:54:01 hostname TAG[test]: チャム＆レオ").Groups["TimeStamp"].Value );
			Console.WriteLine( "HST: " + re.Match( "<2>Jun  3 23:54:01 hostname TAG[test]: チャム＆レオ").Groups["Host"].Value );
			Console.WriteLine( "MSG: " + re.Match( "<2>Jun  3 23:54:01 hostname TAG[test]: チャム＆レオ").Groups["MSG"].Value );
			// Prints the TAG Group object itself, whose ToString returns the captured text.
			Console.WriteLine( content.Match( re.Match( "<2>Jun  3 23:54:01 hostname TAG[test]: チャム＆レオ").Groups["MSG"].Value ).Groups["TAG"] );

			Console.ReadLine();
		}

		/// <summary>
		/// Passes Hello to AsyncInvoke.AsyncDynamicInvoke and meanwhile prints ten dots 100 ms
		/// apart. Both loops lock Console.Out, so each dot and each Hello line is written as a
		/// whole.
		/// </summary>
		static private void MutexWait()
		{
			WaitEvent.Reset();

			AsyncInvoke.AsyncDynamicInvoke( new AsyncHello(Hello), null );

			for( int i =0; i<10; i++)
			{
				lock( Console.Out		//使用したいシリアライズ化したいオブジェクトを指定します。
				)
				{
					Console.Write(".");
				}
				Thread.Sleep( 100 );
			}

			WaitEvent.Set();
			// The 1500 ms pause leaves time for Hello's ten 100 ms iterations to finish before the
			// method returns.
			Thread.Sleep( 1500 );
		}

		/// <summary>
		/// Parameterless void delegate that wraps Hello for AsyncDynamicInvoke.
		/// </summary>
		private delegate void	AsyncHello();
		/// <summary>
		/// Prints its line ten times under the same Console.Out lock that MutexWait uses, then
		/// signals WaitEvent.
		/// </summary>
		static void Hello()
		{
			for( int i =0; i<10; i++)
			{
				lock( Console.Out		//使用したいシリアライズ化したいオブジェクトを指定します。
				)
				{
					Console.WriteLine("Hello!");
				}
				Thread.Sleep( 100 );
			}
			WaitEvent.Set();
		}

		/// <summary>
		/// Binds two IPv6 UDP receivers to port 50000, one on the any address and one on loopback,
		/// and gives each its own ReceiveDgram. Then it sends test datagrams from a client on an
		/// ephemeral port (port 0).
		/// </summary>
		static void Socket()
		{
			IPEndPoint	localEndPoint = new IPEndPoint( IPAddress.IPv6Any, 50000);
			Socket		recvSocket = new Socket( AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.Udp);
			recvSocket.Bind( localEndPoint );
			ReceiveDgram	recvState = new ReceiveDgram();
			recvState.Socket = recvSocket;
			// The state object carries the socket and buffer into ReceiveCallback, which issues
			// this same call again after each datagram.
			recvSocket.BeginReceiveFrom( recvState.buffer, 0, recvState.buffer.Length, SocketFlags.None, ref recvState.SrcHost, new AsyncCallback(ReceiveCallback), recvState);

			IPEndPoint	localEndPoint2 = new IPEndPoint( IPAddress.IPv6Loopback, 50000);
			Socket		recvSocket2 = new Socket( AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.Udp);
			recvSocket2.Bind( localEndPoint2);
			ReceiveDgram	recvState2 = new ReceiveDgram();
			recvState2.Socket = recvSocket2;
			recvSocket2.BeginReceiveFrom( recvState2.buffer, 0, recvState2.buffer.Length, SocketFlags.None, ref recvState2.SrcHost, new AsyncCallback(ReceiveCallback), recvState2);

			UdpClient	udp = new UdpClient(0, AddressFamily.InterNetworkV6);
			try{
				// Nothing in this code listens on port 50002. A SocketException from Send is
				// printed with its error code, and the test goes on.
				udp.Send( System.Text.Encoding.Unicode.GetBytes("Socket 2"), System.Text.Encoding.Unicode.GetBytes("Socket 2").Length, new IPEndPoint(IPAddress.IPv6Loopback, 50002));
			}catch( SocketException e)
			{
				Console.WriteLine( e.ErrorCode.ToString() );
				Console.WriteLine( e.ToString() );
			}

			for( int i=0; i<10; i++ )
			{
				// Encoding.Unicode is UTF-16 with two bytes per character, so "Test!0" goes out as
				// 12 bytes; ReceiveCallback decodes it with the same encoding.
				byte[]		message = Encoding.Unicode.GetBytes( "Test!" + i.ToString() );
				udp.Send( message, message.Length, new IPEndPoint(IPAddress.IPv6Loopback, 50000));

				// Each datagram adds two items but each iteration removes one, so printed items
				// follow the callback's text-then-endpoint order. "None" appears when the callback
				// has not added anything yet.
				lock( ReceiveQueue.SyncRoot )
				{
					if( ReceiveQueue.Count > 0 )
						Console.WriteLine( ReceiveQueue.Dequeue().ToString() );
					else
						Console.WriteLine( "None" );
				} // end lock
			}
			udp.Close();

			// The pause keeps both receivers open until Enter is pressed.
			Console.WriteLine( "Shutdown..." );
			Console.ReadLine();
			recvSocket2.Close();
			recvSocket.Shutdown( SocketShutdown.Both );
			recvSocket.Close();
		}

		/// <summary>
		/// Completes one receive, prints and enqueues the payload and the sender, then re-arms the
		/// same socket with the same state.
		/// </summary>
		static void ReceiveCallback(IAsyncResult ar)
		{
			ReceiveDgram			state = (ReceiveDgram)ar.AsyncState;
			Socket					socket = state.Socket;
			// EndReceiveFrom replaces this with the sender's endpoint; it starts as an IPv6
			// endpoint to match the sockets' address family.
			EndPoint				endPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
			int						length = 0;
			try{
				length = socket.EndReceiveFrom( ar, ref endPoint );
			}catch( SocketException e)
			{
				lock( Console.Out								//使用したいシリアライズ化したいオブジェクトを指定します。
					)
				{
					Console.WriteLine( e.ToString() );
				}
			}

			// If EndReceiveFrom threw, length is still 0, so this socket is not re-armed and
			// receiving on it stops.
			if( length > 0 )
			{
				lock( Console.Out								//使用したいシリアライズ化したいオブジェクトを指定します。
					)
				{
					Console.WriteLine( Encoding.Unicode.GetString( state.buffer, 0, length ));
					Console.Out.Flush();
				}

				// Queue.Synchronized locks the wrapped queue's SyncRoot, the same object Socket()
				// locks, so enqueueing and dequeuing never overlap.
				Queue	queue = Queue.Synchronized( ReceiveQueue );
				// Both decodes run before the receive is issued again below, because the next
				// datagram is written into the same buffer.
				queue.Enqueue( Encoding.Unicode.GetString( state.buffer, 0, length ));
				queue.Enqueue( ((IPEndPoint)endPoint).ToString() );
				// 再度受信要求を出す
				socket.BeginReceiveFrom( state.buffer, 0, state.buffer.Length,
											SocketFlags.None, ref state.SrcHost,
											new AsyncCallback(ReceiveCallback), state);
			}
		} // ReceiveCallback()

		/// <summary>
		/// Handler for a listener's Received event: prints the packet's string form under the
		/// Console.Out lock and returns false.
		/// </summary>
		static bool listen_Received(object sender, ReceivedEventArgs e)
		{
			lock( Console.Out								//使用したいシリアライズ化したいオブジェクトを指定します。
				)
			{
				Console.WriteLine( e.Packet.GetPacketString() );
			}
			return false;
		}

		////////////////////////////////////////////////////////////////////////////////////////
		//XMLSchemaValidation
		private static void OnValidation(object sender, ValidationEventArgs e)
		{
			// Writes each schema validation warning or error message to the console and rethrows
			// nothing.
			Console.WriteLine(e.Message);
		}

	} // class

	/// <summary>
	/// Receive state passed as AsyncState. Each socket needs its own, because SrcHost is passed by
	/// ref and the buffer is overwritten on every receive.
	/// </summary>
	internal class ReceiveDgram
	{
		/// <summary>
		/// 3,276,700 bytes, larger than any ordinary UDP datagram, so a received datagram fits
		/// whole.
		/// </summary>
		public byte[]		buffer = new byte[3276700];
		public EndPoint		SrcHost = new IPEndPoint( IPAddress.IPv6Any, 0);
		public Socket		Socket = null;
	}
}
