using System.Xml;
using System.Configuration;

namespace GALRINOR.Common
{
	public class XmlConfigurationSectionHandler : IConfigurationSectionHandler
	{
		public XmlConfigurationSectionHandler()
		{
		}


#region IConfigurationSectionHandler members

		/// <summary>
		/// Implementation - Called by ConfigurationSettings to create the object based on the XML.
		/// </summary>
		/// <param name="parent">also the ConfigurationSettings object</param>
		/// <param name="configContext">HttpConfigurationContext object containing the VPath of the XML file</param>
		/// <param name="section">XmlNode of child node of sectionGroup element having our desired singleton's name (equal to "type" attribute) </param>
		/// <returns>ConfigurationSettings obj</returns>
		public object Create(object parent, object configContext, XmlNode section)
		{
			// The raw section node is returned unchanged, so whatever reads this section receives
			// an XmlNode and must read its attributes and children itself.
			return section;
		}

#endregion IConfigurationSectionHandler

	}
}
