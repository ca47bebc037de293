/*
 * Builds an `ArrayList` of `EventLogPriorityEntry` from `<priority facility=".." severity="..">`
 * elements. Each element's own `<regex>` children are turned into that entry's conditions by
 * `EventLogRegexListSectionHandler`. `Parse` wraps an XML string in a document fragment so that
 * the same `Create` logic works outside the configuration system.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Collections;

namespace Syslog.Config.EventLog.SectionHandler {
	/// <summary>
	/// Windowsイベントログの転送時に使用し，柔軟な設定ができるようにする
	/// </summary>
	public class EventLogPriorityListSectionHandler : IConfigurationSectionHandler {
		//================================================================
		// Constants
		//----------------------------------------------------------------
		private const string priorityKey = "priority";
		private const string facilityKey = "facility";
		private const string severityKey = "severity";

		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public EventLogPriorityListSectionHandler() {}

		/// <summary>
		/// 文字列を解析しEventLogPriorityEntryのコレクションを返す
		/// XmlDocument .LoadXml の代替に使用する
		/// </summary>
		/// <param name="node">解析する文字列</param>
		/// <returns>解析した結果のコレクション</returns>
		public static Object Parse(string node){
			// A null or empty string yields an empty list, because `Create` is called with a null
			// section.
			if (node != null && node != String.Empty) {
				// XmlDocumentFragmentを作成する
				XmlDocument doc = new XmlDocument();
				XmlDocumentFragment	fragment = doc.CreateDocumentFragment();
			
				// Setting `InnerXml` parses the text; malformed XML throws `XmlException`, and a
				// fragment may hold several top-level `priority` elements.
				fragment.InnerXml	= node;
			
				EventLogPriorityListSectionHandler shandler	= new EventLogPriorityListSectionHandler();
			
				// The fragment itself is the section, so its top-level children are the elements
				// scanned for `priority`.
				return shandler.Create( null, null, fragment );
			} else {
				return new EventLogPriorityListSectionHandler().Create( null, null, null );
			}
		}

		/// <summary>
		/// 設定に基づいた操作を行う。
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="configContext"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		public Object Create(Object parent, Object configContext, XmlNode section) {
			ArrayList	RuleCollection = new ArrayList();
			
			if(section == null)return RuleCollection;
		
			if(section.HasChildNodes){
				foreach(XmlNode node in section.ChildNodes){
					if(node.NodeType != XmlNodeType.Element)
						continue;
					
					// The name comparison is exact and case-sensitive and ignores any namespace
					// prefix; other elements are skipped silently.
					if(node.LocalName != priorityKey)
						continue;
				
					XmlAttribute facilityAttr	= node.Attributes[facilityKey];
					XmlAttribute severityAttr	= node.Attributes[severityKey];
					
					EventLogPriorityEntry rule = new EventLogPriorityEntry();
					
					// Missing attributes leave the entry's defaults of `User` and `Notice` in
					// place; a present value is parsed here and parsed again by the property
					// setter.
					if(facilityAttr != null)
						rule.Facility = (Priority.ParseFacility( facilityAttr.Value )).ToString();
					
					if(severityAttr != null)
						rule.Severity = (Priority.ParseSeverity( severityAttr.Value )).ToString();

					// The `priority` node is passed as the section, so only the `regex` elements
					// nested inside this priority become its conditions.
					rule.Regexes = (ArrayList)(new EventLogRegexListSectionHandler()).Create( section, null, node );

					RuleCollection.Add( rule );
				}
			}
			
			return RuleCollection;
		}
	}
}
