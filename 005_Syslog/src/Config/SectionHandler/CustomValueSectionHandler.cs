/*
 * Flattens XML into one `Hashtable`. Each child element contributes its inner XML under the
 * empty-string key and each of its attributes under the attribute name. A section without children
 * stores its own inner XML under the empty key.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Collections;

namespace Syslog.Config.SectionHandler {
	/// <summary>
	/// 属性とその値だけが記述された設定を読み込み
	/// 属性をキー，値をバリューにしたハッシュテーブルを作成するハンドラクラス
	/// </summary>
	public class CustomValueSectionHandler : IConfigurationSectionHandler{
		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public CustomValueSectionHandler() {}
		
		/// <summary>
		/// 文字列を解析しハッシュテーブルを返す
		/// XmlDocument .LoadXml の代替
		/// </summary>
		/// <param name="node">文字列</param>
		/// <returns>Hashtable</returns>
		public static Object Parse(string node){
			if (node != null && node != String.Empty) {
				//XmlDocumentFragmentを作成する
				XmlDocument doc = new XmlDocument();
				XmlDocumentFragment	fragment = doc.CreateDocumentFragment();
			
				fragment.InnerXml = node;
			
				CustomValueSectionHandler shandler = new CustomValueSectionHandler();
			
				return shandler.Create(null, null, fragment);
			} else {
				return new CustomValueSectionHandler().Create(null, null, null);
			}
		}

		/// <summary>
		/// 設定に基づいた操作を行う
		/// 属性をキー，値をバリューにしたハッシュテーブルを作成する
		/// </summary>
		/// <param name="parent">親のオブジェクト</param>
		/// <param name="configContext">コンテキスト</param>
		/// <param name="section">読み込み対象の設定を表すXMLノード</param>
		/// <returns>Hashtable</returns>
		public Object Create(Object parent, Object configContext, XmlNode section) {
			Hashtable table	= new Hashtable();
			
			if(section == null)return table;
		
			if(section.HasChildNodes){
				foreach(XmlNode node in section.ChildNodes){
					if(node.NodeType != XmlNodeType.Element)
						continue;

					//値あり
					table[String.Empty] = node.InnerXml;
				
					//属性
					foreach(XmlAttribute attr in node.Attributes){
						// With several elements, later ones overwrite earlier keys: for `<a
						// x="1">t</a><b x="2"/>` the result is "" → "" and x → "2".
						table[attr.Name] = attr.Value;
					}
				}
			}else{
				// This branch also runs for an element with no content, giving "" → ""; attributes
				// on the section node itself are never read.
				table.Add(String.Empty, section.InnerXml);			
			}
		
			return table;
		}
	}
}
