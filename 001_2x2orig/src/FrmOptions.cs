/*
 * Options dialog. The constructor copies the exercise mask, lesson limits, working hours, start
 * flags and password from Session, GlobalSettings and PasswordManager into the controls. OK
 * validates the working hours and only then writes everything back and closes with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace EvnoZo
{
    public partial class FrmOptions : Form
    {
        public FrmOptions()
        {
            InitializeComponent();

            Session session = Session.Instance;
            ExerciseSet exerciseSet = session.ExerciseSet;
            // Items are added in exercise order, so checked-list item i stands for ExerciseSet
            // index i; btnOK_Click relies on this.
            for (int i = 0; i < exerciseSet.Exercises.Length; i++)
            {
                clbExercises.Items.Add(exerciseSet.Exercises[i].Title, exerciseSet.IsEnabled[i]);
            }

            // Session values must lie within each NumericUpDown's Minimum..Maximum as set in the
            // designer, or setting Value throws.
            numRepeatTime.Value = session.RepeatTimeMin;
            numMaxTestTime.Value = session.MaxTestTimeMin;
            numMaxExercises.Value = session.MaxExersicesPerTest;

            GlobalSettings settings = GlobalSettings.Instance;
            chkShowAtStart.Checked = settings.ShowAtStart;
            chkAutoStart.Checked = settings.AutoStart;
            txtStartHour.Text = settings.StartHourString;
            txtEndHour.Text = settings.EndHourString;

            txtPassword.Text = PasswordManager.GetPassword();

            MultiCulture.Localization.SubscribeForm(this);
        }

        public void SelectOptionsTab()
        {
            tabControl1.SelectedTab = tabOptions;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string startHour = txtStartHour.Text.Trim();
            string endHour = txtEndHour.Text.Trim();

            // Form1.AdjustWorkingTime needs a start hour whenever an end hour is set
            if (startHour.Length == 0 != (endHour.Length == 0))
            {
                Util.ShowErr(this, MultiCulture.Localization.Translate("Set both working hours or neither"));
                return;
            }

            try
            {
                // WorkTimeToDt is called only to validate: its result is dropped, and any
                // exception means the text isn't a valid H:MM time. Testing the start hour alone
                // is enough, because at this point both hours are empty or both are set.
                if (startHour.Length > 0)
                {
                    Util.WorkTimeToDt(startHour);
                    Util.WorkTimeToDt(endHour);
                }
            }
            catch (Exception)
            {
                Util.ShowErr(this, MultiCulture.Localization.Translate("Working hours are given as H:MM, from 0:00 to 23:59"));
                return;
            }

            Session session = Session.Instance;
            for (int i = 0; i < clbExercises.Items.Count; i++)
            {
                session.ExerciseSet.IsEnabled[i] = clbExercises.GetItemChecked(i);
            }
            session.RepeatTimeMin = (int)numRepeatTime.Value;
            session.MaxTestTimeMin = (int)numMaxTestTime.Value;
            session.MaxExersicesPerTest = (int)numMaxExercises.Value;
            session.Save();
            session.NotifyChanged();

            GlobalSettings settings = GlobalSettings.Instance;
            settings.ShowAtStart = chkShowAtStart.Checked;
            // Written only when changed, so an unchanged choice leaves the setting untouched.
            if (settings.AutoStart != chkAutoStart.Checked)
                settings.AutoStart = chkAutoStart.Checked;
            settings.StartHourString = startHour;
            settings.EndHourString = endHour;
            settings.Save();

            // A null stored password counts as empty, so an empty box with no password set doesn't
            // call SetPassword.
            if (txtPassword.Text != (PasswordManager.GetPassword() ?? ""))
                PasswordManager.SetPassword(txtPassword.Text);

            DialogResult = DialogResult.OK;
        }
    }
}
