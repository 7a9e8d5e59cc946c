/*
 * A parameter source with no values: every lookup returns null, and the list of value names is a
 * new empty list on each call.
 */
using System.Collections;

namespace GALRINOR.Common
	{
	public class EmptyNodeParametersSource : IParametersSource
		{
		public EmptyNodeParametersSource()
			{
			}

		public override object Get(string name)
			{
			return null;
			}

		public override string GetDisplayName()
			{
			return "EmptyNodeSettings";
			}
		
		public override ArrayList GetValueNames()
			{
			return new ArrayList();
			}
		}
	}
