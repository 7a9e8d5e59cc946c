/*
 * Deserializes a configuration section into an object whose type is named in the section's type
 * attribute, using XmlSerializer on the whole section element. A null section returns null.
 * Deserialization errors are written to the debug output and rethrown as
 * ConfigurationErrorsException tied to that section.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Diagnostics;

namespace  GALRINOR.Common
{
	/// <summary>
	/// Description résumée de XmlConfigurator.
	/// </summary>
	public sealed class XmlConfigurator : IConfigurationSectionHandler
	{
		public XmlConfigurator()
		{
        }

		public object Create(object parent, object configContext, XmlNode section) 
		{ 
	        object config = null;
	        if (section == null)
	        {
		        return config;
	        }
	        XPathNavigator nav = section.CreateNavigator();
	        // The string() XPath call returns an empty string when the attribute is missing.
	        string typename = (string)nav.Evaluate("string(@type)");
	        Type t = Type.GetType(typename);
	        XmlSerializer ser = new XmlSerializer(t);
	        XmlNodeReader reader = new XmlNodeReader(section);
	        try 
	        {
				config = ser.Deserialize(reader);
			} 
			catch (System.Exception e) 
			{
				Debug.WriteLine(e.Message);
				throw new ConfigurationErrorsException(e.Message, e, section);
			}				
			finally
			{
				ser = null;
			}

			return config;
		}
    }
}
