/*
 * Tests ExerciseManager through a stub app that supplies the lesson time limit and the exercise
 * count limit. Every raised event is recorded as a word, so a test can compare the sequence as one
 * comma-joined string. Each test builds its own manager with NewManager. Run calls the four tests
 * in order, and the first failed check throws out of Run.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace EvnoZo.Tests
{
    class ExerciseManagerTests : TestBase
    {
        class App : IExerciseManagerApp
        {
            public int MaxLessonTimeSec { get; set; }
            public int MaxExercisesPerLesson { get; set; }
        }

        List<string> events = new List<string>();

        /// <summary>
        /// The tests pass -1 as maxTimeSec to mean no time limit.
        /// </summary>
        ExerciseManager NewManager(int maxTimeSec, int maxExercises)
        {
            ExerciseManager m = new ExerciseManager();
            m.Application = new App { MaxLessonTimeSec = maxTimeSec, MaxExercisesPerLesson = maxExercises };
            m.ExerciseSet = new ExerciseSet();
            m.OnExerciseChanged += () => events.Add("changed");
            m.OnEndLesson += () => events.Add("end");
            m.OnCorrectAnswer += () => events.Add("correct");
            m.OnIncorrectAnswer += () => events.Add("incorrect");
            m.Start();
            // Start raises events of its own, so they are cleared before a test begins checking.
            events.Clear();
            return m;
        }

        /// <summary>
        /// Reading the events also clears them, so each check sees only the events raised since the
        /// previous check.
        /// </summary>
        string Events()
        {
            string s = string.Join(",", events.ToArray());
            events.Clear();
            return s;
        }

        void TestAnswers()
        {
            ExerciseManager m = NewManager(-1, 10);
            m.BeginLesson();
            // An empty or non-numeric answer raises nothing and leaves the statistics untouched.
            m.Answer("");
            m.Answer("abc");
            TestUtil.AreEqual("", Events(), "text that is not a number");
            TestUtil.AreEqual(0, m.ExerciseStatistics[0].count, "not counted");

            // "2" is wrong for 1x1. It raises only "incorrect", and the exercise stays.
            m.Answer("2");
            TestUtil.AreEqual("incorrect", Events(), "wrong answer");
            TestUtil.AreEqual("1x1", m.CurrentExercise.TaskText, "a wrong answer keeps the exercise");

            // A right answer raises "correct" and then "changed". Exercise 0 has then counted both
            // answers, 2 in total, with 1 error.
            m.Answer("1");
            TestUtil.AreEqual("correct,changed", Events(), "right answer");
            TestUtil.AreEqual("1x2", m.CurrentExercise.TaskText, "next exercise");
            TestUtil.AreEqual(2, m.ExerciseStatistics[0].count, "answers counted");
            TestUtil.AreEqual(1, m.ExerciseStatistics[0].errorCount, "errors counted");
        }

        void TestEndByCount()
        {
            ExerciseManager m = NewManager(-1, 2);
            m.BeginLesson();
            m.Answer("1");
            // With a limit of 2, the first right answer followed by BeginAnswer does not end the
            // lesson. The second one does.
            m.BeginAnswer();
            TestUtil.AreEqual("correct,changed", Events(), "first right answer");
            m.Answer("2");
            m.BeginAnswer();
            TestUtil.AreEqual("correct,changed,end", Events(), "the lesson ends after 2 right answers");
        }

        void TestEndByTime()
        {
            ExerciseManager m = NewManager(-1, 10);
            m.BeginLesson();
            m.BeginAnswer();
            TestUtil.AreEqual("", Events(), "no time limit");

            m = NewManager(1, 10);
            m.BeginLesson();
            m.BeginAnswer();
            TestUtil.AreEqual("", Events(), "within the lesson time");
            // A 1100 ms wait passes the 1-second limit, so the next BeginAnswer raises "end".
            Thread.Sleep(1100);
            m.BeginAnswer();
            TestUtil.AreEqual("end", Events(), "the lesson time has passed");
        }

        void TestMaskChanged()
        {
            ExerciseManager m = NewManager(-1, 10);
            m.CheckExerciseMaskChanged();
            TestUtil.AreEqual("", Events(), "mask unchanged");

            // Disabling 1x1, the current exercise, moves the manager on to 1x2.
            m.ExerciseSet.IsEnabled[0] = false;
            m.CheckExerciseMaskChanged();
            TestUtil.AreEqual("1x2", m.CurrentExercise.TaskText, "moved off a disabled exercise");

            // Disabling the whole 10x10 range leaves no exercise, so CurrentExercise becomes null.
            // The two moves give two "changed" events.
            EnableExsRange(m.ExerciseSet, 0, 10, 0, 10, false);
            m.CheckExerciseMaskChanged();
            TestUtil.Check(m.CurrentExercise == null, "no exercise when none is enabled");
            TestUtil.AreEqual("changed,changed", Events(), "exercise changed events");
            TestUtil.Check(m.Start() == null, "Start with no exercise enabled");
        }

        public void Run()
        {
            TestAnswers();
            TestEndByCount();
            TestEndByTime();
            TestMaskChanged();
        }
    }
}
