using System.Collections;
using System.Net;
using System.Text;

using Syslog.Config.SectionHandler;

namespace Syslog.Listener.Filter {
	/// <summary>
	/// Decodes packets from the listed senders with their own encoding; other packets pass
	/// unchanged and keep the default encoding. It never drops a packet.
	/// </summary>
	public class EncodingSelector : ISyslogListenerFilter {
		private const string ConfigSource = "source";
		private const string ConfigEncoding = "encoding";

		// 送信元アドレスをキーに、Encoding が格納されている
		private Hashtable EncodingList = new Hashtable();

		public EncodingSelector() {}

		public void Init(ListenerFilterEvent FilterEvent, string config)
		{
			foreach(Hashtable section in (ArrayList)CustomValueListSectionHandler.Parse(config))
				this.EncodingList[IPAddress.Parse((string)section[ConfigSource])] = Encoding.GetEncoding((string)section[ConfigEncoding]);

			FilterEvent.Filtering += new ListenerFilterEventHandler(this.FilterEvent_Filtering);
		}

		// Name Interface for ISyslogListenerFilter
		public string Name
		{
			get {return "Encoding Selector Listener Filter";}
		}

		public void Dispose(){}

		private SyslogPacket FilterEvent_Filtering(object sender, ReceivedEventArgs e)
		{
			Encoding encoding = (Encoding)this.EncodingList[e.Packet.RemoteEndPoint.Address];
			if (encoding != null)
				e.Packet.Encode = encoding;
			return e.Packet;
		}
	}
}
