/*
 * Turns the `<regex source="..">pattern</regex>` children of one node into an `ArrayList` of
 * `EventLogRegexEntry`, in document order. This handler is called by
 * `EventLogPriorityListSectionHandler` for each priority element.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Collections;

namespace Syslog.Config.EventLog.SectionHandler {
	/// <summary>
	/// Windowsイベントログの転送時に使用し，柔軟な設定ができるようにする
	/// </summary>
	public class EventLogRegexListSectionHandler : IConfigurationSectionHandler {
		const string regexKey	= "regex";
		const string sourceKey	= "source";

		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public EventLogRegexListSectionHandler() {
		}

		/// <summary>
		/// 設定に基づいた操作を行う。
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="configContext"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		public Object Create(Object parent, Object configContext, XmlNode section) {
			ArrayList RuleCollection = new ArrayList();
					
			if(section == null)return RuleCollection;
					
			if(section.HasChildNodes){
				foreach(XmlNode node in section.ChildNodes){
					if(node.NodeType != XmlNodeType.Element)
						continue;
						
					if(node.LocalName != regexKey)
						continue;
							
					XmlAttribute	sourceAttr		= node.Attributes[sourceKey];
					// The pattern is the element's text content; an empty element gives an empty
					// pattern, which matches every target.
					String			regexPattern	= node.InnerText;		
						
					EventLogRegexEntry rule = new EventLogRegexEntry();
				
					// Without a `source` attribute the condition tests the event source, although
					// an `EventLogRegexEntry` created directly defaults to the entry type.
					if(sourceAttr != null)
						rule.EventSource = sourceAttr.Value;
					else
						rule.EventSource = EventLogEventSourceType.Source.ToString();
								
					rule.RegexPattern = regexPattern;
									
					RuleCollection.Add( rule );
				}
			}
					
			return RuleCollection;
		}
	}
}
