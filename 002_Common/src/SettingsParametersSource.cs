using System.Configuration;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace GALRINOR.Common
	{
	public class SettingsParametersSource : HashtableParametersSource
		{
		///<summary>
		/// The constructor fills the non-persistent hastable with all the settings in the settings object
		///</summary>
		public SettingsParametersSource(SettingsBase settings) : this(settings, true)
			{}

		///<summary>
		/// In MandatoryMode, only the saved values are considered
		/// In non-mandatory mode, the current values are used
		///</summary>
		public SettingsParametersSource(SettingsBase settings, bool mandatoryMode) : base(new Hashtable())
			{
			Hashtable hash = Hashtable;
			foreach (SettingsProperty baseProp in settings.Properties)
				{
				string name = baseProp.Name;
				SettingsPropertyValue settingVal = settings.PropertyValues[name];
				object value = null;
				// Non-mandatory: every property gets an entry. A null current value falls back to
				// the property's DefaultValue, which may itself be null.
				if (!mandatoryMode)
					{
					if (settingVal != null)
						{
						value = settingVal.PropertyValue;
						}
					if (value == null)
						value = baseProp.DefaultValue;
					// Hashtable.Add throws on a duplicate key. Property names are unique within
					// the collection.
					hash.Add(name,value);
					}
				else
					{
					if (settingVal != null)
						{
						// Mandatory: only values not taken from defaults are added, so an absent
						// key means the setting was never set.
						if (!settingVal.UsingDefaultValue)
							{
							value = settingVal.PropertyValue;
							hash.Add(name,value);
							}
						}
					}
				}
			}
		}
	}
