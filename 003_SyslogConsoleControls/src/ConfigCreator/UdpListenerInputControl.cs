using System;
using System.Xml;

namespace Syslog.Console.Controls.ConfigCreator
{
	/// <summary>
	/// UDP リスナが待ち受けるアドレスとポートの一覧を、送信元アドレス フィルタと同じ
	/// allow 要素で入力します。
	/// </summary>
	public class UdpListenerInputControl : SourceAddressRelayFilterInputControl
	{
		public UdpListenerInputControl()
		{
			this.InputGroup.Text = "UDP Listener";
			this.SourceAddressFilterLabel.Text = "Syslog メッセージを待ち受けるアドレスとポート";
		}

		/// <summary>
		/// 送信元アドレス フィルタと同じ allow 要素を、UDP リスナの assembly 要素に入れます。
		/// </summary>
		public override string ToString(string innerString)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(base.ToString(innerString));
			doc.DocumentElement.SetAttribute("id", "udp-listener");
			doc.DocumentElement.SetAttribute("type", "Syslog.Listener.UDPListener");
			doc.DocumentElement.SetAttribute("name", "mlog_listen");
			return doc.OuterXml;
		}
	}
}
