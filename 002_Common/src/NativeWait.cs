using System;
using System.Threading;
using System.Windows.Forms;

namespace GALRINOR.Common
	{
	/// <summary>
	/// Waits for handles while the UI thread keeps processing its messages
	/// </summary>
	public class NativeWait
		{
		/// <summary>
		/// Returns the index of the signalled handle, or a negative value on time-out
		/// </summary>
		public static int Wait(WaitHandle[] handles, int ms)
			{
			// The deadline is fixed once, so pumping and polling overhead counts against ms rather
			// than extending it.
			DateTime dtEnd = DateTime.Now.AddMilliseconds(ms);
			while (true)
				{
				// Messages are pumped before every poll, and each blocking wait lasts at most 10
				// ms, so the UI never stalls longer than that.
				TranslateDispatchMessages();
				int index = WaitHandle.WaitAny(handles, 0, false);
				if (index != WaitHandle.WaitTimeout)
					return index;

				int left = (int) (dtEnd - DateTime.Now).TotalMilliseconds;
				if (left <= 0)
					return -1;

				index = WaitHandle.WaitAny(handles, Math.Min(left, 10), false);
				if (index != WaitHandle.WaitTimeout)
					return index;
				}
			}

		public static void TranslateDispatchMessages()
			{
			Application.DoEvents();
			}
		}
	}
