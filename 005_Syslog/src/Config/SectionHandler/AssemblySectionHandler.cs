/*
 * Reads `<assembly>` elements into an `AssemblyEntryCollection` keyed by each entry's `id`. The
 * `id`, `type` and `name` attributes are required, and the optional attributes fill in the token,
 * culture, version and file path used later to load the module. Each element's inner XML is kept
 * as the module's configuration string.
 */
using System;
using System.Xml;
using System.Configuration;

namespace Syslog.Config.SectionHandler {
	/// <summary>
	/// アセンブリを読み込むための情報を作成するセクションハンドラー
	/// </summary>
	public class AssemblySectionHandler : IConfigurationSectionHandler {
		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public AssemblySectionHandler() {
		}

		/// <summary>
		/// 設定に基づいた操作を行う。
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="configContext"></param>
		/// <param name="section"></param>
		/// <returns></returns>
		public Object Create(Object parent, Object configContext, XmlNode section) {
			AssemblyEntryCollection	collection	= new AssemblyEntryCollection();
			
			// `section` must not be null; unlike the other handlers, there is no empty-section
			// shortcut here.
			foreach(XmlNode node in section.ChildNodes){
				// The name test ignores case, and comment or text nodes fail it because their
				// `LocalName` values start with "#".
				if(node.LocalName.ToLower() != "assembly")
					continue;

				//****************************************************************
				// アセンブリロード情報抽出
				//****************************************************************
				AssemblyEntry entry		= new AssemblyEntry();
				// Everything nested inside the element is passed on unparsed as the module's
				// configuration string.
				entry.Config			= node.InnerXml;

				XmlAttributeCollection attrs	= node.Attributes;

				XmlNode id			= attrs.GetNamedItem("id");
				XmlNode type		= attrs.GetNamedItem("type");
				XmlNode name		= attrs.GetNamedItem("name");
				XmlNode publicKey	= attrs.GetNamedItem("publicKeyToken");
				XmlNode culture		= attrs.GetNamedItem("culture");
				XmlNode version		= attrs.GetNamedItem("version");
				XmlNode path		= attrs.GetNamedItem("path");

				// An element lacking `id`, `type` or `name` is skipped without any error.
				if(id == null)
					continue;
				if(type == null)
					continue;		
				if(name == null)
					continue;

				//****************************************************************
				// アセンブリロード情報へ変換
				//****************************************************************
				entry.ID	= id.Value;
				// The `Type` setter throws when the attribute is present but empty, which aborts
				// the whole section.
				entry.Type	= type.Value;
				entry.Name	= name.Value;
				
				if(publicKey != null)
					entry.PublicKeyToken	= publicKey.Value;
				
				if(culture != null)
					entry.Culture			= culture.Value;

				// `Version` is parsed with the `Version` constructor, so a malformed string such
				// as "1.x" throws and aborts the section.
				if(version != null)
					entry.Version			= version.Value;

				if(path != null)
					entry.Path				= path.Value;

				//****************************************************************
				// コレクションへ格納
				//****************************************************************
				collection.Add( entry );
			}
			
			// A deep copy is returned, with each `AssemblyEntry` and its `AssemblyName` cloned;
			// entries sharing an `id` are all kept.
			return collection.Clone();
		}
	}
}
