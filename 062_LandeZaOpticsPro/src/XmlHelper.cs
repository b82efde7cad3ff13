using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Data;

namespace LandeZa.OpticsPro
{
	public class XmlHelper
	{
		/// <summary>
		/// Build an xml doc empty with the header and root nodes.
		/// </summary>
		/// <param name="doc"></param>
		/// <returns>Root node</returns>
		static public XmlElement BuildEmptyDoc(XmlDocument doc)
		{
			// Build header
			doc.PreserveWhitespace = true;
			XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
			// The declaration is prepended so it comes before the root element.
			doc.PrependChild(xmldecl);

			// Build "root" element
			XmlElement root = doc.CreateElement("root");
			doc.AppendChild(root);

			return root;
		}


		/// <summary>
		/// Retrieved the attribute value with the speified name
		/// </summary>
		/// <param name="doc">The document</param>
		/// <param name="node">The parent node</param>
		/// <param name="name">The attribute name</param>
		/// <returns>Null if the attribute is not found</returns>
		static public string GetAttribute(XmlDocument doc, XmlNode node, string name)
		{
			// A node with no attribute collection, such as a text node, makes this throw.
			XmlAttribute item = node.Attributes[name];
			if (item == null) return null;
			return item.Value;
		}

		/// <summary>
		/// Add a new attribute with the specified name and value. If the attribute already exists, just change its value.
		/// </summary>
		/// <param name="doc">The document</param>
		/// <param name="node">The parent node</param>
		/// <param name="name">The attribute name</param>
		/// <param name="value">The attribute value</param>
		static public void SetAttribute(XmlDocument doc, XmlNode node, string name, string value)
		{
			// Test if the attribute aleady exists
			XmlAttribute item = node.Attributes[name];
			if (item == null)
			{
				item = doc.CreateAttribute(name);
			}
			item.Value = value;
			// Appending an attribute that is already present leaves a single instance.
			node.Attributes.Append(item);
		}


		/// <summary>
		/// Remove the attribute with the specified name
		/// </summary>
		/// <param name="node">The node where the attribute will be deleted</param>
		/// <param name="name">The attribute name</param>
		static public void RemoveAttribute(XmlNode node, string name)
		{
			// Test if the attribute aleady exists
			XmlAttribute item = node.Attributes[name];
			if (item == null)
			{
				return;
			}
			node.Attributes.Remove(item);

		}

		/// <summary>
		/// Searches direct children only and returns the first whose attribute text equals itemID;
		/// null when nodeFrom is null or nothing matches.
		/// </summary>
		static public XmlNode FindNodeFrom(XmlNode nodeFrom, string AttributeName, string itemID)
		{
			if (nodeFrom == null)
				return null;

			foreach (XmlNode item in nodeFrom)
			{
				if (item.Attributes != null && item.Attributes[AttributeName] != null && item.Attributes[AttributeName].InnerText == itemID)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Load an xml document
		/// </summary>
		/// <returns>Null if the file can't be read</returns>
		static public XmlDocument LoadXmlDoc(string i_path)
		{
			if (!File.Exists(i_path)) return null;

			// An open failure, such as a locked file, throws here, outside the try block.
			Stream s = new FileStream(i_path, FileMode.Open, FileAccess.Read);
			if (s == null) return null;

			XmlDocument xmldoc = null;
			try
			{
				XmlTextReader reader = new XmlTextReader(s);
				// A null resolver stops external DTDs and entities from being fetched.
				reader.XmlResolver = null;
				DataSet ds = new DataSet();
				// The XML is round-tripped through a DataSet, so the returned document is the
				// DataSet's rendering of it, not the file text as written.
				ds.ReadXml(reader, XmlReadMode.InferTypedSchema);
				reader.Close();

				string strXml = ds.GetXml();
				
				xmldoc = new XmlDocument();
				xmldoc.LoadXml(strXml);
			}
			catch
			{
			}
			s.Close();
			s.Dispose();

			// Null when the file is missing or the content can't be parsed.
			return xmldoc;
		}


		/// <summary>
		/// Save the xml document
		/// </summary>
		/// <param name="doc">The document to save</param>
		/// <param name="strFile">The file name</param>
		static public void SaveDocToXml(XmlDocument doc, string strFile)
		{
			// A null or empty file name is ignored; write errors reach the caller.
			if (string.IsNullOrEmpty( strFile ))
				return;
			FileStream ts = new FileStream(strFile, System.IO.FileMode.Create);
			try
			{
				doc.Save(ts);

				ts.Flush();
			}
			finally
			{
				ts.Close();
			}
		}
	}
}
