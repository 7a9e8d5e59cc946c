/*
 * Keeps the application's settings in one shared instance. It is loaded from an XML file under the
 * app data path when the class is first used, and written back only when Save is called. Most
 * values are plain serialized fields. AutoStart is not stored; it queries or changes the program's
 * auto-start registration each time it is read or set.
 */
using System.IO;
using System.Xml.Serialization;
using GALRINOR.Common;

namespace EvnoZo
{
    public class GlobalSettings
    {
        static private string fileName;
        static private GlobalSettings _instance;

        [XmlIgnore]
        public static string FileName
        {
            get { return GlobalSettings.fileName; }
        }

        [XmlIgnore]
        public static GlobalSettings Instance
        {
            get { return _instance; }
        }

        private bool _firstLaunch = true;

        private bool _showAtStart = true;

        private string _startHourString;
        private string _endHourString;

        protected GlobalSettings()
        {

        }

        public bool FirstLaunch
        {
            get { return _firstLaunch; }
            set { _firstLaunch = value; }
        }

        /// <summary>
        /// Runs once before first use. If the file is missing, defaults apply: FirstLaunch and
        /// ShowAtStart are true and both hour strings are null.
        /// </summary>
        static GlobalSettings()
        {
            fileName = Program.MakeAppDataPath("GlobalSettings.xml");
            if (File.Exists(fileName))
            {
                _instance = (GlobalSettings)XmlUtil.DeserializeFromFile(typeof(GlobalSettings), fileName);
            }
            else
                _instance = new GlobalSettings();
        }

        public void Save()
        {
            XmlUtil.SerializeToFile(this, fileName);
        }


        public bool ShowAtStart
        {
            get { return _showAtStart; }
            set { _showAtStart = value; }
        }

        [XmlIgnore]
        public bool AutoStart
        {
            get { return Program.IsExistsInAutoStart(); }
            // Setting true installs and setting false removes, so each assignment takes effect
            // immediately rather than waiting for Save.
            set
            {
                if (value) Program.InstallToAutoStart();
                else Program.RemoveFromAutoStart();
            }
        }

        public string StartHourString
        {
            get { return _startHourString; }
            set { _startHourString = value; }
        }

        public string EndHourString
        {
            get { return _endHourString; }
            set { _endHourString = value; }
        }
    }
}
