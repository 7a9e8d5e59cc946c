/*
 * This is the test program's entry. With arguments, it only prints command-line settings, which is
 * the child-process mode that ParametersTests uses. Without arguments, it resets the licence to a
 * fresh evaluation and runs each test class's Run in sequence. A class passes when Run returns and
 * fails with its exception text when Run throws. TestUtil holds assertions that throw plain
 * exceptions, plus temp folders, the licence reset, a message-pumping wait, private-field reads
 * and control lookup. UiDriver answers modal dialogs from a WinForms timer, which still ticks
 * while ShowDialog blocks the test code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using GALRINOR.Common;
using GALRINOR.Common.Licensing;

namespace EvnoZo.Tests
{
    /// <summary>
    /// Runs each test class's Run(); prints "N passed, N failed" and exits non-zero on a failure
    /// </summary>
    static class TestRunner
    {
        [STAThread]
        static int Main(string[] args)
        {
            // Any argument selects child mode, and the return value becomes the child's exit code.
            if (args.Length > 0)
                return ParametersTests.PrintCommandLineSettings();

            // every run starts behind the licence check: a fresh 7-day evaluation
            TestUtil.FreshEvaluation();

            // The classes run in this order and share per-user state, such as the licence file and
            // the registry.
            Action[] tests =
            {
                new ExerciseSetTests().Run,
                new LicensingTests().Run,
                new ParametersTests().Run,
                new ConfigFileProtectionTests().Run,
                new FileDirectoryQueueTests().Run,
                new SingleFileQueueTests().Run,
                new DbUpdaterTests().Run,
                new Log4NetUtilTests().Run,
                new ExerciseManagerTests().Run,
                new Form1LessonTests().Run,
                new LicenceDialogTests().Run,
                new FrmCurrentResultsTests().Run,
                new FrmOptionsTests().Run,
                new PasswordTests().Run,
            };

            int passed = 0, failed = 0;
            foreach (Action test in tests)
            {
                // The name comes from the delegate's declaring type, for example "LicensingTests".
                string name = test.Method.DeclaringType.Name;
                try
                {
                    // A class stops at its first failed check, so its remaining checks do not run.
                    test();
                    passed++;
                    Console.WriteLine("PASS " + name);
                }
                catch (Exception ex)
                {
                    failed++;
                    Console.WriteLine("FAIL " + name + ": " + ex);
                }
            }

            Console.WriteLine("{0} passed, {1} failed", passed, failed);
            // The exit code is 1 when any class failed, so a build script can detect a failure.
            return failed == 0 ? 0 : 1;
        }
    }

    static class TestUtil
    {
        public static void Check(bool condition, string message)
        {
            if (!condition)
                throw new Exception(message);
        }

        public static void AreEqual(object expected, object actual, string what)
        {
            // object.Equals handles nulls, but the boxed types must match. An int 2 and a long 2
            // are reported as different.
            if (!Equals(expected, actual))
                throw new Exception(string.Format("{0}: expected <{1}>, got <{2}>", what, expected, actual));
        }

        /// <summary>
        /// An exception of T or a subclass of it passes. Any other exception propagates out and
        /// fails the test with that exception. No exception at all fails with a message naming T.
        /// </summary>
        public static void Throws<T>(Action action, string what) where T : Exception
        {
            try
            {
                action();
            }
            catch (T)
            {
                return;
            }
            throw new Exception(what + ": " + typeof(T).Name + " expected");
        }

        public static string NewTempDir()
        {
            // A GUID in "N" form makes the folder name unique. The folder is not removed here.
            string dir = Path.Combine(Path.GetTempPath(), "2x2tests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// As on a machine where the program was never installed: Initalize starts the evaluation today
        /// </summary>
        public static void FreshEvaluation()
        {
            // Passing false means a missing key is not an error.
            Registry.CurrentUser.DeleteSubKeyTree(LicInstaller.KeyName, false);
            FileUtil.CondRemoveFile(FileUtil.MakeAppDataPath(Program.ProgName, "licence.txt"));
            LicenseFileManager.Initalize(Program.ProgName);
        }

        /// <summary>
        /// Pumps messages until the condition holds
        /// </summary>
        public static void WaitFor(Func<bool> condition, int timeoutMs, string what)
        {
            // The condition is checked before the deadline, so a condition that is already true
            // returns at once. The timeout is noticed only between polls.
            DateTime dtEnd = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > dtEnd)
                    throw new Exception("Timed out waiting for " + what);
                WinFormsUtil.SleepAndDoEvents(50);
            }
        }

        public static T Field<T>(object obj, string name)
        {
            // Only private or protected instance fields are found. A wrong name gives a null
            // FieldInfo and a NullReferenceException.
            return (T)obj.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(obj);
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // The search covers all descendants. When nothing matches, indexing the empty result
            // throws.
            return (T)form.Controls.Find(name, true)[0];
        }
    }

    /// <summary>
    /// Acts on the modal dialogs that the code under test opens: each step runs on the top dialog,
    /// message boxes are counted and closed
    /// </summary>
    class UiDriver : IDisposable
    {
        /// <summary>
        /// A WinForms timer ticks on the UI thread through the message loop, so it also ticks
        /// inside a modal dialog's loop.
        /// </summary>
        private Timer timer = new Timer();
        private Queue<Action<Form>> steps;
        public int MessageBoxes;
        public List<Form> Dialogs = new List<Form>();

        public UiDriver(params Action<Form>[] steps)
        {
            this.steps = new Queue<Action<Form>>(steps);
            timer.Interval = 100;
            timer.Tick += Tick;
            timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            if (Application.OpenForms.Count == 0)
                return;
            // The form opened last is treated as the top dialog.
            Form top = Application.OpenForms[Application.OpenForms.Count - 1];
            if (!top.Visible || !top.Modal)
                return;

            // Message boxes are recognised by type name. They are counted and closed without using
            // up a step.
            if (top.GetType().FullName.Contains("MessageBox"))
            {
                MessageBoxes++;
                top.Close();
                return;
            }

            // Once the steps run out, further dialogs are left open.
            if (steps.Count == 0)
                return;

            // Each tick runs at most one step. A dialog that is still open on a later tick
            // receives the next step as well.
            Dialogs.Add(top);
            steps.Dequeue()(top);
        }

        /// <summary>
        /// Clicks once this tick is over: a timer does not tick again while its handler runs
        /// </summary>
        public static void Click(Form form, string buttonName)
        {
            form.BeginInvoke(new MethodInvoker(TestUtil.Find<Button>(form, buttonName).PerformClick));
        }

        public void Dispose()
        {
            // Stops the ticks, so later tests are not acted on by leftover steps.
            timer.Dispose();
        }
    }
}
