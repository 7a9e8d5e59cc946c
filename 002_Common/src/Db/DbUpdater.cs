/*
 * Loads a table-producing handler and a list of input directories from an XML config. It then runs
 * one file-directory queue per directory, and each queue's callback turns a loaded file's text
 * into a DataTable and saves it through the DbOutput layer. Initialize must run before Start,
 * because Start throws unless a delegate was assigned or a handler type was loaded. All queues
 * share DbQueueProc, which writes to the database under a single lock and carries a running
 * filter-error count from call to call. Shutdown stops and discards every started queue.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using log4net;
using System.Reflection;
using GALRINOR.Common.MessageQueues;


namespace GALRINOR.Common.Db
{
	public class DbUpdater
	{
		private log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DbUpdater));

		/// <summary>
		/// Held by DbQueueProc around connect, save and progress report, so files arriving from
		/// different queues are written one at a time.
		/// </summary>
		private object oDbUpdateLock = new object();
		
		/// <summary>
		/// The handler turns one file's text into rows and adds the number of rows it rejected to
		/// the counter passed by reference.
		/// </summary>
		public delegate DataTable ProcessInputDelegate(string input, ref int filterRowErrorCount);

		public delegate void ProgressDelegate(int recordsSaved,
			int recordsInserted,
			int recordsUpdated,
			int recordSaveErrors,
			int recordFilterErrors);

		private List<FileDirectoryQueue> inputQueues = new List<FileDirectoryQueue>();

		private ProcessInputDelegate inputHandler;

		public ProcessInputDelegate InputHandler
		{
			get { return inputHandler; }
			set { inputHandler = value; }
		}

		private ProgressDelegate onProgress;

		public ProgressDelegate OnProgress
		{
			get { return onProgress; }
			set { onProgress = value; }
		}

		/// <summary>
		/// Set by Initialize when the config names a method, and used only while InputHandler is
		/// null. The method is called by name on this type, and for non-static methods on one
		/// instance created per Initialize.
		/// </summary>
		private object handlerObjectInstance;
		private Type handlerObjType;
		private bool handlerMethodIsStatic;
		private string handlerMethodName;

		List<string> inputDirectories = new List<string>();

		public List<string> InputDirectories
		{
			get { return inputDirectories; }
			set { inputDirectories = value; }
		}

		int inputIdleTime = 10000;

		public int InputIdleTime
		{
			get { return inputIdleTime; }
			set { inputIdleTime = value; }
		}

		bool createInputDirectories = true;

		public bool CreateInputDirectories
		{
			get { return createInputDirectories; }
			set { createInputDirectories = value; }
		}

		private DbOutput dbLayer = new DbOutput();

		public DbOutput DbLayer
		{
			get { return dbLayer; }
			set { dbLayer = value; }
		}

		/// <summary>
		/// Reads the DataHandler, InputDirectories and DbLayer sections. A missing DataHandler or
		/// an empty MethodName leaves the reflection handler unset. Directories are appended to the
		/// current list, so a second call adds them again.
		/// </summary>
		public void Initialize(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			XmlElement root = doc.DocumentElement;
			XmlElement handlerElem = XmlUtil.GetChild(root, "DataHandler");

			if(handlerElem != null)
			{
				string assemblyName = XmlUtil.GetValue(handlerElem, "AssemblyName", null);
				string handlerClassName = XmlUtil.GetValue(handlerElem, "ClassName", null);
				handlerMethodName = XmlUtil.GetValue(handlerElem, "MethodName", null);

				XmlElement methodElem = XmlUtil.GetChild(handlerElem, "MethodName");
				// IsStatic is an attribute on the MethodName element; when that element is absent,
				// an empty string goes to Parameters.IsTrue.
				string sIsStatic = methodElem != null ? methodElem.GetAttribute("IsStatic") : "";
				handlerMethodIsStatic = Parameters.IsTrue(sIsStatic);

				if(!string.IsNullOrEmpty(handlerMethodName))
				{
					try
					{
						// An empty AssemblyName falls back to the entry assembly; otherwise the
						// name is loaded as a file path.
						Assembly assembly = ReflectionUtil.GetAssemblyByName(assemblyName);
						if (handlerMethodIsStatic)
						{
							// The static case only resolves the type, ignoring case and throwing
							// if it is absent. The instance case builds one object, and a class
							// that is not found makes CreateInstance return null so GetType
							// throws. Both failures are wrapped below.
							handlerObjType = assembly.GetType(handlerClassName, true, true);
						}
						else
						{
							handlerObjectInstance = assembly.CreateInstance(handlerClassName, true);
							handlerObjType = handlerObjectInstance.GetType();
						}
					}
					catch (Exception e)
					{
						throw new Exception("Failed to load input data handler", e);
					}
				}
			}

			XmlElement dirListElem = XmlUtil.GetChild(root, "InputDirectories");
			if(dirListElem != null)
			{
				// Each non-blank InputDirectory text is combined with the optional base attribute,
				// e.g. base "C:\in" and "a" give "C:\in\a"; an already rooted entry replaces the
				// base.
				string baseDir = XmlUtil.GetAttribute(dirListElem, "base", "");
				ArrayList subDir = XmlUtil.GetChildren(dirListElem, "InputDirectory");
				foreach(XmlElement dir in subDir)
				{
					string subdirStr = StrUtil.TrimAndNullIfEmpty(dir.InnerText);
					if (string.IsNullOrEmpty(subdirStr))
					{
						continue;
					}
					string fullSubdirPath = Path.Combine(baseDir, subdirStr);
					InputDirectories.Add(fullSubdirPath);
				}
			}

			XmlElement dbLayerElem = XmlUtil.GetChild(root, "DbLayer");
			DbLayer.Initialize(dbLayerElem);
		}

		public
		void Start()
		{
			try
			{
				// Either handler source is enough; DbQueueProc prefers the delegate when both
				// exist.
				if(inputHandler == null && handlerObjType == null)
				{
					throw new Exception("Input handler is not initialized");
				}

				foreach (string dir in inputDirectories)
				{
					FileDirectoryQueue q = new FileDirectoryQueue("DbUpdater",
						DbQueueProc);
					q.InputDirectory = dir;
					q.SleepTime = inputIdleTime;
					q.CreateInputDirectory = createInputDirectories;
					q.Start();
					inputQueues.Add(q);
				}
			}
			catch(Exception e)
			{
				// shut down all the other queues that are already started
				foreach (FileDirectoryQueue q in inputQueues)
				{
					q.Shutdown();
				}
				inputQueues.Clear();
				throw e;
			}
		}

		public
		void Shutdown()
		{
			foreach (FileDirectoryQueue q in inputQueues)
			{
				q.Shutdown();
			}
			inputQueues.Clear();
		}

		/// <summary>
		/// Running total shared by all files and queues, never reset here; passed into each handler
		/// call and reported through OnProgress.
		/// </summary>
		private int filterRowErrorCount = 0;

		public int FilterRowErrorCount
		{
			get { return filterRowErrorCount; }
		}

		/// <summary>
		/// Queue callback for one file. Returns true when the file was handled, including a table
		/// with no rows, and false when connecting to the database fails; exceptions from the
		/// handler or SaveResults propagate to the caller.
		/// </summary>
		public bool DbQueueProc(string fileName, string loadedString)
		{
			DataTable t = null;
			
			// call the input handler. return data table with the data
			if (inputHandler == null)
			{
				// A by-reference parameter invoked through reflection writes back into the args
				// array, so the count is boxed here and read from args[1] after the call to keep
				// the handler's increment.
				object[] args = { loadedString, filterRowErrorCount };
				if (handlerMethodIsStatic)
				{
					t = (DataTable)handlerObjType.InvokeMember(handlerMethodName,
											   BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.Public,
											   null, null, args);
				}
				else
				{
					t = (DataTable)handlerObjType.InvokeMember(handlerMethodName,
											   BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public,
											   null, handlerObjectInstance, args);
				}
					filterRowErrorCount = (int) args[1];
			}
			else
			{
				t = inputHandler(loadedString, ref filterRowErrorCount);
			}
			
			if (t.Rows == null) return true;
			// A table with no rows counts as handled without touching the database.
			if (t.Rows.Count == 0) return true;

			DataRow row = t.Rows[0];
			// The first row's CrawlerId is used as the id for the whole table passed to
			// SaveResults.
			int crawlerInfoId = Convert.ToInt32(row["CrawlerId"]);

			lock (this.oDbUpdateLock)
			{
				DbConnection c = null;
				try
				{
					c = dbLayer.ConnectToDb();
				}
				catch (Exception e)
				{
					logger.Error("Failed to connect to the database", e);
					// Nothing is saved for this file when no connection is made.
					return false;
				}

				try
				{
					dbLayer.SaveResults(c, crawlerInfoId, t);
				}
				finally
				{
					// The connection is closed, and progress is reported, even when SaveResults
					// throws; the counts come from dbLayer's properties plus this object's filter
					// count.
					c.Close();

					if (onProgress != null)
					{
						onProgress(dbLayer.SavedRecordCount,
							dbLayer.NewRecordCount,
							dbLayer.UpdatedRecordCount,
							dbLayer.ErrorRecordCount,
							this.filterRowErrorCount);
					}
				}
			}

			return true;
			
		}
	}
}
