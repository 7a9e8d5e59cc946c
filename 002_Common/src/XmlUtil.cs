/*
 * Static helpers for XmlElement trees and XML files: finding, creating, removing and reading child
 * elements by local name, walking a tree with a callback, XmlSerializer round trips through files,
 * and a plain text scan for the content of a simple tag. Lookups look only at direct children and
 * compare LocalName with case-sensitive Equals, so namespace prefixes are ignored. Value helpers
 * treat an absent node and empty text alike, returning the caller's default.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections;

namespace GALRINOR.Common
	{
	public class XmlUtil
		{
		public XmlUtil()
			{
			}

		/// <summary>
		/// Returns the first matching element in document order, or null; later siblings with the
		/// same name are never seen by GetChild, GetValue, SetValue or RemoveChild.
		/// </summary>
		public static XmlElement GetChild(XmlElement root, string name)
			{
			XmlNodeList nodes = root.ChildNodes;			
			for (int i = 0; i < nodes.Count; i++)
				{
				XmlNode cn = nodes.Item(i);
				if (!(cn is XmlElement)) continue;				
				if (cn.LocalName.Equals(name))
					return (XmlElement) cn;
				}
			return null;
			}

		public static ArrayList GetChildren(XmlElement root, string name)
			{
			ArrayList children = new ArrayList();
			XmlNodeList nodes = root.ChildNodes;			
			for (int i = 0; i < nodes.Count; i++)
				{
				XmlNode cn = nodes.Item(i);
				if (!(cn is XmlElement)) continue;				
				if (cn.LocalName.Equals(name))
					children.Add(cn);
				}
			return children;
			}

		public static ArrayList GetChildNames(XmlElement elem)
			{
			ArrayList arr = new ArrayList();
			XmlNodeList nodes = elem.ChildNodes;
			foreach (XmlNode cn in nodes)
				{
				if (!(cn is XmlElement))
					continue;				
				arr.Add(cn.LocalName);
				}
			return arr;
			}

		public static ArrayList GetChildElements(XmlElement elem)
			{
			ArrayList arr = new ArrayList();
			XmlNodeList nodes = elem.ChildNodes;
			foreach (XmlNode cn in nodes)
				{
				if (!(cn is XmlElement))
					continue;				
				arr.Add(cn);
				}
			return arr;
			}

		/// <summary>
		/// Removes only the first matching child; no match is a silent no-op.
		/// </summary>
		public static void RemoveChild(XmlElement root, string name)
			{
			XmlElement chld = GetChild(root, name);
			if (chld == null) return;
			root.RemoveChild(chld);
			}

		/// <summary>
		/// Reuses the first match or appends a new child, which is created without a namespace.
		/// </summary>
		public static XmlElement CondCreateChild(XmlElement root, string name)
			{
			XmlElement elem = GetChild(root, name);
			if (elem == null)
				{
				XmlDocument doc = root.OwnerDocument;
				elem = doc.CreateElement(name);
				root.AppendChild(elem);
				}
			return elem;
			}

		public static XmlElement CreateChild(XmlElement root, string name)
			{
			XmlDocument doc = root.OwnerDocument;
			XmlElement elem = doc.CreateElement(name);
			root.AppendChild(elem);
			return elem;
			}

		public static string GetValue(XmlElement root, string name, string defVal)
			{
			XmlElement elem = GetChild(root, name);
			if (elem == null) return defVal;
			// InnerText gathers the text of all descendants, not only direct text.
			string val = StrUtil.TrimAndNullIfEmpty(elem.InnerText);
			if (val == null) return defVal;
			return val;
			}

		public static string GetAttribute(XmlElement elem, string name, string defVal)
			{
			// XmlElement.GetAttribute returns an empty string for a missing attribute, so missing
			// and empty both give defVal.
			String value = elem.GetAttribute(name);
			if (String.IsNullOrEmpty(value))
				return defVal;
			return value;
			}

		public static void SetValue(XmlElement root, string name, string value)
			{
			XmlElement elem = CondCreateChild(root, name);
			elem.InnerText = value;
			}

		public delegate void NodeEnumerationCallback(XmlNode node, object [] args);

		/// <summary>
		/// Walks depth first in document order; root itself is never passed to callback, and
		/// XmlNodeType.None still walks the whole tree but calls nothing.
		/// </summary>
		public static void EnumerateTreeNodes(XmlNode root, XmlNodeType nodeType, NodeEnumerationCallback callback, object[] args)
			{
			foreach (XmlNode node in root)
				{
				if (nodeType != XmlNodeType.None)
					{
					if (node.NodeType.Equals(nodeType))
						{
						callback(node, args);
						}
					}
				EnumerateTreeNodes(node, nodeType, callback, args);
				}
			}
		
		public static void SerializeToFile(object obj, string sFileName)
			{
			// The StreamWriter overwrites an existing file and is closed in finally even when
			// serialisation throws.
			TextWriter writer = new StreamWriter(sFileName);
			try
				{
				XmlSerializer ser = new XmlSerializer(obj.GetType());
				ser.Serialize(writer, obj);
				}
			finally
				{
				writer.Close();
				}
			}

		public static object DeserializeFromFile(Type objectType, string sFileName)
			{
			TextReader reader = new StreamReader(sFileName);
			try
				{
				XmlSerializer ser = new XmlSerializer(objectType);
				return ser.Deserialize(reader);
				}
			finally
				{
				reader.Close();
				}
			}

		public static string FindElementInString(string input, string nodeName)
			{
			return FindElementInStringEx(input, nodeName, 0, StringComparison.OrdinalIgnoreCase, true);
			}

		public static string FindElementInString(string input, string nodeName, int startIndex)
			{
			return FindElementInStringEx(input, nodeName, startIndex, StringComparison.OrdinalIgnoreCase, true);
			}

		public static string FindElementInStringEx(string input, string nodeName, int startIndex, StringComparison stringComparison, bool throwExceptionIfNoEndingTag)
			{
			// Only the exact form <name> matches, so a start tag with attributes or whitespace is
			// not found.
			string startTag = string.Format("<{0}>", nodeName);
			string endingTag = string.Format("</{0}>", nodeName);
			int iStart = input.IndexOf(startTag, startIndex, stringComparison);
			if (iStart < 0)
				{
				return null;
				}

			// For input <a><b>x</b></a> and name b, the start tag sits at 3, content begins at 6,
			// the end tag is found at 7, and x is returned.
			iStart += startTag.Length;

			// The first closing tag after the start ends the match, so a nested element of the
			// same name cuts the content short.
			int iEnd = input.IndexOf(endingTag, iStart, stringComparison);
			if (iEnd < 0)
				{
				if (throwExceptionIfNoEndingTag)
					throw new Exception(string.Format("ending tag {0} not found in Xml text", endingTag));
				else
					return null;
				}

			return input.Substring(iStart, iEnd-iStart);
			}

		/// <summary>
		/// Load document from file
		/// </summary>
		public static XmlDocument LoadDocument(string pathName)
			{
			string xmlText = FileUtil.LoadString(pathName);
			XmlDocument doc = new XmlDocument();
			// External resources are not resolved; the text is read whole and then parsed with
			// LoadXml.
			doc.XmlResolver = null;
			doc.LoadXml(xmlText);
			return doc;
			}
		}
	}
