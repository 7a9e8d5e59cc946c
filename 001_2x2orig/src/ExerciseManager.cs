/*
 * Runs multiplication drill lessons over an ExerciseSet. Start picks the first enabled exercise.
 * Answer checks a typed product against a*b, records it in the per-exercise statistics, and on a
 * correct answer moves to the next enabled exercise. BeginLesson starts a lesson: BeginAnswer ends
 * it once MaxLessonTimeSec has passed, and Answer ends it after MaxExercisesPerLesson correct
 * answers. Application and ExerciseSet must be set before these calls, and the host learns of
 * changes only through the four events.
 */
using System;

namespace EvnoZo
{
    /// <summary>
    /// What the exercise manager needs to know from the application
    /// </summary>
    public interface IExerciseManagerApp
    {
        /// <summary>
        /// Negative - no time limit
        /// </summary>
        int MaxLessonTimeSec { get; }
        int MaxExercisesPerLesson { get; }
    }

    /// <summary>
    /// Answers given to one exercise during the program's run
    /// </summary>
    public class ExerciseStatistics
    {
        /// <summary>
        /// Incremented for every numeric answer, right or wrong; errorCount is incremented only for
        /// wrong ones.
        /// </summary>
        public int count;
        public int errorCount;
    }

    /// <summary>
    /// Leads a lesson: asks the enabled exercises one after another and checks the answers
    /// </summary>
    public class ExerciseManager
    {
        private log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ExerciseManager));

        public delegate void ExerciseChangedDelegate();
        public delegate void ShouldTakePauseDelegate();
        public delegate void CorrectAnswerDelegate();
        public delegate void IncorrectAnswerDelegate();

        public event ExerciseChangedDelegate OnExerciseChanged;
        public event ShouldTakePauseDelegate OnEndLesson;
        public event CorrectAnswerDelegate OnCorrectAnswer;
        public event IncorrectAnswerDelegate OnIncorrectAnswer;

        private IExerciseManagerApp _application;
        private ExerciseSet _exerciseSet;
        /// <summary>
        /// The constructor fills all 100 slots, so entries are never null; slot i belongs to
        /// exercise i.
        /// </summary>
        private ExerciseStatistics[] _statistics = new ExerciseStatistics[100];

        private int _currentIndex = -1;
        private bool _inLesson = false;
        private DateTime _dtLessonStart;
        /// <summary>
        /// Counts only correct answers since BeginLesson, so wrong answers don't bring the lesson
        /// closer to its end.
        /// </summary>
        private int _correctInLesson;

        public ExerciseManager()
        {
            for (int i = 0; i < _statistics.Length; i++)
                _statistics[i] = new ExerciseStatistics();
        }

        public IExerciseManagerApp Application
        {
            get { return _application; }
            set { _application = value; }
        }

        public ExerciseSet ExerciseSet
        {
            get { return _exerciseSet; }
            set { _exerciseSet = value; }
        }

        /// <summary>
        /// Indexed like ExerciseSet.Exercises
        /// </summary>
        public ExerciseStatistics[] ExerciseStatistics
        {
            get { return _statistics; }
        }

        public Exercise CurrentExercise
        {
            get
            {
                if (_currentIndex < 0)
                    return null;
                return _exerciseSet.Exercises[_currentIndex];
            }
        }

        /// <summary>
        /// Takes the first enabled exercise; null when none is enabled
        /// </summary>
        public Exercise Start()
        {
            _currentIndex = _exerciseSet.GetNextEnabled(0);
            if (_currentIndex >= 0)
                RaiseExerciseChanged();
            return CurrentExercise;
        }

        public void BeginLesson()
        {
            _inLesson = true;
            _dtLessonStart = DateTime.Now;
            _correctInLesson = 0;
        }

        /// <summary>
        /// Called before each answer: the lesson ends when its time has passed
        /// </summary>
        public void BeginAnswer()
        {
            if (!_inLesson)
                return;

            // A negative value means no limit. With 300, the lesson ends once 301 seconds have
            // passed; with 0, it ends at the first answer.
            int maxSec = _application.MaxLessonTimeSec;
            if (maxSec >= 0 && (DateTime.Now - _dtLessonStart).TotalSeconds >= maxSec)
            {
                logger.Info("Lesson time is over");
                EndLesson();
            }
        }

        public void Answer(string text)
        {
            Exercise ex = CurrentExercise;
            int answer;
            // Text that isn't an integer is dropped without touching statistics or raising events.
            if (ex == null || !int.TryParse(text, out answer))
                return;

            ExerciseStatistics stat = _statistics[_currentIndex];
            stat.count++;

            // Example: for 3 x 4, the answer 12 advances, while 13 counts an error and keeps the
            // same exercise, so it is asked again.
            if (answer != ex.a * ex.b)
            {
                stat.errorCount++;
                if (OnIncorrectAnswer != null)
                    OnIncorrectAnswer();
                return;
            }

            // Events fire in this order: OnCorrectAnswer, OnExerciseChanged, then possibly
            // OnEndLesson. With MaxExercisesPerLesson 5, the fifth correct answer ends the lesson.
            _correctInLesson++;
            if (OnCorrectAnswer != null)
                OnCorrectAnswer();

            _currentIndex = _exerciseSet.GetNextEnabled(_currentIndex + 1);
            RaiseExerciseChanged();

            if (_inLesson && _correctInLesson >= _application.MaxExercisesPerLesson)
                EndLesson();
        }

        /// <summary>
        /// Stops the lesson without raising OnEndLesson.
        /// </summary>
        public void ReportDeactivated()
        {
            _inLesson = false;
        }

        /// <summary>
        /// Moves off the current exercise when it was disabled (or takes one when there was none)
        /// </summary>
        public void CheckExerciseMaskChanged()
        {
            if (_currentIndex >= 0 && _exerciseSet.IsEnabled[_currentIndex])
                return;

            // When nothing was current (-1), the search begins at index 0. If it yields the old
            // index again, nothing changes and no event is raised.
            int next = _exerciseSet.GetNextEnabled(_currentIndex + 1);
            if (next == _currentIndex)
                return;

            _currentIndex = next;
            RaiseExerciseChanged();
        }

        private void EndLesson()
        {
            // Cleared before the event, so handlers that call BeginAnswer or Answer can't end the
            // lesson a second time.
            _inLesson = false;
            if (OnEndLesson != null)
                OnEndLesson();
        }

        private void RaiseExerciseChanged()
        {
            if (OnExerciseChanged != null)
                OnExerciseChanged();
        }
    }
}
