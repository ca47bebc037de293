/*
 * Builds one XML "assembly" element with id, type and name attributes, optional publicKeyToken,
 * culture, version and path attributes, and an optional nested configuration node. The three
 * required values are fixed by the constructor. The optional ones are set through properties, and
 * culture and version are parsed into CultureInfo and Version, so their normalized text is what
 * gets written. Every ToNode overload ends in the XmlNode one, and ToString serializes the
 * document that node belongs to.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;

namespace Syslog.Console.Controls.ConfigCreator
{
	public class AssemblyElementCreator
	{
		#region メンバ変数
		private string AssemblyID = string.Empty;
		private string	AssemblyTypeName = string.Empty;
		private string	AssemblyName = string.Empty;
		private string	PublicKey = null;
		private CultureInfo CultureName = null;
		private Version	AssemblyVersion = null;
		private string AssemblyPath = null;
		#endregion

		#region コンストラクタ
		public AssemblyElementCreator(string id, string type, string name)
		{
			// The arguments are checked in the order id, type, name, so only the first null one is
			// reported.
			if(id == null)
				throw new ArgumentNullException("id");
			else if(type == null)
				throw new ArgumentNullException("type");
			else if(name == null)
				throw new ArgumentNullException("name");
			else
			{
				AssemblyID = id;
				AssemblyTypeName = type;
				AssemblyName = name;
			}
		}
		#endregion

		#region プロパティ
		public string ID
		{
			get{return AssemblyID;}
		}
		public string Type
		{
			get{return AssemblyTypeName;}
		}
		public string Name
		{
			get{return AssemblyName;}
		}
		public string PublicKeyToken
		{
			get{return PublicKey;}
			set{PublicKey = value;}
		}
		public string Culture
		{
			get
			{
				if(CultureName != null)
					return CultureName.ToString();
				else
					return null;
			}
			// An unknown culture name makes the CultureInfo constructor throw here, not later when
			// the XML is written.
			set
			{
				if(value != null)
					CultureName = new CultureInfo(value);
				else
					CultureName = null;
			}
		}
		public string Version
		{
			get
			{
				if(AssemblyVersion != null)
					return AssemblyVersion.ToString();
				else
					return null;
			}
			set
			{
				if(value != null)
					AssemblyVersion = new Version(value);
				else
					AssemblyVersion = null;
			}
		}
		public string Path
		{
			get{return AssemblyPath;}
			set
			{
				if(value != null)
					System.IO.Path.GetFullPath(value);
				AssemblyPath = value;
			}
		}
		#endregion

		#region XML化
		public XmlNode ToNode()
		{
			return this.ToNode(string.Empty);
		}

		public XmlNode ToNode(string innerConfig)
		{
			// A null or empty string means the assembly element gets no child, so it is routed to
			// the XmlNode overload with null.
			if(innerConfig == null || innerConfig == string.Empty)
				return this.ToNode((XmlNode)null);
			else
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs or entities named in the string are not fetched
				// during LoadXml.
				doc.XmlResolver = null;
				doc.LoadXml(innerConfig);
				// Only the root element is nested, so comments or processing instructions outside
				// it are dropped; text without exactly one root element makes LoadXml throw.
				return this.ToNode(doc.DocumentElement);
			}
		}

		public XmlNode ToNode(XmlNode innerConfig)
		{
			// Each call builds a new document, so the returned element's OwnerDocument holds only
			// this element; ToString relies on that.
			XmlDocument outputDoc = new XmlDocument();
			XmlElement assemblyInfo = outputDoc.CreateElement("assembly");

			XmlAttribute id = outputDoc.CreateAttribute("id");
			id.Value = this.ID;
			XmlAttribute type = outputDoc.CreateAttribute("type");
			type.Value = this.Type;
			XmlAttribute name = outputDoc.CreateAttribute("name");
			name.Value = this.Name;

			assemblyInfo.Attributes.Append(id);
			assemblyInfo.Attributes.Append(type);
			assemblyInfo.Attributes.Append(name);
			
			if(this.PublicKeyToken != null)
			{
				XmlAttribute publicKeyToken = outputDoc.CreateAttribute("publicKeyToken");
				publicKeyToken.Value = this.PublicKeyToken;
				assemblyInfo.Attributes.Append(publicKeyToken);
			}
			if(this.Culture != null)
			{
				XmlAttribute culture = outputDoc.CreateAttribute("culture");
				culture.Value = this.Culture;
				assemblyInfo.Attributes.Append(culture);
			}
			if(this.Version != null)
			{
				XmlAttribute version = outputDoc.CreateAttribute("version");
				version.Value = this.Version;
				assemblyInfo.Attributes.Append(version);
			}
			if(this.Path != null)
			{
				XmlAttribute path = outputDoc.CreateAttribute("path");
				path.Value = this.Path;
				assemblyInfo.Attributes.Append(path);
			}

			if(innerConfig != null)
			{
				// A node from another document cannot be appended directly, so it is deep-copied
				// into this one; the caller's node is left where it was.
				XmlNode child = outputDoc.ImportNode(innerConfig, true);
				assemblyInfo.AppendChild(child);
			}

			outputDoc.AppendChild(assemblyInfo);

			return outputDoc.DocumentElement;
		}
		#endregion
		

		#region ToString()
		public override string ToString()
		{
			return ToString(string.Empty);
		}

		public string ToString(string innerConfig)
		{
			// Serializes the whole owning document; no XML declaration is added, so the text
			// starts with the assembly element itself.
			return this.ToNode(innerConfig).OwnerDocument.OuterXml;
		}
		#endregion
	}
}
