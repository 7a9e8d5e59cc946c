/*
 * Builds a case-insensitive token table holding EXEDIR and ASSEMBLYDIR. If a protected "<exe
 * name>.seccfg" file sits beside the executable, it decodes the file with ConfigFileProtection and
 * adds each text node under its upper-cased element path below the root. A load or parse failure
 * is logged and leaves only the two directory values.
 */
using System;
using System.Xml;
using System.Collections;
using System.IO;
using GALRINOR.Common.Security;

namespace GALRINOR.Common
{
	public class StdAppValEvaluator : StrUtil.HashtableTokenEvaluator
	{
		/// <summary>
		/// Set only while the tree is being walked, so XmlToHtValues knows where to stop building a
		/// path.
		/// </summary>
		private XmlElement tmpRootElem;

		public StdAppValEvaluator()
			: base(new Hashtable())
		{
			CaseSensitive = false;

			string exeDir = FileUtil.GetExeDirectory();
			Values.Add("ExeDir".ToUpper(), exeDir);
			Values.Add("AssemblyDir".ToUpper(), FileUtil.GetExecutingAssemblyDirectory());
			
			string exePathName = FileUtil.GetExePathName();
			string exeFileName = Path.GetFileName(exePathName);
			
			string configFileName = Path.Combine(exeDir, exeFileName + ".seccfg");

			if(File.Exists(configFileName))
			{
				// load config file and analyze values
				try
				{
					string decodedConfigData = ConfigFileProtection.Load(configFileName);
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(decodedConfigData);
					if(doc.DocumentElement != null)
					{
						tmpRootElem = doc.DocumentElement;
						XmlUtil.EnumerateTreeNodes(doc.DocumentElement,
							XmlNodeType.Text,
							XmlToHtValues,
							null);
						tmpRootElem = null;
					}
				}
				catch(Exception ex)
				{
					log4net.LogManager.GetLogger(typeof(StdAppValEvaluator)).Error("Failed to load " + configFileName, ex);
				}
			}
		}

		/// <summary>
		/// Example: &lt;Root&gt;&lt;Db&gt;&lt;Server&gt;x&lt;/Server&gt;&lt;/Db&gt;&lt;/Root&gt;
		/// gives the key "DB/SERVER" with the value "x", and a later node with the same path
		/// overwrites it. The upward walk stops at the root, at a non-element parent, or at a null
		/// parent.
		/// </summary>
		void XmlToHtValues(XmlNode node, object[] args)
		{
			XmlText elem = (XmlText) node;

			// building a name
			string name = null;
			XmlNode parentNode = elem;
			while(true) 
			{
				parentNode = parentNode.ParentNode;
				if(parentNode == null) break;
				if(parentNode.NodeType != XmlNodeType.Element) break;
				if(parentNode == tmpRootElem) 
					break;

				if(name == null)
					name = parentNode.Name;
				else name = parentNode.Name + "/" + name;
			}

			string value = elem.Value;

			// a text directly in the root element has no name
			if (name != null)
				Values[name.ToUpper()] = value;
		}
	}
}
