/*
 * Runs a multiplication drill as a window that fades in on a schedule and hides back to the tray.
 * Form1 drives an ExerciseManager: it shows each exercise, passes on answers submitted with Enter,
 * and reacts to the manager's events by flashing feedback or by hiding when the lesson ends or no
 * exercise is left. Appear and Disappear form a cycle in which each hide schedules the next show
 * through the awake timer, with the time pushed into the configured working hours by
 * AdjustWorkingTime. The two wait handles let a hide or an exit cut short a fade in progress, and
 * most tray actions are gated by PasswordManager.Logon and Logoff.
 */
namespace EvnoZo
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Threading;
    using log4net;
    using GALRINOR.Common;
    using MultiCulture;
    using MNControls;

    using GALRINOR.Common.Licensing;

    public class Form1 : System.Windows.Forms.Form, IExerciseManagerApp
    {
        private static log4net.ILog logger = LogManager.GetLogger(typeof(Form1));

        /// <summary>
        /// Read by the fstOptions factory, which lives in a field initializer and so cannot reach
        /// instance fields; the constructor raises it around the first-launch options dialog so
        /// that the dialog opens on its options tab.
        /// </summary>
        private static bool _firstTimeShowOpts = false;

        /// <summary>
        /// Converts the session's minute limit to seconds, e.g. 20 minutes gives 1200; any negative
        /// setting yields -1.
        /// </summary>
        public int MaxLessonTimeSec
        {
            get
            {
                int max = Session.Instance.MaxTestTimeMin;
                if (max < 0)
                    return -1;
                else
                    return max * 60; 
            }
        }

        public int MaxExercisesPerLesson
        {
            get
            {
                return Session.Instance.MaxExersicesPerTest;
            }
        }

		private System.Windows.Forms.Timer _awakeTimer;
		private System.Windows.Forms.Timer _topmostTimer;

		/// <summary>
		/// Exit and disappear signals; Appear's fade waits on both through _stopAppearEvents and
		/// quits as soon as either is set. Both are manual-reset, so they stay set until reset
		/// explicitly.
		/// </summary>
		private EventWaitHandle _evtExit = new ManualResetEvent(false);
		private EventWaitHandle _evtDisappear = new ManualResetEvent(false);
		private DateTime _dtLastScheduleDone = DateTime.MinValue;
		/// <summary>
		/// Time of the next scheduled appearance; MinValue means nothing is scheduled, which
		/// UpdateNotifyIconText and DoShowOptions test for.
		/// </summary>
		private DateTime _dtAwake = DateTime.MinValue;
		
		private ExerciseManager _exsManager;
		private WaitHandle[] _stopAppearEvents;

		/// <summary>
		/// Re-entrancy guards: inKeyPress covers answer submission, inLicDialog the licence prompt,
		/// and disappearing lets a Disappear call stop a fade that is under way.
		/// </summary>
		private bool inKeyPress = false;
		private bool inLicDialog = false;
		private bool disappearing = false;
		
		private FormSingleton fstOptions = new FormSingleton(
			delegate()
			{
				FrmOptions frm = new FrmOptions();
				if (_firstTimeShowOpts)
				{
					frm.SelectOptionsTab();
				}
				return frm;
			}
			);

		private FormSingleton fstResults;

		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.TextBox txtAns;
		private System.Windows.Forms.PictureBox pictureWaitAnswer;
		private NumberLine numberLineA;
		private NumberLine numberLineB;
		private System.Windows.Forms.Panel panel1;
		private NumberTable numberTable1;
		private NotifyIcon notifyIcon1;
		private ContextMenuStrip trayMenuStrip1;
		private ToolStripMenuItem toolStripMenuItemHideShowScreen;
		private ToolStripMenuItem toolStripMenuItemExit;
		private ToolStripMenuItem toolStripMenuItemOptions;
		private System.ComponentModel.IContainer components = null;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem toolStripMenuItemViewResults;


        
		#region FormInit/Exit

        public Form1()
		{
			InitializeComponent();

            _stopAppearEvents = new WaitHandle[] { _evtExit, _evtDisappear };
			_exsManager = new ExerciseManager();
			_exsManager.Application = this;

			_exsManager.ExerciseSet = Session.Instance.ExerciseSet;
			
			// Created here rather than in a field initializer because the factory reads the
			// instance field _exsManager.
			this.fstResults = new FormSingleton(
				delegate() {
				return new FrmCurrentResults(_exsManager.ExerciseStatistics);
				}
					);


			lblMessage.Text = "";

			_awakeTimer = new System.Windows.Forms.Timer();
			_awakeTimer.Tick += new EventHandler(awakeTimer_Tick);

			_topmostTimer = new System.Windows.Forms.Timer();
			_topmostTimer.Interval = 10 * 1000;// 10 seconds
			_topmostTimer.Tick += new EventHandler(topmostTimer_Tick);
			
			txtAns.KeyPress += new KeyPressEventHandler(txtAns_KeyPress);

			// The handlers are wired before Start is called and before any appearance is
			// scheduled.
			_exsManager.OnExerciseChanged += new ExerciseManager.ExerciseChangedDelegate(form1_OnExerciseChanged);
			_exsManager.OnEndLesson += new ExerciseManager.ShouldTakePauseDelegate(form1_ShouldTakePause);
			_exsManager.OnCorrectAnswer +=new ExerciseManager.CorrectAnswerDelegate(form1_CorrectAnswer);
			_exsManager.OnIncorrectAnswer +=new ExerciseManager.IncorrectAnswerDelegate(form1_IncorrectAnswer);

			Visible = false;
			_exsManager.Start();

			// On the first launch AutoStart is turned on and FirstLaunch is cleared and saved, so
			// this branch runs for it once; /postinstall on the command line brings the options
			// dialog up again.
			bool bFirstLaunch = GlobalSettings.Instance.FirstLaunch;
			bool bPostInstalling = Environment.CommandLine.IndexOf("/postinstall", StringComparison.CurrentCultureIgnoreCase) >= 0;

			if (bFirstLaunch || bPostInstalling)
			{
				if (bFirstLaunch)
				{
					GlobalSettings.Instance.AutoStart = true;
					GlobalSettings.Instance.FirstLaunch = false;
					GlobalSettings.Instance.Save();
				}

				_firstTimeShowOpts = true;
				// If logon fails or the dialog is not accepted, the normal start-up schedule is
				// set here; an accepted dialog has already rescheduled inside DoShowOptions.
				if (!DoShowOptions())
					ScheduleAppear(GlobalSettings.Instance.ShowAtStart);
				_firstTimeShowOpts = false;
			}
			else
			{
				ScheduleAppear(GlobalSettings.Instance.ShowAtStart);
			}

			MultiCulture.Localization.SubscribeContextMenu(trayMenuStrip1);

			MultiCulture.Localization.CultureChanged += new Localization.CultureChangedEventHandler(Localization_CultureChanged);
		}

		private void form1_OnExerciseChanged()
		{
			// A null exercise means nothing is left to ask, so the window hides. Otherwise the
			// question reads e.g. "3 x 7 = " for a=3 and b=7, the two number lines show the
			// factors, and the table and the answer are cleared.
			Exercise currEx = _exsManager.CurrentExercise;
			if (currEx == null)
			{
				Disappear();
			}
			else
			{
				lblQuestion.Text = string.Format("{0} x {1} = ", currEx.a, currEx.b);

				numberLineA.Value = (uint)currEx.a;
				numberLineB.Value = (uint)currEx.b;

				txtAns.Text = "";
				lblMessage.Text = "";

				numberTable1.HorzVal = 0;
				numberTable1.VertVal = 0;
			}			
		}
		
		private void form1_ShouldTakePause()
		{
			Disappear();
		}

		private void form1_CorrectAnswer()
		{
			lblMessage.ForeColor = Color.Green;
			lblMessage.Text = ":-)";

            // The horizontal line holds b and the vertical line holds a, so the table is filled to
            // the product's rectangle.
            numberTable1.HorzVal = numberLineB.Value;
			numberTable1.VertVal = numberLineA.Value;

			lblMessage.Visible = true;
			pictureWaitAnswer.Visible = false;

			// Shows the smiley for 500 ms while still pumping messages, then brings back the
			// waiting picture.
			WinFormsUtil.SleepAndDoEvents(500);
			pictureWaitAnswer.Visible = true;
			lblMessage.Visible = false;
		}

		private void form1_IncorrectAnswer()
		{
			// The previous colour and picture are saved so that after the one-second red flash the
			// box returns to its normal look, emptied for a new try.
			Color prevColor = txtAns.ForeColor;
			txtAns.ForeColor = Color.Red;

			Image prevPic = pictureWaitAnswer.Image;
			pictureWaitAnswer.Visible = false;

			WinFormsUtil.SleepAndDoEvents(1000);

			txtAns.ForeColor = prevColor;
			txtAns.Text = null;

			pictureWaitAnswer.Image = prevPic;
			pictureWaitAnswer.Visible = true;
			lblMessage.Visible = false;
			lblMessage.Text = null;
		}

		private void txtAns_KeyPress(object sender, KeyPressEventArgs e)
		{
			// A press that arrives while an earlier one is still being handled, for example during
			// the feedback pauses that pump messages, is swallowed.
			if (inKeyPress)
			{
				e.Handled = true;
				return;
			}
			
			try
			{
				inKeyPress = true;
									
				if (_exsManager.CurrentExercise == null)
					return;

				// Only Enter submits; any other key falls through to normal text entry. After the
				// answer is scored, BeginAnswer is called for the next one.
				if (e.KeyChar != '\r')
					return;

				_exsManager.Answer(txtAns.Text);

				_exsManager.BeginAnswer();

			}
			finally
			{
				inKeyPress = false;
			}
		}
        
		#endregion

		#region Appear/Disappear

		private void Appear()
		{
			logger.Debug("Appear");

			// Clears the stop signal left by the last Disappear and stops the awake timer, so the
			// timer does not fire again while the window is shown.
			_evtDisappear.Reset();

			_awakeTimer.Stop();

			// Without a valid licence the licence dialog is shown. inLicDialog stops a second
			// trigger, such as a timer tick or a tray double-click, from opening it twice, and
			// cancelling hides the window, which reschedules.
			LicenseStatus lic = LicenseFileManager.CheckLicense();
			if (lic != LicenseStatus.Ok)
			{
				if (inLicDialog)
					return;

				toolStripMenuItemHideShowScreen.Enabled = false;
				inLicDialog = true;
				try
				{
					DialogResult dlgRes = new FrmLicNumber().ShowDialog(this);
					if (dlgRes != DialogResult.OK)
					{
						Disappear();
						return;
					}
				}
				finally
				{
					toolStripMenuItemHideShowScreen.Enabled = true;
					inLicDialog = false;
				}
			}
		
			_dtLastScheduleDone = DateTime.MinValue;
            
			// With no exercise available the window stays hidden and the next try is scheduled a
			// full repeat interval later.
			if (_exsManager.CurrentExercise == null)
			{
				logger.Info("No exercises to do. Exiting appear() ");
				ScheduleAppear(false);
				return;
			}

			// The topmost timer pulls the window forward every 10 seconds until Disappear stops
			// it.
			_topmostTimer.Start();
			pictureWaitAnswer.Show();

			Opacity = 0.0;
			this.Show();
			this.BringToFront();
			TopMost = true;

			// The answer box stays hidden during the fade so that nothing can be typed before the
			// lesson starts.
			txtAns.Visible = false;

			// Fade-in: steps of 0.05 give 20 frames of 1000 / 20 = 50 ms, about one second in all.
			// A Disappear during the fade, or a set exit or disappear event, ends Appear early and
			// leaves the lesson unstarted.
			double nIncPercent = 0.05;
			int nFrameCount = (int)(1.0 / nIncPercent);
			int nAnimInterval = 1000 / nFrameCount;

			for (int i = 0; i < nFrameCount; i++)
			{
				if (disappearing)
					return;
				Opacity += nIncPercent;

				if (NativeWait.Wait(_stopAppearEvents, nAnimInterval) >= 0)
					return;
			}

			txtAns.Visible = true;
			this.Activate();

			Localization.SetToolStripItemText(toolStripMenuItemHideShowScreen, "Hide screen");

			// The lesson starts only after a complete fade.
			_exsManager.BeginLesson();
			_exsManager.BeginAnswer();
            notifyIcon1.Text = "";
		}


		private void UpdateNotifyIconText()
		{
			// The translated "NextLessonAt" text serves as a format string, with the scheduled
			// time as its argument.
			if (!_dtAwake.Equals(DateTime.MinValue))
			{
				string sText = Localization.Translate("NextLessonAt");
				notifyIcon1.Text = string.Format(sText, _dtAwake.ToString());
			}
			else
				notifyIcon1.Text = null;
		}

		private void SetAwakeTimer(DateTime dtSchedule)
		{
			_dtAwake = dtSchedule;
			// The interval is the number of milliseconds from now to the schedule, e.g. 40 minutes
			// ahead gives 2,400,000. Appear stops the timer on entry, so each schedule leads to a
			// single Appear call.
			_awakeTimer.Interval = (int)_dtAwake.Subtract(DateTime.Now).TotalMilliseconds;
			_awakeTimer.Start();

			logger.Info(" Next lesson time scheduled:" + dtSchedule.ToString());
			UpdateNotifyIconText();

            Application.DoEvents();
		}

		/// <summary>
		/// Redraws the tray text in the new language.
		/// </summary>
		void Localization_CultureChanged(object sender, EventArgs e)
		{
			UpdateNotifyIconText();
		}

		private void ScheduleAppear(bool firstTime)
		{
			_dtLastScheduleDone = DateTime.Now;

			// Calculate the time to awake
			DateTime dtWish;
			// firstTime shows the screen one second from now; otherwise the screen appears after
			// RepeatTimeMin minutes (40 by default). Either time is moved into working hours
			// before the timer is set.
			if (firstTime)
			{
				dtWish = DateTime.Now.AddSeconds(1);
			}
			else
			{
				dtWish = DateTime.Now.AddMinutes(Session.Instance.RepeatTimeMin);
			}	
		
			SetAwakeTimer(AdjustWorkingTime(dtWish));
		}

		private void Disappear()
		{
			logger.Debug("Disappear");

			// The event is set first so that a fade in progress stops at its next wait; hiding
			// always schedules the next appearance.
			_evtDisappear.Set();
			disappearing = true;
			try
			{
				_topmostTimer.Stop();
				pictureWaitAnswer.Hide();
				TopMost = false;
				this.Hide();
				Localization.SetToolStripItemText(toolStripMenuItemHideShowScreen, "Show Screen");
				ScheduleAppear(false);
			
				_exsManager.ReportDeactivated();
			}
			finally
			{
				// _evtDisappear stays set, so that a running Appear stops; the next Appear resets it
				disappearing = false;
			}

		}

		private void awakeTimer_Tick(object sender, EventArgs e)
		{
			Appear();
		}

		private void topmostTimer_Tick(object sender, EventArgs e)
		{
			// Puts the window back on screen, in front and topmost, every 10 seconds while a
			// lesson is showing.
			this.Visible = true;
			this._dtLastScheduleDone = DateTime.MinValue;
			this.BringToFront();
			this.TopMost = true;
			this.Activate();
			this.Refresh();
			Localization.SetToolStripItemText(toolStripMenuItemHideShowScreen, "Hide screen");
		}
		private void toolStripMenuItemHideShowScreen_Click(object sender, EventArgs e)
		{
			// Showing the screen needs no password; hiding it requires logon, with Logoff in the
			// finally block.
			if (!this.Visible)
			{
				Appear();
			}
			else
			{
				if (!PasswordManager.Logon(this))
					return;
				try
				{
					Disappear();
				}
				finally
				{
					PasswordManager.Logoff();
				}
			}			
		}
		
		private bool DoShowOptions()
		{
			if (!PasswordManager.Logon(this))
				return false;

			try
			{
				// The screen is hidden before the modal options dialog opens, and hiding also
				// schedules the next appearance.
				Disappear();
				DialogResult resopts = fstOptions.ShowDialog();
				if (resopts == DialogResult.OK)
				{
					// After OK, an existing schedule is checked again against the working hours,
					// which may have changed, and the timer is restarted only if the time moved;
					// the exercise manager then checks whether the exercise mask changed.
					if (_dtAwake.Equals(DateTime.MinValue))
						ScheduleAppear(false);
					else
					{
						DateTime dtAllowed = AdjustWorkingTime(_dtAwake);
						if (!dtAllowed.Equals(_dtAwake))
						{
							_awakeTimer.Stop();
							SetAwakeTimer(dtAllowed);
						}
					}

					_exsManager.CheckExerciseMaskChanged();
					return true;
				}
				return false;
			}
			finally
			{
				PasswordManager.Logoff();
			}				
		}

		private void toolStripMenuItemOptions_Click(object sender, EventArgs e)
		{
			DoShowOptions();
		}

		private void toolStripMenuItemExit_Click(object sender, EventArgs e)
		{
			if (!PasswordManager.Logon(this))
				return;

			// Setting the exit event makes a running fade return; pending messages are dispatched
			// once more before the application exits.
			_evtExit.Set();

			notifyIcon1.Visible = false;
			Disappear();

			NativeWait.TranslateDispatchMessages();

			Application.Exit();
		}

		private void toolStripMenuItemViewResults_Click(object sender, EventArgs e)
		{
			if (!PasswordManager.Logon(this))
				return;
			
			try
			{
				logger.Info("Viewing results..");
				// The screen is hidden before the results dialog opens.
				Disappear();
				this.fstResults.ShowDialog();
			}
			finally
			{
				PasswordManager.Logoff();
			}
			
		}


		private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			logger.Info("Opening by tray doubleClick ..");
			Appear();
		}

        /// <summary>
        /// Moves a wished-for time into the working window built from the start and end hour
        /// settings; an empty start means midnight of that day and an empty end means no end. E.g.
        /// with start 08:00 and end 20:00 on that day, 21:30 becomes 08:00 the next day, 06:00
        /// becomes 08:00, and 12:00 stays.
        /// </summary>
        private DateTime AdjustWorkingTime(DateTime workTime)
        {
            DateTime dtStartWork = workTime.Date;
            DateTime dtEndWork = DateTime.MaxValue;

            string ssw = GlobalSettings.Instance.StartHourString;
            string sew = GlobalSettings.Instance.EndHourString;
            var sDebug = "Adjust Working Time: ";
            if (!string.IsNullOrEmpty(ssw))
            {
                dtStartWork = Util.WorkTimeToDt(ssw, workTime);
                sDebug += $"Start hour=<{ssw}> ";
            }
            else
                sDebug += "Start hour= empty ";


            if (!string.IsNullOrEmpty(sew))
            {
                dtEndWork = Util.WorkTimeToDt(sew, workTime);
                sDebug += $"End hour=<{sew}>";
            }
            else
                sDebug += "End hour= empty";

            logger.Debug(sDebug);

            // An end before the start means a window that spans midnight. E.g. with start 22:00
            // and end 06:00 on workTime's day, 10:00 falls in the gap and moves to 22:00, while
            // 23:00 or 03:00 stay as they are.
            if (dtEndWork < dtStartWork)
            {
                if (workTime >= dtEndWork && workTime < dtStartWork)
                    return dtStartWork;
                else
                    return workTime;
            }
            else
            {
                if (workTime < dtStartWork)
                    return dtStartWork;
                if (workTime >= dtEndWork)
                    return dtStartWork.AddDays(1);
                else
                    return workTime;
            }
        }
#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the tray icon and its menu, so disposing it removes them as well.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.lblQuestion = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.txtAns = new System.Windows.Forms.TextBox();
            this.pictureWaitAnswer = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.trayMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemViewResults = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemHideShowScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.numberTable1 = new MNControls.NumberTable();
            this.numberLineA = new MNControls.NumberLine();
            this.numberLineB = new MNControls.NumberLine();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWaitAnswer)).BeginInit();
            this.trayMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblQuestion
            // 
            this.lblQuestion.Font = new System.Drawing.Font("Microsoft Sans Serif", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblQuestion.Location = new System.Drawing.Point(54, 47);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(495, 108);
            this.lblQuestion.TabIndex = 0;
            this.lblQuestion.Text = "10  x 10 = ";
            this.lblQuestion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblMessage.Location = new System.Drawing.Point(566, 294);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(126, 108);
            this.lblMessage.TabIndex = 5;
            this.lblMessage.Text = "...";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMessage.Visible = false;
            // 
            // txtAns
            // 
            this.txtAns.Font = new System.Drawing.Font("Microsoft Sans Serif", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.txtAns.Location = new System.Drawing.Point(555, 44);
            this.txtAns.MaxLength = 4;
            this.txtAns.Name = "txtAns";
            this.txtAns.Size = new System.Drawing.Size(168, 116);
            this.txtAns.TabIndex = 7;
            // 
            // pictureWaitAnswer
            // 
            this.pictureWaitAnswer.Image = ((System.Drawing.Image)(resources.GetObject("pictureWaitAnswer.Image")));
            this.pictureWaitAnswer.Location = new System.Drawing.Point(555, 312);
            this.pictureWaitAnswer.Name = "pictureWaitAnswer";
            this.pictureWaitAnswer.Size = new System.Drawing.Size(168, 120);
            this.pictureWaitAnswer.TabIndex = 6;
            this.pictureWaitAnswer.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightSeaGreen;
            this.panel1.Location = new System.Drawing.Point(12, 178);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(742, 2);
            this.panel1.TabIndex = 10;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon1.BalloonTipText = "Active";
            this.notifyIcon1.BalloonTipTitle = "2x2";
            this.notifyIcon1.ContextMenuStrip = this.trayMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "2x2";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // trayMenuStrip1
            // 
            this.trayMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemViewResults,
            this.toolStripMenuItemHideShowScreen,
            this.toolStripMenuItemOptions,
            this.toolStripSeparator1,
            this.toolStripMenuItemExit});
            this.trayMenuStrip1.Name = "trayMenuStrip1";
            this.trayMenuStrip1.Size = new System.Drawing.Size(153, 120);
            // 
            // toolStripMenuItemViewResults
            // 
            this.toolStripMenuItemViewResults.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItemViewResults.Image")));
            this.toolStripMenuItemViewResults.Name = "toolStripMenuItemViewResults";
            this.toolStripMenuItemViewResults.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemViewResults.Text = "View Results...";
            this.toolStripMenuItemViewResults.Click += new System.EventHandler(this.toolStripMenuItemViewResults_Click);
            // 
            // toolStripMenuItemHideShowScreen
            // 
            this.toolStripMenuItemHideShowScreen.Name = "toolStripMenuItemHideShowScreen";
            this.toolStripMenuItemHideShowScreen.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemHideShowScreen.Text = "Hide Screen";
            this.toolStripMenuItemHideShowScreen.Click += new System.EventHandler(this.toolStripMenuItemHideShowScreen_Click);
            // 
            // toolStripMenuItemOptions
            // 
            this.toolStripMenuItemOptions.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItemOptions.Image")));
            this.toolStripMenuItemOptions.Name = "toolStripMenuItemOptions";
            this.toolStripMenuItemOptions.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemOptions.Text = "Options ...";
            this.toolStripMenuItemOptions.Click += new System.EventHandler(this.toolStripMenuItemOptions_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Size = new System.Drawing.Size(152, 22);
            this.toolStripMenuItemExit.Text = "Exit program...";
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            // 
            // numberTable1
            // 
            this.numberTable1.AutoSize = true;
            this.numberTable1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.numberTable1.HorzVal = ((uint)(3u));
            this.numberTable1.Location = new System.Drawing.Point(200, 240);
            this.numberTable1.Name = "numberTable1";
            this.numberTable1.Size = new System.Drawing.Size(263, 263);
            this.numberTable1.TabIndex = 11;
            this.numberTable1.TabStop = false;
            this.numberTable1.ThumbSize = 20;
            this.numberTable1.VertVal = ((uint)(4u));
            // 
            // numberLineA
            // 
            this.numberLineA.AutoSize = true;
            this.numberLineA.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.numberLineA.Location = new System.Drawing.Point(140, 240);
            this.numberLineA.Name = "numberLineA";
            this.numberLineA.Orientation = MNControls.NumberLine.NumberLineOrientation.Vertical;
            this.numberLineA.Size = new System.Drawing.Size(150, 150);
            this.numberLineA.TabIndex = 8;
            this.numberLineA.TabStop = false;
            this.numberLineA.ThumbSize = 20;
            this.numberLineA.Value = ((uint)(4u));
            // 
            // numberLineB
            // 
            this.numberLineB.AutoSize = true;
            this.numberLineB.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.numberLineB.Location = new System.Drawing.Point(200, 186);
            this.numberLineB.Name = "numberLineB";
            this.numberLineB.Orientation = MNControls.NumberLine.NumberLineOrientation.Horizontal;
            this.numberLineB.Size = new System.Drawing.Size(150, 150);
            this.numberLineB.TabIndex = 9;
            this.numberLineB.TabStop = false;
            this.numberLineB.ThumbSize = 20;
            this.numberLineB.Value = ((uint)(3u));
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(783, 506);
            this.ControlBox = false;
            this.Controls.Add(this.numberTable1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pictureWaitAnswer);
            this.Controls.Add(this.numberLineA);
            this.Controls.Add(this.numberLineB);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.txtAns);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.pictureWaitAnswer)).EndInit();
            this.trayMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}


}
