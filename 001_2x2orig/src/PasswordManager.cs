/*
 * Keeps an optional settings password in a file under the app-data path and gates access behind a
 * password dialog with a short grace period. GetPassword reads the file, SetPassword writes it,
 * and Logon passes the stored value to FrmPassword. A successful logon stamps dtSessionEnd, so
 * further Logon calls within sessionTimeSec skip the prompt. Logoff clears that stamp.
 */
using System;
using System.Windows.Forms;
using GALRINOR.Common; 

namespace EvnoZo
{
    /// <summary>
    /// Менеджер паролей для настроек приложения
    /// </summary>
    class PasswordManager
    {
        static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PasswordManager));

        private static string GetPasswordFileName()
        {
            return Program.MakeAppDataPath("password.xml");
        }

        /// <summary>
        /// Получение пароля, или возвращает null, если пароли не включены
        /// </summary>
        /// <returns>Возвращает null, если пароли не включены</returns>
        public static string GetPassword()
        {
            string file = GetPasswordFileName();
            if (!System.IO.File.Exists(file))
                return null;

            return FileUtil.LoadString(file);
        }

        public static void SetPassword(string password)
        {
            string file = GetPasswordFileName();

            // The log line shows "***" in place of a non-empty password and a blank for an empty
            // one.
            logger.InfoFormat("saving password {0} to {1}",
                string.IsNullOrEmpty(password) ? "" : "***",
                file);

            FileUtil.SaveString(
                file,
                password);
        }

        static int sessionTimeSec = 30;

        static DateTime dtSessionEnd = DateTime.MinValue;

        public static bool Logon(IWin32Window wndOwner)
        {
            // Despite its name, dtSessionEnd holds the last successful logon, so a call 20 seconds
            // later gives 20 < 30 and returns true without a prompt.
            if ((DateTime.Now - dtSessionEnd).TotalSeconds < sessionTimeSec)
                return true;

            string pwd = GetPassword();

            // A missing file (null) and an empty password both count as no password, so access is
            // granted.
            if (string.IsNullOrEmpty(pwd))
                return true;

            FrmPassword wnd = new FrmPassword();
            wnd.CorrectPwd = pwd;
            if (wnd.ShowDialog(wndOwner) == DialogResult.OK)
            {
                dtSessionEnd = DateTime.Now;
                return true;
            }

            return false;
        }

        public static void Logoff()
        {
            // With MinValue, the elapsed time is huge, so the next Logon always prompts when a
            // password is set.
            dtSessionEnd = DateTime.MinValue;
        }
    }
}
