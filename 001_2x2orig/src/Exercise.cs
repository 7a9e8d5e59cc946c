/*
 * Holds one multiplication task: two public operands and a text such as "3x7" built from them,
 * which doubles as the task's id and title.
 */
using GALRINOR.Common;

namespace EvnoZo
{
    public class Exercise
    {
        public int a;
        public int b;
        private string id;
        private string title;
        private string taskText;

        /// <summary>
        /// Leaves both operands at zero and the id, title and task text null.
        /// </summary>
        public Exercise()
        {
        }

        public Exercise(int aVal, int bVal)
        {
            a = aVal;
            b = bVal;
            taskText = string.Format("{0}x{1}", a, b);
            id = taskText;
            title = taskText;
        }
        public string Id
        {
            get { return id; }
        }

        public string Title
        {
            get { return title; }
        }
        public string TaskText
        {
            get { return taskText; }
        }
    }
}
