/*
 * Configures log4net from an XML template held in resources, filling in the log directory and
 * component name, then writes a startup banner naming the entry assembly, executable, startup
 * path, current directory and command line to the "Startup" logger.
 */
using System;
using System.Text;
using log4net;
using System.Reflection;
using System.Windows.Forms;

namespace GALRINOR.Common
{
	public class Log4NetUtil
	{
		public static void InitLog4Net(string componentName)
		{
			InitLog4Net(componentName, null);
		}

		public static void InitLog4Net(string componentName, string logDirectory)
		{
			string configContentTemplate = Resource1.Log4NetConfigStringTemplate;

			// A separator is appended so the placeholder can directly precede a file name; a null
			// or empty directory removes the placeholder, leaving no directory prefix.
			if (!string.IsNullOrEmpty(logDirectory))
			{
				logDirectory += System.IO.Path.DirectorySeparatorChar;
			}

			string configContent = configContentTemplate.Replace("__$LOG_DIRECTORY__", logDirectory);
			configContent = configContent.Replace("__$COMPONENT_NAME__", componentName);

			byte[] configBytes = Encoding.UTF8.GetBytes(configContent);
			// The configuration is parsed from an in-memory UTF-8 copy, so no configuration file
			// on disk is needed.
			log4net.Config.XmlConfigurator.Configure(new System.IO.MemoryStream(configBytes));
			
			log4net.ILog logger = log4net.LogManager.GetLogger("Startup");

			Assembly appAssembly = Assembly.GetEntryAssembly();
			// "???" stands in the banner when there is no entry assembly.
			string entryAssemblyName = "???";
			if (appAssembly != null)
				entryAssemblyName = appAssembly.FullName;

			StringBuilder sb = new StringBuilder();
			sb.AppendLine();
			sb.AppendLine(" -------------------------------------------------------------- ");
			sb.AppendLine(" *** Startup Assembly : " + entryAssemblyName);
			sb.AppendLine(" Application : " + Application.ExecutablePath);
			sb.AppendLine(" Application startup path:" + Application.StartupPath);
			sb.AppendLine(" Current directory:" + Environment.CurrentDirectory);
			sb.AppendLine(" Command line:" + Environment.CommandLine);
			sb.AppendLine(" --------------------------------------------------------------");

			logger.Info(sb.ToString());
		}

	}
}
