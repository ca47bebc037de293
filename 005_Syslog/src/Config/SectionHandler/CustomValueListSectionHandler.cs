/*
 * Reads several attribute-style elements into an `ArrayList` with one `Hashtable` per element.
 * Each element is handed on its own to `CustomValueSectionHandler`, so values from different
 * elements never overwrite one another.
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
	public class CustomValueListSectionHandler : IConfigurationSectionHandler{
		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public CustomValueListSectionHandler() {}
		
		/// <summary>
		/// 文字列を解析しハッシュテーブルのコレクションを返す
		/// XmlDocument .LoadXml の代替
		/// </summary>
		/// <param name="node">文字列</param>
		/// <returns>Hashtableのコレクション</returns>
		public static Object Parse(string node){
			// A null or empty string gives an empty list via `Create` with a null section.
			if (node != null && node != String.Empty) {
				//XmlDocumentFragmentを作成する
				XmlDocument doc = new XmlDocument();
				XmlDocumentFragment	fragment = doc.CreateDocumentFragment();
			
				fragment.InnerXml = node;
			
				CustomValueListSectionHandler shandler = new CustomValueListSectionHandler();
			
				return shandler.Create(null, null, fragment);
			} else {
				return new CustomValueListSectionHandler().Create(null, null, null);
			}
		}

		/// <summary>
		/// 設定に基づいた操作を行う
		/// 属性をキー，値をバリューにしたハッシュテーブルを作成する
		/// </summary>
		/// <param name="parent">親のオブジェクト</param>
		/// <param name="configContext">コンテキスト</param>
		/// <param name="section">読み込み対象の設定を表すXMLノード</param>
		/// <returns>Hashtableのコレクション</returns>
		public Object Create(Object parent, Object configContext, XmlNode section) {
            ArrayList list = new ArrayList();

			// No section means an empty list, not a list holding one empty table.
			if(section == null){
				return list;
			}
		
			if(section.HasChildNodes){
				CustomValueSectionHandler	handler = new CustomValueSectionHandler();
				
				foreach(XmlNode node in section.ChildNodes){
					if(node.NodeType != XmlNodeType.Element)
						continue;

					// Copying the element into a fresh fragment makes it the only child that
					// `CustomValueSectionHandler` sees, so its text is stored under the empty key
					// and its attributes under their own names.
					XmlDocument document = new XmlDocument();
					XmlDocumentFragment fragment = document.CreateDocumentFragment();
					fragment.AppendChild( document.ImportNode( node, true ) );
					list.Add( handler.Create(null, null, fragment) );
				}
			}
		
			return list;
		}
	}
}
