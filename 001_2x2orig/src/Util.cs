/*
 * Provides message boxes captioned "2x2" and converts an hours:minutes:seconds text into a time on
 * a given day.
 */
using System;
using System.Windows.Forms;

namespace EvnoZo
{
    public class Util
    {
        public static void ShowMsg(IWin32Window owner, string text)
        {
            MessageBox.Show(owner, text, "2x2");
        }
        public static void ShowErr(IWin32Window owner, Exception ex)
        {
            MessageBox.Show(owner, ex.Message, "2x2", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public static void ShowErr(IWin32Window owner, string errText)
        {
            MessageBox.Show(owner, errText, "2x2", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DateTime WorkTimeToDt(string timeStr)
        {
            // Uses today's date from the local clock.
            return WorkTimeToDt(timeStr, DateTime.Now);
        }


        //format Hours:Minutes:Seconds
        public static DateTime WorkTimeToDt(string timeStr, DateTime dtBase)
        {
            // Missing parts default to zero and parts after the third are ignored, so "8:30" gives
            // 08:30:00 on the base day. An empty or non-numeric part makes Int32.Parse throw, and
            // an out-of-range hour or minute makes the DateTime constructor throw.
            var a = timeStr.Split(':');
            int hour = 0;
            int mm = 0;
            int ss = 0;
            if (a.Length > 0)
                hour = Int32.Parse(a[0]);
            if (a.Length > 1)
                mm = Int32.Parse(a[1]);
            if (a.Length > 2)
                ss = Int32.Parse(a[2]);

            var dt = new DateTime(dtBase.Year, dtBase.Month, dtBase.Day, hour, mm, ss);
            return dt;
        }
    }



}
