/*
 * Encrypts a string into a small XML envelope and back using ProtectedData at machine scope.
 * EncodeString draws random entropy and stores it, itself protected, in element X. It stores the
 * Unicode text, protected with that entropy, in element Y, with both hex-encoded in CDATA next to
 * Version 1. DecodeString checks the root name and the version, unprotects X to recover the
 * entropy, and then uses it to unprotect Y. Load and Save wrap these calls around reading and
 * writing a whole file.
 */
using System;
using System.Xml;
using System.Security.Cryptography;

namespace GALRINOR.Common.Security
{
	public class ConfigFileProtection
	{
		public ConfigFileProtection()
		{
		}

		static void AppendValue(XmlElement elem, string name, string value)
		{
			XmlDocument doc = elem.OwnerDocument;
			XmlElement valueElem = doc.CreateElement(name);
			XmlText valueText = doc.CreateTextNode(value);
			valueElem.AppendChild(valueText);
			elem.AppendChild(valueElem);
		}

		/// <summary>
		/// Takes the first descendant with this tag at any depth below elem; a missing element
		/// throws.
		/// </summary>
		static string GetValue(XmlElement elem, string name)
		{
			XmlNodeList lst = elem.GetElementsByTagName(name);
			if(lst.Count == 0) throw new Exception("Xml element " + name + " not found");
			XmlElement extractElem = (XmlElement) lst[0];
			string text = extractElem.InnerText;
			return text;
		}

		static void AppendData(XmlElement elem, string name, byte[] value)
		{
			XmlDocument doc = elem.OwnerDocument;
			XmlElement valueElem = doc.CreateElement(name);
			string s = StrUtil.ByteToHex(value);
			XmlCDataSection valueText = doc.CreateCDataSection(s);
			valueElem.AppendChild(valueText);
			elem.AppendChild(valueElem);
		}

		/// <summary>
		/// Decodes the first CDATA child from hex, and an empty CDATA gives null. Plain text
		/// children are skipped, so a value stored as ordinary text ends in the exception below.
		/// </summary>
		static byte[] GetData(XmlElement elem, string name)
		{
			XmlNodeList lst = elem.GetElementsByTagName(name);
			if(lst.Count == 0) throw new Exception("Xml element " + name + " not found");
			XmlElement extractElem = (XmlElement) lst[0];
			XmlNodeList children = extractElem.ChildNodes;
			for(int i = 0; i < children.Count; i++)
			{
				XmlNode node = children.Item(i);
				if(node is XmlCDataSection)
				{
					XmlCDataSection cs = (XmlCDataSection) node;
					string s = cs.Value;
					if(String.IsNullOrEmpty(s)) return null; // empty value
					byte[] data = StrUtil.HexToByte(s);
					return data;
				}
			}
			throw new Exception("CData section not found in element " + name);
		}

		public static string EncodeString(string plainText)
		{
			XmlDocument jdoc = new XmlDocument();
			XmlElement topElem = jdoc.CreateElement("Protected");
			jdoc.AppendChild(topElem);

			// Fresh random entropy on each call, so encoding the same text twice gives different
			// output.
			byte[] entropy = new byte[128];
			using (RandomNumberGenerator rng = new RNGCryptoServiceProvider())
			{
				rng.GetBytes(entropy);
			}

			// LocalMachine scope lets any account on the same machine unprotect the data, but
			// another machine cannot.
			byte[] enc1 = ProtectedData.Protect(entropy, null, DataProtectionScope.LocalMachine);

			AppendValue(topElem, "Version", "1");
			AppendData(topElem, "X", enc1);

			byte[] input = System.Text.Encoding.Unicode.GetBytes(plainText);
			byte[] enc2 = ProtectedData.Protect(input, entropy, DataProtectionScope.LocalMachine);
			
			AppendData(topElem, "Y", enc2);
			
			return jdoc.InnerXml;
		}

		public static string DecodeString(string dataString)
		{
			XmlDocument jdoc = new XmlDocument();
			jdoc.LoadXml(dataString);
			XmlElement topElem = jdoc.DocumentElement;
			// Any root other than Protected, or a Version other than "1", is rejected before any
			// decoding.
			bool invalidData = true;
			if(topElem != null)
			{
				if(topElem.Name == "Protected")
				{
					string version = GetValue(topElem, "Version");
					if(version == "1") invalidData = false;
				}
			}
			if(invalidData) throw new Exception("Invalid secure data format");

			byte[] keyData = GetData(topElem, "X");
			// Without X the entropy cannot be recovered, so Y cannot be unprotected.
			if(keyData == null) throw new Exception("Data cannot be decoded");
			byte[] dataToDecode = GetData(topElem, "Y");

			byte[] entropy = ProtectedData.Unprotect(keyData, null, DataProtectionScope.LocalMachine);
			byte[] plaintext = ProtectedData.Unprotect(dataToDecode, entropy, DataProtectionScope.LocalMachine);

			// Decoding uses the same UTF-16 encoding that EncodeString used for the plaintext.
			string origStr = System.Text.Encoding.Unicode.GetString(plaintext);
			return origStr;
		}

		public static string Load(string fileName)
		{
			string encodedData = System.IO.File.ReadAllText(fileName);
			return DecodeString(encodedData);
		}

		public static void Save(string fileName, string plainText)
		{
			string encodedStr = EncodeString(plainText);
			System.IO.File.WriteAllText(fileName, encodedStr);
		}
	}
}
