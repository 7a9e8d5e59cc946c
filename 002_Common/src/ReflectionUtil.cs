/*
 * Static helpers that read, set and invoke members by name, and that load assemblies and create
 * objects by name. A string value is converted to the property's type through an enum parse or the
 * type's static Parse method. Both SetObjectProperties overloads send each name and value pair,
 * taken from an XML element's children or from a Parameters node, into SetObjectProperty.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Xml;

namespace GALRINOR.Common
{
	public class ReflectionUtil
	{
		/// <summary>
		/// Enums parse by member name; other types need a static Parse(string), e.g. int with "42"
		/// gives a boxed 42, and a type without Parse throws.
		/// </summary>
		public static object InvokeParse(Type valueType, string valueString)
		{
			object o = null;
			if (valueType.IsEnum)
			{
				o = Enum.Parse(valueType, valueString);
			}
			else o = valueType.InvokeMember("Parse",
				BindingFlags.NonPublic |
				BindingFlags.Static |
				BindingFlags.Public |
				BindingFlags.InvokeMethod,
				null, valueType, new object[] { valueString });
			return o;
		}

		public static void SetObjectProperty(object obj,
			string propertyName,
			string propertyValueString)
		{
			// The public-only lookup just confirms the property exists and supplies its type; the
			// setter call itself also binds non-public members.
			Type tp = obj.GetType();
			PropertyInfo pi = tp.GetProperty(propertyName);
			if (pi == null)
				throw new Exception("Property with name [" + propertyName + "] is not found in target object");
			Type propertyType = pi.PropertyType;

			// Strings are assigned as given, so null stays null; any other type goes through
			// InvokeParse, e.g. "true" for a bool property.
			object newValueObject = null;
			if (propertyType.Equals(typeof(string)))
				newValueObject = propertyValueString;
			else
				newValueObject = InvokeParse(propertyType, propertyValueString);

			tp.InvokeMember(propertyName,
				BindingFlags.NonPublic |
				  BindingFlags.Instance |
				  BindingFlags.Public |
				  BindingFlags.SetProperty,
				null, obj, new object[] { newValueObject });
		}

		public static void SetObjectPropertyValue(object obj,
			string propertyName,
			object propertyValue)
		{
			Type tp = obj.GetType();
			PropertyInfo pi = tp.GetProperty(propertyName);
			if (pi == null)
				throw new Exception("Property with name [" + propertyName + "] is not found in target object");

			tp.InvokeMember(propertyName,
				BindingFlags.NonPublic |
				  BindingFlags.Instance |
				  BindingFlags.Public |
				  BindingFlags.SetProperty,
				null, obj, new object[] { propertyValue });
		}

		public static object GetObjectProperty(object obj, string propertyName)
		{
			Type tp = obj.GetType();
			PropertyInfo pi = tp.GetProperty(propertyName);
			if (pi == null)
				throw new Exception("Property with name [" + propertyName + "] is not found in target object");

			object ret = tp.InvokeMember(
				propertyName,
				BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
				null,
				obj,
				null);

			return ret;
		}

		public static void SetObjectProperties(object obj,
			XmlElement propertyValues)
		{
			ArrayList children = XmlUtil.GetChildElements(propertyValues);
			foreach(XmlElement child in children)
			{
				// Each child element's local name is the property name, and blank text becomes
				// null before conversion.
				string propertyName = child.LocalName;
				string propertyValueString = StrUtil.TrimAndNullIfEmpty(child.InnerText);
				SetObjectProperty(obj, propertyName, propertyValueString);
			}
		}

		public static void SetObjectProperties(object obj,
			Parameters paramNode)
		{
			ArrayList valueNames = paramNode.GetValueNames();
			foreach (string propertyName in valueNames )
			{
				// The Parameters value names are used as property names, and each value is read
				// back as a string for conversion.
				string propertyValueString = paramNode.GetStr(propertyName);
				SetObjectProperty(obj, propertyName, propertyValueString);
			}
		}

		public static void InvokeInstanceMethod(object obj, string methodName, params object[] args)
		{
			Type tp = obj.GetType();
			tp.InvokeMember(methodName,
				BindingFlags.InvokeMethod |
				  BindingFlags.Instance |
				  BindingFlags.Public | BindingFlags.NonPublic,
				null, obj, args);
		}

		public static Assembly GetAssemblyByName(string assemblyName)
		{
			Assembly assembly = null;
			// Assembly.LoadFrom expects a file path.
			if (!string.IsNullOrEmpty(assemblyName))
				assembly = Assembly.LoadFrom(assemblyName);
			else
				assembly = Assembly.GetEntryAssembly();

			return assembly;
		}

		public static object CreateInstance(string assemblyName,
			string typeName)
		{
			Assembly assembly = GetAssemblyByName(assemblyName);
			// Assembly.CreateInstance is case-sensitive here and returns null when the type is not
			// found.
			return assembly.CreateInstance(typeName);
		}
	}
}
