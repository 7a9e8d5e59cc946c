/*
 * The program entry sets up logging and then the licence files in the program's app-data folder.
 * It then runs a message loop without a main form. The process therefore keeps running after
 * windows close, until Application.Exit or ExitThread ends the loop. The remaining methods manage
 * autostart through a value named ProgName under the current user's Run key, which holds the
 * quoted exe path.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using GALRINOR.Common;
using GALRINOR.Common.Licensing;

namespace EvnoZo
{
    public static class Program
    {
        public const string ProgName = "2x2";
        const string RunKeyName = @"Software\Microsoft\Windows\CurrentVersion\Run";

        [STAThread]
        static void Main()
        {
            Log4NetUtil.InitLog4Net(ProgName, FileUtil.GetAppDataPath(ProgName));
            LicenseFileManager.Initalize(ProgName);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Form1 stays hidden until a lesson; it lives in the tray
            Form1 form = new Form1();
            // Because no form is passed to Run, closing Form1 does not end the loop.
            Application.Run();
            // Keeps the form reachable for the whole loop. Otherwise the local variable is its
            // only reference, and it could be collected after its last use.
            GC.KeepAlive(form);
        }

        /// <summary>
        /// Settings files live in the program's app-data folder, beside licence.txt
        /// </summary>
        public static string MakeAppDataPath(string fileName)
        {
            return FileUtil.MakeAppDataPath(ProgName, fileName);
        }

        public static bool IsExistsInAutoStart()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKeyName))
            {
                // Returns false when either the key or the value is missing.
                return key != null && key.GetValue(ProgName) != null;
            }
        }

        public static void InstallToAutoStart()
        {
            // CreateSubKey opens the Run key, or creates it when it is missing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyName))
            {
                // The path is quoted so that a path containing spaces is read as one command.
                key.SetValue(ProgName, "\"" + FileUtil.GetExePathName() + "\"");
            }
        }

        public static void RemoveFromAutoStart()
        {
            // The key is opened writable. DeleteValue with false does not throw when the value is
            // already gone.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKeyName, true))
            {
                if (key != null)
                    key.DeleteValue(ProgName, false);
            }
        }
    }
}
