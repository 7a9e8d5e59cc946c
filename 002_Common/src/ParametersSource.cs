/*
 * Reads named configuration values from a NameValueCollection, a nested Hashtable or command-line
 * name/value pairs through one abstract base. GetNode and GetChildNodeReaders return null by
 * default, so of the sources shown only the Hashtable one exposes child nodes.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace GALRINOR.Common
{
	public abstract class IParametersSource
	{
        /// <summary>
        /// All three sources shown return null for an unknown name.
        /// </summary>
        public abstract object Get(string name);
        public abstract ArrayList GetValueNames();
        public abstract string GetDisplayName();

		internal string m_displayPath = "";
		
		public IParametersSource(){}

		public virtual IParametersSource GetNode(string name) {return null;}
		public virtual ArrayList GetChildNodeReaders(string nameFilter){return null;}
	}

	//
	// NameValueCollectionParametersSource
	//
	public class NameValueCollectionParametersSource : IParametersSource
	{
		NameValueCollection m_impl;
		
		public NameValueCollectionParametersSource(NameValueCollection impl){m_impl = impl;}
        /// <summary>
        /// For a key added several times, the collection returns its values joined by commas.
        /// </summary>
        public override object Get(string name) { return m_impl[name]; }
        public override string GetDisplayName() { return "NameValueCollection"; }
        public override ArrayList GetValueNames()
		{
			ArrayList ret = new ArrayList();
            foreach (string name in m_impl.AllKeys)
            {
                ret.Add(name);
            }

            return ret;
        }
    }

	//
	// HashtableParametersSource
	//
	public class HashtableParametersSource : IParametersSource
	{
		Hashtable m_impl;
		
		protected Hashtable Hashtable {get{return m_impl;}}
		public HashtableParametersSource(Hashtable impl){m_impl = impl;}
                
        public override object Get(string name) { return m_impl[name]; }
        public override string GetDisplayName() { return "Hashtable"; }

		public override IParametersSource GetNode( string name)
		{
			// A value that exists but is not a Hashtable makes this cast throw
			// InvalidCastException; a missing name gives null.
			Hashtable tbl = (Hashtable)m_impl[name];
            if (tbl == null) return null;
            return new HashtableParametersSource(tbl);
		}

		public override ArrayList GetChildNodeReaders( string nameFilter)
		{
			ArrayList result = new ArrayList();
            foreach (string key in m_impl.Keys)
            {
                // A non-null filter keeps only the key equal to it under case-sensitive string
                // Equals; null keeps every key. Either way, only Hashtable values become child
                // readers.
                if (nameFilter != null)
                    if (!key.Equals(nameFilter))
                        continue;

                object obj = m_impl[key];

                if (!(obj is Hashtable))
                    continue;

                result.Add(new HashtableParametersSource((Hashtable)obj));
            }

            return result;
        }

        public override ArrayList GetValueNames()
		{
			ArrayList ret = new ArrayList();
            // Every key must be a string, or this foreach cast throws.
            foreach (string name in m_impl.Keys)
            {
                ret.Add(name);
            }

            return ret;
        }
    }

	public class CommandLineParametersSource : IParametersSource
	{
		Hashtable m_impl;
		/// <summary>
		/// Static and shared by every instance. Set it before constructing, because its length is
		/// what gets stripped from each name.
		/// </summary>
		private static string m_ParametererNamePrefix	= "/";
		public static string ParametererNamePrefix  {get{return m_ParametererNamePrefix;} set{m_ParametererNamePrefix = value;}}
		
		public CommandLineParametersSource() : this(1){}
		public CommandLineParametersSource(int firstArgIndex)
		{
			m_impl = new Hashtable();
			string[] args = System.Environment.GetCommandLineArgs();

			int pnLen = ParametererNamePrefix.Length;
			
			// Arguments are read as name/value pairs from firstArgIndex, index 0 being the program
			// path, and an unpaired last argument is ignored. For example, "app /Port 80 /Mode"
			// yields PORT=80 only.
			for (int ix = firstArgIndex; ix < args.Length-1; ix+=2)
			{
				string name = args[ix].ToUpper();
				if (pnLen > 0)
					name = name.Substring(pnLen);

				m_impl[name] = args[ix+1];
			}
		}

		public CommandLineParametersSource(string[] arr) : this(arr, 1){}
		/// <summary>
		/// Same pairing over the given array; the default offset 1 skips arr[0].
		/// </summary>
		public CommandLineParametersSource(string[] arr, int firstArgOffset)
		{
			m_impl = new Hashtable();
			int pnLen = ParametererNamePrefix.Length;
			
			for (int ix = firstArgOffset; ix < arr.Length-1; ix+=2)
			{
				string name = arr[ix].ToUpper();
				if (pnLen > 0)
					name = name.Substring(pnLen);

				m_impl[name] = arr[ix+1];
			}
		}

        /// <summary>
        /// Names are stored upper-cased, so lookups ignore case.
        /// </summary>
        public override object Get(string name) { return m_impl[name.ToUpper()]; }
        public override string GetDisplayName() { return "Command Line"; }
        public override IParametersSource GetNode(string name) {return null;}

		public override ArrayList GetValueNames()
		{
			ArrayList childNames = new ArrayList(m_impl.Keys.Count);
			foreach(string name in m_impl.Keys)
				childNames.Add(name);

			return childNames;
		}
	}
}
