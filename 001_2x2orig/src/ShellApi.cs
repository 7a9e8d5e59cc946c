/*
 * Wraps the shell's recent-documents call: one overload passes a wide-character path string, the
 * other a raw pointer.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EvnoZo
{
    public class ShellApi
    {
        public enum ShellAddRecentDocs : int
        {
            SHARD_PIDL = 0x00000001,
            SHARD_PATHA = 0x00000002,
            SHARD_PATHW = 0x00000003
        }

        /// <summary>
        /// Passing the PIDL flag with a null pointer clears the recent-documents list, which
        /// ClearRecentDocs relies on.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern void SHAddToRecentDocs(UInt32 uFlags, IntPtr pv);
        [DllImport("shell32.dll")]
        public static extern void SHAddToRecentDocs(UInt32 uFlags, [MarshalAs(UnmanagedType.LPWStr)] string pv);

        public static void AddToRecentDocs(string path)
        {
            // SHARD_PATHW matches the LPWStr marshalling of the string overload.
            SHAddToRecentDocs((uint)ShellAddRecentDocs.SHARD_PATHW, path);
        }

        public static void ClearRecentDocs()
        {
        SHAddToRecentDocs((uint)ShellAddRecentDocs.SHARD_PIDL, IntPtr.Zero);
        }
        
        public static void AddShortcutToAutoStart(string exePathName)
        {
            ShellApi.AddToRecentDocs(exePathName);
        }

        public static void RemoveFromAutoStart(string exePathName)
        {
        }

    }
}
