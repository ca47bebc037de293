using System; using System.Globalization; using System.IO; using System.Xml; namespace Syslog.Console.Controls.ConfigCreator { public class AssemblyElementCreator { private string AssemblyID = string.Empty; private string AssemblyTypeName = string.Empty; private string AssemblyName = string.Empty; private string PublicKey = null; private CultureInfo CultureName = null; private Version AssemblyVersion = null; private string AssemblyPath = null; public AssemblyElementCreator(string id, string type, string name) { if (id == null) throw new ArgumentNullException("id"); if (type == null) throw new ArgumentNullException("type"); if (name == null) throw new ArgumentNullException("name");
            // Empty strings pass and are written as empty attributes.
            AssemblyID = id; AssemblyTypeName = type; AssemblyName = name; } public string ID { get { return AssemblyID; } } public string Type { get { return AssemblyTypeName; } } public string Name { get { return AssemblyName; } } public string PublicKeyToken { get { return PublicKey; } set { PublicKey = value; } }
        /// <summary>
        /// The value is stored as a CultureInfo, so an unknown name throws, and the getter returns
        /// the normalized name, e.g. "en-us" comes back as "en-US".
        /// </summary>
        public string Culture { get { if (CultureName != null) return CultureName.ToString(); else return null; } set { if (value != null) CultureName = new CultureInfo(value); else CultureName = null; } }
        public string Version { get { if (AssemblyVersion != null) return AssemblyVersion.ToString(); else return null; } set { if (value != null) AssemblyVersion = new Version(value); else AssemblyVersion = null; } }
        /// <summary>
        /// GetFullPath throws on malformed paths, but the value is kept exactly as given.
        /// </summary>
        public string Path { get { return AssemblyPath; } set { if (value != null) System.IO.Path.GetFullPath(value); AssemblyPath = value; } }
        public XmlNode ToNode() { return ToNode(string.Empty); }
        /// <summary>
        /// A null or empty string adds no child element. Otherwise only the root element of the
        /// parsed text is nested, and malformed text makes LoadXml throw. With no resolver set,
        /// external entities and DTDs are not fetched.
        /// </summary>
        public XmlNode ToNode(string innerConfig) { if (innerConfig == null || innerConfig == string.Empty) return ToNode((XmlNode) null); else { XmlDocument doc = new XmlDocument(); doc.XmlResolver = null; doc.LoadXml(innerConfig); return ToNode(doc.DocumentElement); } }
        /// <summary>
        /// ImportNode is required because innerConfig belongs to another document and cannot be
        /// appended directly. Attributes always come out as id, type, name, then whichever optional
        /// values are non-null. Each call builds a fresh document.
        /// </summary>
        public XmlNode ToNode(XmlNode innerConfig) { XmlDocument doc = new XmlDocument(); XmlElement element = doc.CreateElement("assembly"); XmlAttribute attId = doc.CreateAttribute("id"); attId.Value = ID; XmlAttribute attType = doc.CreateAttribute("type"); attType.Value = Type; XmlAttribute attName = doc.CreateAttribute("name"); attName.Value = Name; element.Attributes.Append(attId); element.Attributes.Append(attType); element.Attributes.Append(attName); if (PublicKeyToken != null) { XmlAttribute attKey = doc.CreateAttribute("publicKeyToken"); attKey.Value = PublicKeyToken; element.Attributes.Append(attKey); } if (Culture != null) { XmlAttribute attCulture = doc.CreateAttribute("culture"); attCulture.Value = Culture; element.Attributes.Append(attCulture); } if (Version != null) { XmlAttribute attVersion = doc.CreateAttribute("version"); attVersion.Value = Version; element.Attributes.Append(attVersion); } if (Path != null) { XmlAttribute attPath = doc.CreateAttribute("path"); attPath.Value = Path; element.Attributes.Append(attPath); } if (innerConfig != null) { XmlNode node = doc.ImportNode(innerConfig, true); element.AppendChild(node); } doc.AppendChild(element); return doc.DocumentElement; } public override string ToString() { return ToString(string.Empty); } public string ToString(string innerConfig) { return ToNode(innerConfig).OwnerDocument.OuterXml; } } }
