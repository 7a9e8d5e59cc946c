/*
 * Reads parameters from an XML element: each value is the trimmed text of a child element with
 * that name, and child elements become further sources. Child sources are built through the
 * virtual CreateParametersSource, so a subclass can wrap every node it returns in its own type.
 */
using System;
using System.Collections;
using System.Xml;

namespace GALRINOR.Common
	{
	public class XmlParametersSource : IParametersSource
		{
		//Implementation is an XML node
		XmlElement m_impl;

		public XmlParametersSource(string fileName)
			{
			XmlDocument doc = new XmlDocument();
			// A null XmlResolver keeps external DTDs and entities from being fetched while
			// loading.
			doc.XmlResolver = null;
			doc.Load(fileName);
			if (null == doc.DocumentElement)
				{
				XmlElement elem = doc.CreateElement("root");				
				doc.AppendChild(elem);
				}

			m_impl = doc.DocumentElement;
			}

		public XmlParametersSource(XmlElement impl)
			{
			m_impl = impl;
			}

		public XmlElement Element
			{
			get
				{
				return m_impl;
				}
			}

		virtual public IParametersSource CreateParametersSource(XmlElement elem)
			{
			return new XmlParametersSource(elem);
			}

		public override object Get(string name)
			{
			// Only the first matching child is read; a missing or blank child gives null.
			object value = XmlUtil.GetValue(m_impl, name, null);
			return value;
			}

		public override string GetDisplayName()
			{
			return "Xml";
			}

		public override IParametersSource GetNode(string name)
			{
			XmlElement elem = XmlUtil.GetChild(m_impl, name);
			if (elem == null) return null;
			IParametersSource node = CreateParametersSource(elem);
			return node;
			}

		public override ArrayList GetChildNodeReaders(string nameFilter)
			{
			XmlNodeList nodes = m_impl.ChildNodes;
			ArrayList arr = new ArrayList();
			for (int i = 0; i < nodes.Count; i++)
				{
				XmlNode cn = nodes.Item(i);
				// Comments, text and other non-element nodes are skipped; a null filter keeps
				// every element.
				if (!(cn is XmlElement)) continue;
				if (nameFilter != null)
					{
					if (!cn.LocalName.Equals(nameFilter))
						continue;
					}
				arr.Add(CreateParametersSource((XmlElement) cn));
				}
			return arr;
			}

		public override ArrayList GetValueNames()
			{
			ArrayList arr = new ArrayList();
			XmlNodeList nodes = m_impl.ChildNodes;
			for (int i = 0; i < nodes.Count; i++)
				{
				XmlNode cn = nodes.Item(i);
				if (!(cn is XmlElement)) continue;
				arr.Add(cn.LocalName);
				}
			return arr;
			}
		}
	}
