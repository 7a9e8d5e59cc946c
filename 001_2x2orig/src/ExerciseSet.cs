/*
 * Builds 100 exercises pairing each number 1–10 with each number 1–10, plus a parallel flag array
 * marking which ones to show. GetNextEnabled finds the next set flag cyclically, and
 * GetEnabledCount tallies the set flags; both assume that flag i belongs to exercise i.
 */
namespace EvnoZo
{
    /// <summary>
    /// Математические задачи для одной комбинации: сложить 5 и 10 и т.д.
    /// </summary>
    public class ExerciseSet
    {
        private log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ExerciseSet));

        #region Свойства

        Exercise[] _exercises = new Exercise[100];
        public Exercise[] Exercises
        {
            get { return _exercises; }
        }

        bool[] _isEnabled = new bool[100];
        /// <summary>
        /// Признак того, что пример показывать дите
        /// </summary>
        public bool[] IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        #endregion

        public ExerciseSet()
        {
            // Инициализация заданий

            for (int i = 0; i < 100; i++)
            {
                // Index i maps to the operands row by row: i=0 gives 1 and 1, i=37 gives 4 and 8,
                // and i=99 gives 10 and 10.
                int number1 = (i / 10) + 1;
                int number2 = (i % 10) + 1;
                _exercises[i] = new Exercise(number1, number2);
            }

            for (int i = 0; i < _isEnabled.Length; i++)
            {
                // Every exercise starts enabled, so GetEnabledCount returns 100 until flags are
                // cleared.
                _isEnabled[i] = true;
            }
        }

        public int GetNextEnabled(int startIndex)
        {
            bool[] enabled = this.IsEnabled;
            int count = Exercises.Length;

            // The first pass runs from startIndex to the end; a startIndex equal to the length
            // skips it, and the wrap-around pass then covers every slot.
            for (int i = startIndex; i < count; i++)
            {
                if (enabled[i])
                    return i;
            }

            // поиск с начала

            logger.Debug("Searching from begin");
            // The wrap-around pass stops before startIndex, so each slot is checked exactly once,
            // and -1 means no flag is set.
            for (int i = 0; i < startIndex; i++)
            {
                if (enabled[i])
                    return i;
            }

            return -1;
        }

        public int GetEnabledCount()
        {
            bool[] enabled = this.IsEnabled;

            int result = 0;
            for (int i = 0; i < 100; i++)
            {
                if (enabled[i])
                    result++;
            }

            return result;
        }
    }
}
