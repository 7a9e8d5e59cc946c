/*
 * WinForms helpers: file dialogs that return a chosen path or null, error boxes that chain inner
 * exception messages, loading and saving text through those dialogs with errors logged and shown,
 * and waits that keep pumping messages. RandomDelay picks a pause between a minimum and a maximum
 * and sleeps it, either blocking or pumping messages.
 */
using System;
using System.Windows.Forms;

using System.Threading;
using log4net;

namespace GALRINOR.Common
	{
	public class WinFormsUtil
		{
		// Functions for Opening and Savinf files using Dialogs
		public static string SaveFileDialog(IWin32Window owner, string fileExt)
			{
			string exeDir = FileUtil.GetExecutingAssemblyDirectory();
			return SaveFileDialog(owner, fileExt, exeDir);
			}

		/// <summary>
		/// Returns null on cancel; extension xml yields the filter "xml files (*.xml)|*.xml|All
		/// files (*.*)|*.*".
		/// </summary>
		public static string SaveFileDialog(IWin32Window owner, string fileExt, string initialDir)
			{
			SaveFileDialog dlgSave = new  SaveFileDialog();
			if (initialDir != null)
				dlgSave.InitialDirectory = initialDir;

			if (fileExt == null)
				dlgSave.Filter = "All files (*.*)|*.*";
			else
				dlgSave.Filter = string.Format("{0} files (*.{0})|*.{0}|All files (*.*)|*.*", fileExt);
			// FilterIndex is one-based, so 1 preselects the extension filter when one is given.
			dlgSave.FilterIndex = 1;
			// RestoreDirectory puts the process current directory back after the dialog closes.
			dlgSave.RestoreDirectory = true;

			if (dlgSave.ShowDialog(owner) != DialogResult.OK) return null;

			return StrUtil.TrimAndNullIfEmpty(dlgSave.FileName);
			}
		public static string OpenFileDialog(IWin32Window owner, string fileExt)
			{
			string exeDir = FileUtil.GetExecutingAssemblyDirectory();
			return OpenFileDialog(owner, fileExt, exeDir);
			}

		public static string OpenFileDialog(IWin32Window owner, string fileExt, string initialDir)
			{
			OpenFileDialog dlgOpen = new  OpenFileDialog();
			if (initialDir != null)
				dlgOpen.InitialDirectory = initialDir;

			if (fileExt == null)
				dlgOpen.Filter = "All files (*.*)|*.*";
			else
				{
				// Unlike the save dialog, the label is capitalised: xml gives "Xml files (*.xml)".
				string msg = fileExt.ToUpper().Substring(0,1) + fileExt.Substring(1);
				dlgOpen.Filter = msg + " files (*."+fileExt+")|*."+fileExt+"|All files (*.*)|*.*";
				}
			dlgOpen.FilterIndex = 1;
			dlgOpen.RestoreDirectory = true;

			if (dlgOpen.ShowDialog(owner) != DialogResult.OK) return null;

			return StrUtil.TrimAndNullIfEmpty(dlgOpen.FileName);
			}

		private static ILog logger = LogManager.GetLogger(typeof(WinFormsUtil));

		public static void ShowError(IWin32Window dlgOwner, Exception ex)
			{
			// For an outer, inner and root exception the text becomes "Outer <= Inner <= Root",
			// outermost first.
			string msg = ex.Message;
			Exception inner = ex.InnerException;
			while (inner != null)
				{
				msg += " <= " + inner.Message;
				inner = inner.InnerException;
				}
			ShowError(dlgOwner, msg);
			}

		public static void ShowError(IWin32Window dlgOwner, string text)
			{
			MessageBox.Show(dlgOwner, text, "Error");
			}

		/// <summary>
		/// Returns null both when the user cancels and after a shown error, so callers cannot tell
		/// the two apart.
		/// </summary>
		public static string LoadString(IWin32Window dlgOwner, string fileExtensions)
			{
			try
				{
				string fileName = WinFormsUtil.OpenFileDialog(dlgOwner, fileExtensions);
				if (fileName == null) return null;
				return FileUtil.LoadString(fileName);
				}
			catch (Exception ex)
				{
				logger.Error(ex);
				WinFormsUtil.ShowError(dlgOwner, ex);
				return null;
				}
			}

		public static bool SaveString(IWin32Window dlgOwner, string fileExtensions, string text)
			{
			try
				{
				string fileName = WinFormsUtil.SaveFileDialog(dlgOwner, fileExtensions);
				if (fileName == null) return false;
				FileUtil.SaveString(fileName, text);
				return true;
				}
			catch (Exception ex)
				{
				logger.Error(ex);
				WinFormsUtil.ShowError(dlgOwner, ex);
				return false;
				}
			}

		public static void SleepAndDoEvents(int msec)
			{
			// Sleeps in 100 ms steps between DoEvents calls, so the wait can overrun by up to one
			// step; zero or negative msec returns at once.
			DateTime dtEnd = DateTime.Now.AddMilliseconds(msec);
			while(DateTime.Now < dtEnd)
				{
				Thread.Sleep(100);
				System.Windows.Forms.Application.DoEvents();
				}			
			}
		}

	public class RandomDelay
		{
		int minTime = 0;
		int maxTime = 0;

		public RandomDelay()
			{}

		public RandomDelay(int minTime, int maxTime) 
			{
			this.minTime = minTime;
			this.maxTime = maxTime;
			}

		public int MinTime
			{
			get { return minTime; }
			set { minTime = value; }
			}
		public int MaxTime
			{
			get { return maxTime; }
			set { maxTime = value; }
			}

		/// <summary>
		/// Seeded from the clock at construction, so two instances made within the same tick
		/// produce the same sequence.
		/// </summary>
		private System.Random rnd = new Random((int) DateTime.Now.Ticks);

		public int GetDelay()
			{
			// maxTime 0 means no delay whatever minTime is; otherwise Random.Next excludes the
			// upper bound, so (100, 500) gives 100 to 499.
			if (maxTime == 0)
				return 0;
			if (minTime == maxTime)
				return minTime;
			return rnd.Next(minTime, maxTime);
			}
		public void Delay()
			{
			int ms = GetDelay();
			if (ms == 0) return;
			System.Threading.Thread.Sleep(ms);
			}

		public void DelayWithDoEvents()
			{
			int ms = GetDelay();
			if (0 == ms) return;
			// Like Delay but pumps messages every 300 ms, so the actual pause is rounded up toward
			// the next step.
			DateTime dtEnd = DateTime.Now.AddMilliseconds(ms);
			while(DateTime.Now < dtEnd)
				{
				System.Threading.Thread.Sleep(300);
				System.Windows.Forms.Application.DoEvents();
				}			
			}
		}
	}
