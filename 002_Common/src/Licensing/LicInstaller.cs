using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using log4net;

namespace GALRINOR.Common.Licensing
	{
	/// <summary>
	/// Keeps the date the program was installed on this machine, in the program's own registry key
	/// </summary>
	public class LicInstaller
		{
		const string _DATE_FORMAT = "yyyyMMdd";
		const string _VALUE_NAME = "InstallDate";

		private static ILog logger = LogManager.GetLogger(typeof(LicInstaller));

		public static string KeyName
			{
			get
				{
				// The key name follows the executable's file name, so differently named
				// executables keep separate install dates.
				string progName = Path.GetFileNameWithoutExtension(FileUtil.GetExePathName());
				return @"Software\GALRINOR\" + progName;
				}
			}

		/// <summary>
		/// The first call records today's date; later calls read the recorded date back
		/// </summary>
		public static bool GetLicInstallDate(out DateTime dtInstall)
			{
			dtInstall = DateTime.MinValue;
			try
				{
				// CreateSubKey opens the key or creates it under the current user, so the first
				// call always has a key to write to.
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
					{
					string value = key.GetValue(_VALUE_NAME) as string;
					if (value == null)
						{
						value = DateTime.Today.ToString(_DATE_FORMAT, CultureInfo.InvariantCulture);
						key.SetValue(_VALUE_NAME, value);
						}
					// A stored value not in yyyyMMdd form makes ParseExact throw. The method then
					// returns false, and dtInstall stays MinValue.
					dtInstall = DateTime.ParseExact(value, _DATE_FORMAT, CultureInfo.InvariantCulture);
					return true;
					}
				}
			catch (Exception ex)
				{
				logger.Error("Failed to get the installation date", ex);
				return false;
				}
			}
		}
	}
