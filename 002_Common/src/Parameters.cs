/*
 * Reads typed configuration values and child nodes from an IParametersSource. Every value accessor
 * goes through GetObjVal and GetStrVal, which decide whether a missing value throws or falls back
 * to the caller's default. Text values go through the token evaluator before they are parsed. Node
 * accessors wrap each child source in a new Parameters that shares this object's evaluator and
 * extends the child's display path with this node's path and name.
 */
using System;
using System.Collections;
using System.Globalization;


namespace GALRINOR.Common
{
	/// <summary>
	/// Represents an instance of Parameters Node.
	/// </summary>
	public class Parameters
	{
		/// <summary>
		/// Upper-cased spellings that count as true; any other text reads as false.
		/// </summary>
		private static String[] m_trues = { "1", "TRUE", "YES", "Y" };
		/// <summary>
		/// Upper-cases the input and compares it to each entry, so "yes" becomes "YES" and returns
		/// true, while "no" or "2" return false. A null argument throws from ToUpper.
		/// </summary>
		public static bool IsTrue(String s)
		{
			String u = s.ToUpper();
			for (int i = 0; i < m_trues.Length; i++)
			{
				if (u.Equals(m_trues[i]))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Source of raw values and child nodes; every accessor reads through it.
		/// </summary>
		private IParametersSource m_impl;
		
		/// <summary>
		/// Cache for CommandLineSettings, built on first access.
		/// </summary>
		private static Parameters m_cmdLineSettings;

		static StdAppValEvaluator stdAppValueEvaluator        = new StdAppValEvaluator();
		
		/// <summary>
		/// May be null when set through the second constructor or the setter; string values are
		/// then returned without token expansion.
		/// </summary>
		StrUtil.ITokenEvaluator m_tokenEvaluator;

		// when a parameters object is created, we can set it a token evaluator that will expand
		// the app values of the form {$var} . The default evaluator just replaces var
		// by the corresponing env var. You can create or extend subclasses to
		// extend to special tokens.
		public StrUtil.ITokenEvaluator TokenEvaluator
		{
			get { return m_tokenEvaluator; }
			set { m_tokenEvaluator = value; }  
		}
		
		#region ctor
		/// <summary>
		/// Uses the shared static evaluator, so all instances built this way share one evaluator
		/// object.
		/// </summary>
		public Parameters(IParametersSource impl)
		{
			m_impl = impl;
			m_tokenEvaluator = stdAppValueEvaluator;
		}

		public Parameters(IParametersSource impl, StrUtil.ITokenEvaluator tokenEvaluator)
		{
			m_impl = impl;
			m_tokenEvaluator = tokenEvaluator;
		}
		#endregion //ctor


		#region accessors

			public IParametersSource Source
			{
				get { return m_impl; }
			}
	
			#region raw value getter
			/// <summary>
			/// A null from the source means the value is absent: it throws when the value is
			/// mandatory and returns null otherwise.
			/// </summary>
			private Object GetObjVal(String name,  bool bMandatory)
			{
				Object obj = m_impl.Get(name);
				if (obj == null)
				{
					if (bMandatory)
						throw new ParametersParameterExpectedException(m_impl, name);
					return null;
				}
				return obj;
			}

			/// <summary>
			/// An empty string counts as absent, just like a missing value. A mandatory empty value
			/// throws, and an optional one returns null so the caller's default is used.
			/// </summary>
			private String GetStrVal(String name, bool bMandatory)
			{
				Object obj = GetObjVal( name,  bMandatory);
				if (obj == null)
					return null;
				String s = obj.ToString();
				if (s.Length == 0)
				{
					if (bMandatory)
						throw new ParametersParameterExpectedException(m_impl, name);
					return null;
				}
				// Expands tokens delimited by "{$" and "}", with backslash as the escape
				// character.
				if (m_tokenEvaluator != null)
					return StrUtil.EvaluateTokensEx(s, "{$", "}", '\\', m_tokenEvaluator);

				return s;
			}
			
			#endregion

			// Specialized variants of the accessors by name
			#region values

			/// <summary>
			/// GetObject
			/// </summary>
			/// <param name="name"></param>
			public Object GetObject(String name)
			{
				// Returns the raw object without token expansion, and an empty string is not
				// treated as missing here.
				return GetObjVal(name, true);
			}

			public ArrayList GetValueNames()
			{
				return m_impl.GetValueNames();
			}

			public Object GetObject(String name, Object defVal)
			{
				Object obj = GetObjVal(name, false);
				if (obj == null)
					return defVal;
				return obj;
			}
			public String GetStr(String name)
			{
				return GetStrVal(name, true);
			}
			
			/// <summary>
			/// The default value also goes through token expansion, so a default with a token is
			/// expanded just like a configured value.
			/// </summary>
			public String GetStr(String name, String defVal)
			{
				String s = GetStrVal(name, false);
				if (s == null)
				{
					if (m_tokenEvaluator != null && defVal != null)
						return StrUtil.EvaluateTokensEx(defVal, "{$", "}", '\\', m_tokenEvaluator);

					return defVal;
				}
				return s;
			}
			public int GetInt(String name)
			{
				String s = GetStrVal(name, true);
				try
				{
					return int.Parse(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			/// <summary>
			/// For example, an empty or missing value returns defVal, while "abc" makes int.Parse
			/// fail and throws ParametersInvalidParameterException holding the name and text.
			/// </summary>
			public int GetInt(String name, int defVal)
			{
				String s = GetStrVal(name, false);
				if (s == null)
					return defVal;
				try
				{
					return int.Parse(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			public uint GetUInt(String name)
			{
				String s = GetStrVal(name, true);
				try
				{
					return uint.Parse(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			public uint GetUInt(String name, uint defVal)
			{
				String s = GetStrVal(name, false);
				if (s == null)
					return defVal;
				try
				{
					return uint.Parse(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			/// <summary>
			/// The text is never empty here, because GetStrVal turns "" into null. Only the first
			/// character is used, so "xyz" gives 'x'.
			/// </summary>
			public char GetChar(String name, char defVal)
			{
				String s = GetStrVal(name, false);
				if (s == null)
					return defVal;
				try
				{
					return s[0];
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
		
			public long GetLong(String name)
			{
				String s = GetStrVal(name, true);
				try
				{
					return long.Parse(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			public long GetLong(String name, long defVal)
			{
				String s = GetStrVal(name, false);
				if (s == null)
					return defVal;
				try
				{
					return long.Parse(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
		
			public bool GetBool(String name)
			{
				String s = GetStrVal(name, true);
				try
				{
					return IsTrue(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			public bool GetBool(String name, bool defVal)
			{
				String s = GetStrVal(name, false);
				if (s == null)
					return defVal;
				try
				{
					return IsTrue(s);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
		
			/// <summary>
			/// Parses with the current culture, treats a time without a zone as local, and returns
			/// it in UTC. Parse errors are not wrapped in ParametersInvalidParameterException.
			/// </summary>
			public DateTime GetUTime(String name)
			{
				String s = GetStrVal(name, true);
				return DateTime.Parse(s, null, DateTimeStyles.AssumeLocal).ToUniversalTime();
			}
			public DateTime GetUTime(String name, DateTime defVal)
			{
				String s = GetStrVal(name, false);
				if (String.IsNullOrEmpty(s))
					return defVal;

				return DateTime.Parse(s, null, DateTimeStyles.AssumeLocal).ToUniversalTime();
			}
		
			/// <summary>
			/// Parsing ignores case, so "red" matches a member named Red.
			/// </summary>
			public Enum GetEnum(String name, Type enumType)
			{
				String s = GetStrVal(name, true);
				try
				{
					return (Enum)Enum.Parse(enumType, s, true);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			public Enum GetEnum(String name, Type enumType, Enum defVal)
			{
				String s = GetStrVal(name, false);
				if (s == null)
					return defVal;
				try
				{
					return (Enum)Enum.Parse(enumType, s, true);
				}
				catch (Exception ex)
				{
					throw new ParametersInvalidParameterException(m_impl, name, s, ex);
				}
			}
			
			#endregion values
			#region nodes

			/// <summary>
			/// Throws ParametersNodeNotFoundException when there is no such child, while the
			/// two-argument overload returns its default instead.
			/// </summary>
			public Parameters GetNode(String name)
			{
				IParametersSource node = m_impl.GetNode(name);
				if (node == null)
					throw new ParametersNodeNotFoundException(m_impl, name);
		
				Parameters pset = new Parameters(node, m_tokenEvaluator);
				// specify the caller by returning a new fresh copy of the current parameters object.
				node.m_displayPath = node.m_displayPath + m_impl.m_displayPath + "/" + name;
		
				return pset;
			}
		
			public Parameters GetNode(String name, Parameters defNode)
			{
				IParametersSource node = m_impl.GetNode(name);
				if (node == null)
					return defNode;

				Parameters pset = new Parameters(node, m_tokenEvaluator);
				// specify the caller by returning a new fresh copy of the current parameters object.
				node.m_displayPath = node.m_displayPath + m_impl.m_displayPath + "/" + name;

				return pset;
			}

			/// <summary>
			/// A null list and an empty list both count as not found.
			/// </summary>
			public ArrayList GetChildNodes(String name)
			{
				ArrayList nodes = m_impl.GetChildNodeReaders(name);
				if (nodes == null)
					throw new ParametersChildNodesNotFoundException(m_impl, name);
                if (nodes.Count == 0)
                    throw new ParametersChildNodesNotFoundException(m_impl, name);

				ArrayList parameters = new ArrayList();
				foreach (IParametersSource node in nodes) 
				{
					// specify the caller by returning a new fresh copy of the current parameters object.
					// Tricky - the impl is internally frozen with the displayPath it has when created, so we need
					// to continuously update it...
					node.m_displayPath = node.m_displayPath + m_impl.m_displayPath + "/" + name;
					Parameters pset = new Parameters(node, m_tokenEvaluator);
			
					parameters.Add(pset);
				}

				return parameters;
			}

			/// <summary>
			/// Returns defVal unchanged when there are no children, whether the source gives a null
			/// list or an empty one.
			/// </summary>
			public ArrayList GetChildNodes(String name, ArrayList defVal)
			{
				ArrayList nodes = m_impl.GetChildNodeReaders(name);
				if (nodes == null)
					return defVal;
                if (nodes.Count == 0)
                    return defVal;

				ArrayList parameters = new ArrayList();
				foreach (IParametersSource node in nodes) 
				{
					// specify the caller by returning a new fresh copy of the current parameters object.
					// Tricky - the impl is internally frozen with the displayPath it has when created, so we need
					// to continuously update it...
					node.m_displayPath = node.m_displayPath + m_impl.m_displayPath + "/" + name;
					Parameters pset = new Parameters(node, m_tokenEvaluator);
			
					parameters.Add(pset);
				}

				return parameters;
			}
			
			public Parameters[] GetChildren(String name)
			{
				ArrayList nodes = GetChildNodes(name);
				return (Parameters[])nodes.ToArray(typeof(Parameters));	
			}

			/// <summary>
			/// When no child exists, the result is the default list, so it holds just defNode, or
			/// it is an empty array if defNode is null.
			/// </summary>
			public Parameters[] GetChildren(String name, Parameters defNode)
			{
				ArrayList nodes = new ArrayList();
				if (defNode != null)
					nodes.Add(defNode);

				nodes = GetChildNodes(name, nodes);
				return (Parameters[])nodes.ToArray(typeof(Parameters));	
			}

			/// <summary>
			/// Builds a new empty-source instance on every read.
			/// </summary>
			public static Parameters Empty
			{
				get 
				{
					return (new Parameters(new EmptyNodeParametersSource()));
				}
			}
            /// <summary>
            /// Read only when CommandLineSettings first builds its cache. Changing it after that
            /// has no effect on the cached instance.
            /// </summary>
            private static int commandLineFirstArgIndex = 1;
            public static int CommandLineFirstArgIndex
            {
                set { commandLineFirstArgIndex = value; }
                get { return commandLineFirstArgIndex; }
            }

            /// <summary>
            /// Global command line settings.
            /// </summary>
            public static Parameters CommandLineSettings
            {
                get 
                {
                    // Built once with its own new StdAppValEvaluator and the argument index in
                    // effect at that moment, and reused after that.
                    if (m_cmdLineSettings == null)
                    {
                        m_cmdLineSettings = new Parameters(
                            new CommandLineParametersSource(commandLineFirstArgIndex),
                            new StdAppValEvaluator() );
                    }
                    return m_cmdLineSettings; 
                }
            }
			#endregion nodes
		#endregion accessors
	}
}
