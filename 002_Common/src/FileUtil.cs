/*
 * Static helpers for file system work: walking a directory tree with a callback, creating
 * directories or deleting files only when needed, copying a directory tree, reading and writing
 * whole text files, copying streams, filtering files by exact extension, finding the executable
 * and per-user application data folders, and deleting or moving files with a retry on thread
 * abort. The two tree walks differ only in whether the callback sees a directory before or after
 * its subdirectories.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Text;

namespace GALRINOR.Common
{
	public class FileUtil
	{
		public FileUtil()
		{
		}

		/// <summary>
		/// Invoked once per visited directory; the caller's cbParams array is passed unchanged to
		/// every call, so it can carry shared state such as an accumulator.
		/// </summary>
		public delegate void DirectoryTraversalDelegate(DirectoryInfo dirInfo, object[] cbParams);

		#region Static Utility Methods

		public static void TraverseDirectory(string pathName,
			DirectoryTraversalDelegate callBack,
			object[] cbParams)
		{
			DirectoryInfo di = new DirectoryInfo(pathName);
			TraverseDirectory(di, callBack, cbParams);
		}

		/// <summary>
		/// Post-order walk: every subdirectory is walked recursively before the callback runs for
		/// di itself, so the starting directory is reported last, which suits bottom-up work such
		/// as removing a tree.
		/// </summary>
		public static void TraverseDirectory(DirectoryInfo di,
			DirectoryTraversalDelegate callBack,
			object[] cbParams)
		{
			DirectoryInfo[] subDirList = di.GetDirectories();
			foreach (DirectoryInfo subDir in subDirList)
			{
				string strName = subDir.Name;
				// Only names of one or two characters can be "." or "..", so the string
				// comparisons are skipped for longer names.
				if (strName.Length <= 2)
				{
					if (strName.Equals(".")) continue;
					if (strName.Equals("..")) continue;
				}

				TraverseDirectory(subDir, callBack, cbParams);
			}

			callBack(di, cbParams);
		}

		public static void TraverseDirectoryFromTop(string pathName,
			DirectoryTraversalDelegate callBack,
			object[] cbParams)
		{
			DirectoryInfo di = new DirectoryInfo(pathName);
			TraverseDirectoryFromTop(di, callBack, cbParams);
		}

		/// <summary>
		/// Pre-order walk: the callback runs for di before any of its subdirectories are walked, so
		/// the starting directory is reported first.
		/// </summary>
		public static void TraverseDirectoryFromTop(DirectoryInfo di,
			DirectoryTraversalDelegate callBack,
			object[] cbParams)
		{
			// The subdirectory list is read before the callback runs, so directories the callback
			// creates directly under di are not visited in this walk.
			DirectoryInfo[] subDirList = di.GetDirectories();

			callBack(di, cbParams);

			foreach (DirectoryInfo subDir in subDirList)
			{
				string strName = subDir.Name;
				if (strName.Length <= 2)
				{
					if (strName.Equals(".")) continue;
					if (strName.Equals("..")) continue;
				}

				TraverseDirectoryFromTop(subDir, callBack, cbParams);
			}
		}

		public static void CondCreateDirectory(string pathName)
		{
			if (Directory.Exists(pathName))
				return;

			Directory.CreateDirectory(pathName);
		}

		public static void CondRemoveFile(string pathName)
		{
			if (File.Exists(pathName))
				File.Delete(pathName);
		}

		/// <summary>
		/// Recursively copies every file and subdirectory, overwriting files that already exist in
		/// the target; targetDirectory must be non-empty because its last character is read.
		/// </summary>
		public static void CopyDirectory(string sourceDirectory, string targetDirectory)
		{
			/* Before we begin, we need to add a backslash to the folder if the user doesn't 
			 * supply it to avoid problems with the copy.
			 */

			if (targetDirectory[targetDirectory.Length - 1] != System.IO.Path.DirectorySeparatorChar)
			{
				targetDirectory += System.IO.Path.DirectorySeparatorChar;
			}

			if (!System.IO.Directory.Exists(targetDirectory))
			{
				System.IO.Directory.CreateDirectory(targetDirectory);
			}

			// Entries are full paths, and Directory.Exists decides between recursion and a file
			// copy; each entry's name is appended to the target, e.g. source entry "a\b.txt" with
			// target "c\" is copied to "c\b.txt".
			string[] fileList = System.IO.Directory.GetFileSystemEntries(sourceDirectory);

			foreach (string file in fileList)
			{
				if (System.IO.Directory.Exists(file))
				{
					CopyDirectory(file,
						targetDirectory + System.IO.Path.GetFileName(file));
				}
				else
				{
					System.IO.File.Copy(file,
						targetDirectory + System.IO.Path.GetFileName(file),
						true);
				}
			}
		}

		/// <summary>
		/// StreamReader detects the encoding from a byte order mark, else reads UTF-8; the finally
		/// block closes the reader even when reading throws.
		/// </summary>
		public static string LoadString(string fileName)
		{
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(fileName);
				return sr.ReadToEnd();
			}
			finally
			{
				if (sr != null)
					sr.Close();
			}
		}

		public static string LoadString(string fileName, Encoding encoding)
		{
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(fileName, encoding);
				return sr.ReadToEnd();
			}
			finally
			{
				if (sr != null)
					sr.Close();
			}
		}

		public static void SaveString(string fileName, string s)
		{
			StreamWriter sw = null;
			try
			{
				// Creates the file or overwrites it, writing UTF-8; the finally block releases the
				// handle even if writing fails.
				sw = new StreamWriter(fileName);
				sw.Write(s);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}

		public static void SaveString(string fileName, string s, Encoding encoding)
		{
			StreamWriter sw = null;
			try
			{
				// false selects overwrite rather than append.
				sw = new StreamWriter(fileName, false, encoding);
				sw.Write(s);
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
		}

		/// <summary>
		/// Reads until Read returns zero, writing only the count actually read each time, and
		/// returns the total bytes copied; neither stream is rewound or closed.
		/// </summary>
		public static int CopyStream(Stream source, Stream dest, int bufSize)
		{
			// input: source stream open for read, dest stream open for write
			byte[] buffer = new byte[bufSize];
			int totalBytesRead = 0;
			while (true)
			{
				int count = source.Read(buffer, 0, bufSize);

				if (count <= 0)
					break;
				dest.Write(buffer, 0, count);
				totalBytesRead += count;
			}

			return totalBytesRead;
		}

		/// <summary>
		/// extension is given without its dot. A wildcard with a three-letter extension also
		/// matches longer ones on Windows (e.g. "*.htm" finds ".html"), so results are filtered by
		/// an exact, case-sensitive comparison.
		/// </summary>
		public static FileInfo[] GetFilesExact(DirectoryInfo di,
			string namePattern,
			string extension)
		{
			extension = "." + extension;

			FileInfo[] allFiles = di.GetFiles(string.Format("{0}{1}", namePattern, extension));
			List<FileInfo> result = new List<FileInfo>();
			foreach (FileInfo fi in allFiles)
			{
				string ext = fi.Extension;
				if (string.IsNullOrEmpty(ext)) continue;
				if (ext.Equals(extension))
					result.Add(fi);
			}

			return result.ToArray();
		}

		public static string GetExecutingAssemblyDirectory()
		{
			string pathName = Assembly.GetExecutingAssembly().CodeBase;
			// CodeBase is a URI; file URIs are converted to a local path before the directory is
			// taken.
			if (pathName.StartsWith("file:///"))
				pathName = new Uri(pathName).LocalPath;
			return Path.GetDirectoryName(pathName);
		}

		public static string GetExeDirectory()
		{
			string pathName = GetExePathName();
			return Path.GetDirectoryName(pathName);
		}

		public static string GetExePathName()
		{
			// use code base instead of executable path, because during setup we are ran as Rundll32
			// and this affects Assembly.GetEntryAssembly().Location later on. We use codeBase instead
			// to eliminate the influence of file association
			string exePathName = null;

			Assembly entryAssembly = Assembly.GetEntryAssembly();
			// With no entry assembly the fallback is the domain base directory, so the result is
			// then a directory path rather than the executable's file path.
			if (entryAssembly == null)
			{
				AppDomain domain = AppDomain.CurrentDomain;
				exePathName = domain.BaseDirectory;
			}
			else
				exePathName = entryAssembly.CodeBase;

			if (exePathName.StartsWith("file:///"))
				exePathName = new Uri(exePathName).LocalPath;

			return exePathName;
		}

		public static string GetAppDataPath(string progName)
		{
			string roamdir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string progDirName = Path.Combine(roamdir, progName);
			// Creates the per-user roaming folder for progName if absent, so callers can write
			// into it immediately.
			CondCreateDirectory(progDirName);
			return progDirName;
		}

		public static string MakeAppDataPath(string progName, string fileName)
		{
			string progDirName = GetAppDataPath(progName);
			return Path.Combine(progDirName, fileName);
		}

		/// <summary>
		/// Ordinary delete failures propagate unchanged; only on ThreadAbortException is the delete
		/// retried, its own errors ignored, and the abort rethrown.
		/// </summary>
		public static void SureDelete(string pathName)
		{
			try
			{
				File.Delete(pathName);
			}
			catch (System.Threading.ThreadAbortException e)
			{
				try
				{
					if (File.Exists(pathName))
						File.Delete(pathName);
				}
				catch
				{
				}

				throw e;
			}
		}

		public static void SureMoveTo(string src, string dest)
		{
			try
			{
				// Any existing dest is removed first because File.Move fails when the target
				// exists; on thread abort the delete and move are attempted once more before
				// rethrowing.
				SureDelete(dest);
				File.Move(src, dest);
			}
			catch (System.Threading.ThreadAbortException e)
			{
				try
				{
					SureDelete(dest);
					File.Move(src, dest);
				}
				catch
				{
				}

				throw e;
			}
		}

		#endregion
	}
}
