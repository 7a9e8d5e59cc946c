/*
 * Drives the trainer's Windows Forms UI from tests. FormTestBase saves settings for a quick
 * lesson, types answers by raising the answer box's key press, and checks that the form is hidden
 * with the next lesson announced in the tray. Each UiDriver is given one action per expected
 * dialog and counts the message boxes shown, while private fields are read through TestUtil.Field.
 * The tests cover a lesson, an expired licence, the results grid, the options dialog and password
 * logon. Several of them change the stored licence or password and put it back in a finally block.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using GALRINOR.Common;
using GALRINOR.Common.Licensing;
using MNControls;

namespace EvnoZo.Tests
{
    class FormTestBase
    {
        /// <summary>
        /// Settings of a launch after the first: the first lesson comes about a second after the start
        /// </summary>
        protected static void SetUpLaunch()
        {
            GlobalSettings.Instance.FirstLaunch = false;
            GlobalSettings.Instance.ShowAtStart = true;
            // Both hour strings are cleared so no working-hours window holds the first lesson
            // back.
            GlobalSettings.Instance.StartHourString = null;
            GlobalSettings.Instance.EndHourString = null;
            GlobalSettings.Instance.Save();
            // Two exercises per test: in Form1LessonTests the second right answer is what ends the
            // lesson.
            Session.Instance.MaxExersicesPerTest = 2;
            Session.Instance.MaxTestTimeMin = 20;
            TestBase.EnableExsRange(Session.Instance.ExerciseSet, 0, 10, 0, 10, true);
            Session.Instance.Save();
        }

        protected static void Type(Form1 form, string answer)
        {
            TextBox txtAns = TestUtil.Field<TextBox>(form, "txtAns");
            txtAns.Text = answer;
            // OnKeyPress is protected on Control, so it is called by reflection; passing '\r'
            // raises the box's KeyPress handlers as if Enter were pressed after typing.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(txtAns, new object[] { new KeyPressEventArgs('\r') });
        }

        protected static void CheckNextLessonScheduled(Form1 form)
        {
            TestUtil.Check(!form.Visible, "the form is hidden");
            string tip = TestUtil.Field<NotifyIcon>(form, "notifyIcon1").Text;
            TestUtil.Check(tip.StartsWith("Next lesson at"), "tray tooltip: " + tip);
        }
    }

    class Form1LessonTests : FormTestBase
    {
        public void Run()
        {
            SetUpLaunch();
            Form1 form = new Form1();
            try
            {
                // Hide Screen while the first lesson fades in: no lesson begins, the next one is scheduled
                ToolStripMenuItem hideShow = TestUtil.Field<ToolStripMenuItem>(form, "toolStripMenuItemHideShowScreen");
                // Polls every 50 ms and clicks Hide Screen on the first tick on which the form is
                // visible, i.e. during the fade-in; it stops itself first so it clicks only once,
                // and its Enabled turning false is what WaitFor waits on.
                Timer hideTimer = new Timer { Interval = 50 };
                hideTimer.Tick += (s, e) => { if (form.Visible) { hideTimer.Stop(); hideShow.PerformClick(); } };
                hideTimer.Start();
                TestUtil.WaitFor(() => !hideTimer.Enabled, 10000, "the fade-in");
                // Keeps pumping messages for 1.5 s, past the point where the lesson would have
                // begun, before checking that it did not.
                WinFormsUtil.SleepAndDoEvents(1500);
                CheckNextLessonScheduled(form);

                // The second click shows the screen again, which starts the lesson.
                hideShow.PerformClick();
                TestUtil.WaitFor(() => form.Visible && TestUtil.Field<TextBox>(form, "txtAns").Visible, 10000, "the lesson to appear");
                Label lblQuestion = TestUtil.Field<Label>(form, "lblQuestion");
                TestUtil.AreEqual("1 x 1 = ", lblQuestion.Text, "first exercise");

                // Worked example: 3 is wrong for 1 x 1, so the question stays; 1 is right, so it
                // moves to 1 x 2 and the b number line shows 2.
                Type(form, "3");
                TestUtil.AreEqual("1 x 1 = ", lblQuestion.Text, "a wrong answer keeps the exercise");
                Type(form, "1");
                TestUtil.AreEqual("1 x 2 = ", lblQuestion.Text, "a right answer moves on");
                TestUtil.AreEqual(2u, TestUtil.Field<NumberLine>(form, "numberLineB").Value, "number line of b");

                // no start hour, and the next lesson falls after the end hour: it moves to the next midnight
                GlobalSettings.Instance.EndHourString = "0:00:01";
                Type(form, "2");
                CheckNextLessonScheduled(form);
                TestUtil.AreEqual(TimeSpan.Zero, TestUtil.Field<DateTime>(form, "_dtAwake").TimeOfDay, "next lesson after the end hour");

                ExerciseStatistics stat = TestUtil.Field<ExerciseManager>(form, "_exsManager").ExerciseStatistics[0];
                // 1 x 1 was answered twice, first 3 and then 1, giving count 2 with 1 error.
                TestUtil.Check(stat.count == 2 && stat.errorCount == 1, "statistics of 1x1");
            }
            finally
            {
                form.Dispose();
            }
        }
    }

    class LicenceDialogTests : FormTestBase
    {
        // an expired evaluation: the lesson opens FrmLicNumber, which refuses a mistyped or empty number
        public void Run()
        {
            SetUpLaunch();
            // An evaluation licence dated a day back makes the lesson open the licence-number
            // dialog.
            LicenseFileManager.SaveLicence(LicenseFileManager.CreateEvaluationLicense(DateTime.Now.AddDays(-1)), LicenseFileManager.LicenceFileName);
            try
            {
                // Three actions for three appearances of the dialog: a mistyped number, then an
                // empty one, then Cancel.
                using (UiDriver driver = new UiDriver(
                    f => { TestUtil.Find<TextBox>(f, "txtLicNumber").Text = "1234-5678-9ABC-DEF0"; UiDriver.Click(f, "btnOK"); },
                    f => { TestUtil.Find<TextBox>(f, "txtLicNumber").Text = ""; UiDriver.Click(f, "btnOK"); },
                    f => UiDriver.Click(f, "btnCancel")))
                {
                    Form1 form = new Form1();
                    try
                    {
                        // Waits until all three actions have run and the form's inLicDialog flag
                        // is false again.
                        TestUtil.WaitFor(() => driver.Dialogs.Count == 3 && !TestUtil.Field<bool>(form, "inLicDialog"), 10000, "the licence dialog");
                        // Dialogs[2] being the same object as Dialogs[0] shows that the refused
                        // numbers kept the one FrmLicNumber open instead of closing it.
                        TestUtil.Check(driver.Dialogs[0] is FrmLicNumber && driver.Dialogs[2] == driver.Dialogs[0], "FrmLicNumber stays open");
                        TestUtil.AreEqual(2, driver.MessageBoxes, "refused numbers reported");
                        CheckNextLessonScheduled(form);
                    }
                    finally
                    {
                        form.Dispose();
                    }
                }
            }
            finally
            {
                // Replaces the expired licence with a fresh evaluation so later tests can start
                // lessons.
                TestUtil.FreshEvaluation();
            }
        }
    }

    class FrmCurrentResultsTests
    {
        public void Run()
        {
            ExerciseStatistics[] stats = new ExerciseStatistics[100];
            for (int i = 0; i < stats.Length; i++)
                stats[i] = new ExerciseStatistics();
            // Index = 10 × (a − 1) + (b − 1), so 23 is 3x4 and 99 is 10x10; the grid cells use [a
            // − 1, b − 1].
            stats[23].count = 2;        // 3x4: 1 right, 1 wrong
            stats[23].errorCount = 1;
            stats[99].count = 3;        // 10x10: 1 right of 3
            stats[99].errorCount = 2;

            using (FrmCurrentResults frm = new FrmCurrentResults(stats))
            {
                string[,] cells = TestUtil.Field<string[,]>(TestUtil.Field<MultTable>(frm, "multTable1"), "_stats");
                // 1 right out of 2 gives 50 %, and 1 out of 3 gives 33.3 %, shown with one
                // decimal.
                TestUtil.AreEqual("50 %", cells[2, 3], "3x4");
                TestUtil.AreEqual("33.3 %", cells[9, 9], "10x10");
                // Index 32 keeps count 0, so 4x3 has no text, which also shows that 3x4 is not
                // mirrored into it.
                TestUtil.AreEqual(null, cells[3, 2], "4x3 never asked");
            }
        }
    }

    class FrmOptionsTests
    {
        void TestRefusedWorkingHours()
        {
            // The first OK has an impossible start hour, the second an empty one; each is refused
            // with a message box while the dialog stays open, and the third action cancels.
            using (UiDriver driver = new UiDriver(
                f => { TestUtil.Find<TextBox>(f, "txtStartHour").Text = "25:00"; TestUtil.Find<TextBox>(f, "txtEndHour").Text = "8:00"; UiDriver.Click(f, "btnOK"); },
                f => { TestUtil.Find<TextBox>(f, "txtStartHour").Text = ""; UiDriver.Click(f, "btnOK"); },
                f => UiDriver.Click(f, "btnCancel")))
            {
                TestUtil.AreEqual(DialogResult.Cancel, new FrmOptions().ShowDialog(), "dialog result");
                TestUtil.AreEqual(2, driver.MessageBoxes, "refused working hours reported");
            }
            // Relies on StartHourString being null beforehand; TestSaveAndReload later stores
            // 8:00, which is why Run calls this test first.
            TestUtil.AreEqual(null, GlobalSettings.Instance.StartHourString, "Cancel changes nothing");
        }

        static DialogResult EditOptions(bool autoStart)
        {
            using (new UiDriver(f =>
            {
                // Unchecks only the first exercise, sets repeat time 15 and hours 8:00–20:30, sets
                // the auto-start box, then presses OK.
                TestUtil.Find<CheckedListBox>(f, "clbExercises").SetItemChecked(0, false);
                TestUtil.Find<NumericUpDown>(f, "numRepeatTime").Value = 15;
                TestUtil.Find<TextBox>(f, "txtStartHour").Text = "8:00";
                TestUtil.Find<TextBox>(f, "txtEndHour").Text = "20:30";
                TestUtil.Find<CheckBox>(f, "chkAutoStart").Checked = autoStart;
                UiDriver.Click(f, "btnOK");
            }))
            {
                return new FrmOptions().ShowDialog();
            }
        }

        void TestSaveAndReload()
        {
            TestUtil.AreEqual(DialogResult.OK, EditOptions(true), "dialog result");

            // Session.Load and a fresh deserialization from GlobalSettings.FileName read back what
            // was written to disk, not the objects held in memory.
            Session saved = Session.Load();
            TestUtil.AreEqual(15, saved.RepeatTimeMin, "saved repeat time");
            TestUtil.Check(!saved.ExerciseMask[0] && saved.ExerciseMask[1], "saved exercise mask");
            GlobalSettings savedSettings = (GlobalSettings)XmlUtil.DeserializeFromFile(typeof(GlobalSettings), GlobalSettings.FileName);
            TestUtil.AreEqual("8:00-20:30", savedSettings.StartHourString + "-" + savedSettings.EndHourString, "saved working hours");
            // Passing true to EditOptions put the program in the Run key; the call with false
            // below must take it out again.
            TestUtil.Check(Program.IsExistsInAutoStart(), "in the Run key");

            // A new FrmOptions has to show the saved values again.
            using (FrmOptions frm = new FrmOptions())
            {
                TestUtil.AreEqual(15m, TestUtil.Find<NumericUpDown>(frm, "numRepeatTime").Value, "repeat time shown again");
                TestUtil.Check(!TestUtil.Find<CheckedListBox>(frm, "clbExercises").GetItemChecked(0), "exercise mask shown again");
                TestUtil.AreEqual("8:00", TestUtil.Find<TextBox>(frm, "txtStartHour").Text, "start hour shown again");
            }

            EditOptions(false);
            TestUtil.Check(!Program.IsExistsInAutoStart(), "out of the Run key");
        }

        public void Run()
        {
            TestRefusedWorkingHours();
            TestSaveAndReload();
        }
    }

    class PasswordTests
    {
        static void NewSession()
        {
            // Sets the private static dtSessionEnd to DateTime.MinValue through reflection, so the
            // next Logon shows the password dialog instead of reusing an earlier logon.
            typeof(PasswordManager).GetField("dtSessionEnd", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, DateTime.MinValue);
        }

        public void Run()
        {
            PasswordManager.SetPassword("secret");
            try
            {
                NewSession();
                // The wrong password first, then the right one, in the same dialog run.
                using (UiDriver driver = new UiDriver(
                    f => { TestUtil.Find<TextBox>(f, "txtPassword").Text = "guess"; UiDriver.Click(f, "btnOK"); },
                    f => { TestUtil.Find<TextBox>(f, "txtPassword").Text = "secret"; UiDriver.Click(f, "btnOK"); }))
                {
                    TestUtil.Check(PasswordManager.Logon(null), "the right password lets the action go on");
                    TestUtil.AreEqual(1, driver.MessageBoxes, "a wrong password is reported");
                }

                PasswordManager.Logoff();
                using (new UiDriver(f => UiDriver.Click(f, "btnCancel")))
                {
                    TestUtil.Check(!PasswordManager.Logon(null), "after Logoff the password is asked again; Cancel stops the action");
                }
            }
            finally
            {
                // Runs even when a check fails, so the test password does not stay set for later
                // tests.
                PasswordManager.SetPassword("");
            }
        }
    }
}
