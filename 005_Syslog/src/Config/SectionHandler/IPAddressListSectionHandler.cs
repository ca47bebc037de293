/*
 * Builds the list of `IPEndPoint` values from `<allow address=".." port="..">` elements, with the
 * port defaulting to 514. A section without child nodes stands for any address of each supported
 * IP family. Any unparsable entry aborts the whole list with an exception.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Diagnostics;

namespace Syslog.Config.SectionHandler {
	/// <summary>
	/// 許可するIPEndPointのリストを読み込むハンドラクラス
	/// </summary>
	public class IPAddressListSectionHandler : IConfigurationSectionHandler {
		/// <summary>
		/// Standard syslog port, used when `port` is omitted and for the wildcard endpoints.
		/// </summary>
		const int SyslogPort = 514;

		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public IPAddressListSectionHandler()  {}

		/// <summary>
		/// 文字列を解析しIPEndPointを返す
		/// XmlDocument .LoadXml の代替
		/// </summary>
		/// <param name="node">文字列</param>
		/// <returns>IPEndPointのコレクション</returns>
		public static Object Parse(string node){
			if (node != null && node != String.Empty) {
				//XmlDocumentFragmentを作成する
				XmlDocument doc = new XmlDocument();
				XmlDocumentFragment	fragment = doc.CreateDocumentFragment();
			
				fragment.InnerXml	= node;
			
				IPAddressListSectionHandler shandler	= new IPAddressListSectionHandler();
			
				return shandler.Create(null, null, fragment);
			} else {
				return new IPAddressListSectionHandler().Create(null, null, null);
			}
		}

		/// <summary>
		/// 設定に基づいた操作を行う
		/// IPEndPointのリストを作成する
		/// </summary>
		/// <param name="parent">親のオブジェクト</param>
		/// <param name="configContext">コンテキスト</param>
		/// <param name="section">読み込み対象の設定を表すXMLノード</param>
		/// <returns>ArrayList(IPEndPoint)</returns>
		public Object Create(Object parent, Object configContext, XmlNode section) {
			ArrayList	endpoints	= new ArrayList();
			
			// A null section, which `Parse` passes for an empty string, gives an empty list,
			// unlike an empty element, which gives wildcard endpoints.
			if(section == null)return endpoints;
		
			if(section.HasChildNodes){
				foreach(XmlNode node in section.ChildNodes){
					if(node.NodeType != XmlNodeType.Element)
						continue;
				
					// Only `allow` elements count, so a section whose children are all other
					// elements yields an empty list rather than the wildcards.
					if(node.LocalName != @"allow")
						continue;

					XmlAttribute address	= node.Attributes["address"];
					XmlAttribute port		= node.Attributes["port"];

					//addressが記述されていない時
					if(address == null)
						continue;
            
					try{
						// `IPAddress.Parse` accepts both IPv4 and IPv6 text; `int.Parse` and the
						// `IPEndPoint` constructor reject non-numeric ports and ports outside 0 to
						// 65535.
						IPAddress ip = IPAddress.Parse(address.Value);
						int port_number = SyslogPort;
						if(port != null)
							port_number = int.Parse(port.Value);

						endpoints.Add( new IPEndPoint(ip, port_number) );
					
					}catch(Exception e){
						Debug.WriteLine(e);
						// The exception is written to debug output and rethrown, so one bad entry
						// stops the section from loading.
						throw e;
					}
				}
			}else{
				// One wildcard endpoint per family the socket layer supports, so a dual-stack host
				// gets two entries.
				if(Socket.SupportsIPv4)endpoints.Add( new IPEndPoint(IPAddress.Any, SyslogPort));
				if(Socket.SupportsIPv6)endpoints.Add( new IPEndPoint(IPAddress.IPv6Any, SyslogPort));
			}
		
			return endpoints;
		}
	}
}
