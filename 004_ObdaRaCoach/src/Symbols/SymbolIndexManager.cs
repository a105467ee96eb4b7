/*
 * Provides one shared SymbolIndexManager for symbol index documents. It reduces an index with an
 * embedded XSLT, compares two element trees, and carries a user's library and symbol settings from
 * an old index into a new collection index. SymbolStore.IsModifiedIndex calls the first two, in
 * that order. MergeIndex changes indexSymColl in place and only reads indexUser.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;


namespace ObdaRa.Coach.Symbols
{
	#region SymbolIndexManager
	public class SymbolIndexManager
	{
		#region Instance
		public static SymbolIndexManager Instance
		{
			get {
				if (instance == null)
					instance = new SymbolIndexManager();
				return instance;
			}
		}
		#endregion

		#region ExtractIndexContents
		public XmlDocument ExtractIndexContents(XmlDocument index)
		{
			// prepare transform
			if (transformExtractReducedIndex == null)
			{
				// The transform is compiled on the first call and kept for later ones. The
				// stylesheet is an embedded resource named after this type's namespace, and
				// TrustedXslt allows document() and script in it.
				transformExtractReducedIndex = new XslCompiledTransform();

				Type type = this.GetType();
				using (Stream stream = type.Assembly.GetManifestResourceStream(type.Namespace + ".SymCollExtractIndexContents.xslt"))
				{
					XmlTextReader reader = new XmlTextReader(stream);
					transformExtractReducedIndex.Load(reader, XsltSettings.TrustedXslt, Resolver);
					reader.Close();
				}
			}

			// build the new index
			XmlDocument xmlDocResult = new XmlDocument(index.NameTable);
			// The result is a new document that shares the name table of index; index itself is
			// not changed.
			using (XmlWriter xmlWriter = xmlDocResult.CreateNavigator().AppendChild())
			{
				transformExtractReducedIndex.Transform(index.CreateNavigator(), null, xmlWriter);
			}

			return xmlDocResult;
		}

		private XmlResolver Resolver
		{
			get {
				if (resolver == null)
					resolver = new XmlUrlResolver();
				return resolver;
			}
		}
		#endregion

		#region IsDifferentXmlElt
		/// <summary>
		/// Elements match when their names, their attributes (by name and value, in any order) and
		/// their element children (in document order, recursively) all match. Text is compared only
		/// on elements without child elements, and comments are ignored. Two nulls or the same
		/// reference count as equal.
		/// </summary>
		public bool IsDifferentXmlElt(XmlElement xmlElt1, XmlElement xmlElt2)
		{
			if (xmlElt1 == xmlElt2)
				return false;
			if ((xmlElt1 == null) || (xmlElt2 == null))
				return true;
			if (xmlElt1.Name != xmlElt2.Name)
				return true;

			// test attributes
			if (xmlElt1.Attributes.Count != xmlElt2.Attributes.Count)
				return true;
			foreach (XmlAttribute xmlAttr1 in xmlElt1.Attributes)
			{
				XmlAttribute xmlAttr2 = xmlElt2.Attributes[xmlAttr1.Name];
				if ((xmlAttr2 == null) || (xmlAttr1.Value != xmlAttr2.Value))
					return true;
			}

			// test child nodes
			XmlNodeList xmlNodeList1 = xmlElt1.SelectNodes("*");
			XmlNodeList xmlNodeList2 = xmlElt2.SelectNodes("*");
			if (xmlNodeList1.Count != xmlNodeList2.Count)
				return true;
			int count = xmlNodeList1.Count;
			for (int i = 0; i < count; i++)
			{
				XmlElement xmlChildElt1 = (XmlElement) xmlNodeList1[i];
				XmlElement xmlChildElt2 = (XmlElement) xmlNodeList2[i];
				if (IsDifferentXmlElt(xmlChildElt1, xmlChildElt2))
					return true;
			}
			if ((count == 0) 
				&& (xmlElt1.InnerText != xmlElt2.InnerText))
				return true;

			return false;
		}
		#endregion

		#region MergeIndex
		/// <summary>
		/// When indexUser has a library with the same name, the listed library attributes come from
		/// the user's copy, and those missing there are removed. Symbols are merged even when there
		/// is no such library. A symbol matches anywhere in indexUser by equal id, name and image
		/// file, and symbols without an image file are skipped. Returns indexSymColl.
		/// </summary>
		public XmlDocument MergeIndex(XmlDocument indexSymColl, XmlDocument indexUser)
		{
			// iterate symbol libraries
			foreach (XmlElement xmlEltSymLibNew in indexSymColl.SelectNodes("/coachsym/symlib"))
			{
				string name = xmlEltSymLibNew.GetAttribute("name");
				XmlElement xmlEltSymLibOld = (XmlElement) 
					indexUser.SelectSingleNode(string.Format(
												"/coachsym/symlib[@name={0}]", 
												XPathLiteral(name)));
				if (xmlEltSymLibOld != null)
				{
					// copy attributes of symbol library
					foreach (string attrName in mergeIndexSymLibAtt)
					{
						XmlAttribute attr = xmlEltSymLibOld.GetAttributeNode(attrName);
						if (attr != null)
							xmlEltSymLibNew.SetAttributeNode(
								(XmlAttribute) indexSymColl.ImportNode(attr, false));
						else
							xmlEltSymLibNew.RemoveAttribute(attrName);
					}
				}

				// iterate symbols
				foreach (XmlElement xmlEltSymNew in xmlEltSymLibNew.SelectNodes("sym"))
				{
					string id   = xmlEltSymNew.GetAttribute("id");
					string name2 = xmlEltSymNew.GetAttribute("name");
					XmlNode xmlNode = xmlEltSymNew.SelectSingleNode("image/@file");
					if (xmlNode != null)
					{
						string file = xmlNode.Value;
						XmlElement xmlEltSymOld = (XmlElement) indexUser.SelectSingleNode(
							string.Format(
								"/coachsym/symlib/sym[@id={0} and @name={1} and image/@file={2}]",
								XPathLiteral(id), XPathLiteral(name2), XPathLiteral(file)));
						if (xmlEltSymOld != null)
						{
							// copy attributes of symbol
							foreach (string attrName in mergeIndexSymAtt)
							{
								XmlAttribute attr = xmlEltSymOld.GetAttributeNode(attrName);
								if (attr != null)
									xmlEltSymNew.SetAttributeNode(
										(XmlAttribute) indexSymColl.ImportNode(attr, false));
								else
									xmlEltSymNew.RemoveAttribute(attrName);
							}

							// copy color substitution
							XmlElement xmlEltColorSubstOld = (XmlElement) xmlEltSymOld.SelectSingleNode("colorSubst");
							XmlElement xmlEltColorSubstNew = (XmlElement) xmlEltSymNew.SelectSingleNode("colorSubst");
							// The old element is removed first, so at most one colorSubst remains.
							// When the user's symbol had none, the merged symbol ends up with
							// none.
							if (xmlEltColorSubstNew != null)
								xmlEltSymNew.RemoveChild(xmlEltColorSubstNew);
							if (xmlEltColorSubstOld != null)
								xmlEltSymNew.AppendChild(indexSymColl.ImportNode(xmlEltColorSubstOld, true));
						}
					}
				}
			}
			return indexSymColl;
		}

		/// <summary>
		/// Builds an XPath 1.0 string literal, which has no escape syntax. Example: O'Neil is
		/// wrapped in double quotes instead of single ones.
		/// </summary>
		internal static string XPathLiteral(string value)
		{
			if (value.IndexOf('\'') < 0)
				return "'" + value + "'";
			if (value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			// Example: a'b"c contains both quote kinds and becomes concat('a', "'", 'b"c').
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}
		#endregion

		#region private members
		private static SymbolIndexManager instance;

		/// <summary>
		/// Library attributes that MergeIndex takes from the user index; mergeIndexSymAtt below
		/// lists the same for each matched symbol.
		/// </summary>
		private string[] mergeIndexSymLibAtt = { "active", 
											   "previewwidth", "previewheight",
											   "sympalwidth", "sympalheight" };
		private string[] mergeIndexSymAtt =    { "active", "group", 
											   "defaultwidth", "defaultheight",
											   "angle", "flip" };

		private XmlResolver resolver;

		private XslCompiledTransform transformExtractReducedIndex;

		private SymbolIndexManager()
		{
		}
		#endregion
	}
	#endregion
}
