/*
 * Holds the drill's settings (repeat interval, lesson time limit, exercises per lesson and enabled
 * exercises) as one shared instance, which is read from an XML file in the application data folder
 * when the type is first used. If loading fails for any reason, the defaults are used instead, and
 * Save writes the current values back to the same file. The exercise set itself is not serialized;
 * only its enabled mask is, through ExerciseMask.
 */
using System;
using System.Xml.Serialization;

namespace EvnoZo
{
    public class Session
    {


        public const int DEFAULT_REPEAT_TIME = 40;
        public const int DEFAULT_MAX_TEST_TIME = 20;
        public const int DEFAULT_MAX_EXERCISES_PER_TEST = 10;

        int repeatTimeMin = DEFAULT_REPEAT_TIME;
        int maxTestTimeMin = DEFAULT_MAX_TEST_TIME;
        int maxExersicesPerTest = DEFAULT_MAX_EXERCISES_PER_TEST;

        private ExerciseSet _exerciseSet = new ExerciseSet();

        public int RepeatTimeMin
        {
            set
            {
                // Zero or negative values fall back to the 40-minute default, so setting 0 stores
                // 40.
                if (value <= 0)
                    repeatTimeMin = DEFAULT_REPEAT_TIME;
                else
                    repeatTimeMin = value;
            }

            get
            {
                return repeatTimeMin;
            }
        }

        public int MaxTestTimeMin
        {
            // No range check is made; Form1.MaxLessonTimeSec turns any negative value into -1.
            set
            {
                maxTestTimeMin = value;
            }

            get
            {
                return maxTestTimeMin;
            }
        }

        public int MaxExersicesPerTest
        {
            set
            {
                maxExersicesPerTest = value;
            }

            get
            {
                return maxExersicesPerTest;
            }

        }

        [XmlIgnoreAttribute]
        public ExerciseSet ExerciseSet
        {
            set
            {
                _exerciseSet = value;
            }
            get
            {
                return _exerciseSet;
            }

        }

        //for serialization
        public bool[] ExerciseMask
        {
            // Reads and writes the enabled flags of the current exercise set, so loading the XML
            // updates the set created by the field initializer.
            get
            {
                return _exerciseSet.IsEnabled;
            }
            set
            {
                _exerciseSet.IsEnabled = value;
            }
        }

        static string fileName;
        static Session()
        {
            fileName = Program.MakeAppDataPath("Session.xml");

            // Any load failure, such as a missing or malformed file, leaves a default Session in
            // place.
            try
            {
                _instance = Load();
            }
            catch
            {
                _instance = new Session();
            }

        }

        protected Session() { }

        public static Session Load()
        {
            Session s = (Session)GALRINOR.Common.XmlUtil.DeserializeFromFile(typeof(Session), fileName);
            return s;
        }

        public void Save()
        {
            GALRINOR.Common.XmlUtil.SerializeToFile(this, fileName);
        }

        /// <summary>
        /// Subscribers are left out of the XML output; NotifyChanged does nothing when none are
        /// attached.
        /// </summary>
        [NonSerializedAttribute]
        [XmlIgnoreAttribute]
        public ChangedDelegate OnChanged;
        private static Session _instance;
        public static Session Instance { get { return _instance; } }

        public delegate void ChangedDelegate();
        public void NotifyChanged()
        {
            if (OnChanged != null)
                OnChanged();
        }


    }
}
