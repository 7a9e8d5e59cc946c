/*
 * Implements a persistent message queue on a directory. Enqueue and EnqueueBatch write each
 * message to a new file whose name did not yet exist, optionally encoded by DataProtector, and
 * signal evtAwake. Worker threads started by Start loop in WaitAndProcess: a worker rescans the
 * directory when the pending list is empty, claims the oldest file by last write time and reads it
 * under an exclusive lock. It then hands the text to the processing delegate and deletes the file
 * if the delegate returns true, or moves it to the error directory if anything throws.
 * lstFileInfos holds scanned files not yet claimed and lstInProcess the full names currently
 * claimed, so rescans skip them. Set the properties first, then call Start, and end with Shutdown
 * or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using log4net;
using System.Diagnostics;
using GALRINOR.Common.Security;

namespace GALRINOR.Common.MessageQueues
{
    public class FileDirectoryQueue : IDisposable
    {
        /// <summary>
        /// Return true to have the processed file deleted. False leaves it in the input directory,
        /// where a later rescan picks it up again.
        /// </summary>
        public delegate bool FileAsStringProcessingDelegate(string fileName, string loadedString);
        /// <summary>
        /// Receives the file's full path and the exception when the processing delegate or the
        /// delete that follows it throws, before the file is moved to the error directory.
        /// </summary>
        public delegate void DelegateProcessingErrorDelegate(string fileName, Exception ex);
        public delegate void BeforeEnqueueDelegate(string data);
        public delegate void AfterEnqueueDelegate(string data, Exception ex);

        public DelegateProcessingErrorDelegate onDelegateProcessingError;
        /// <summary>
        /// Both enqueue hooks run on the enqueuing thread. onAfterEnqueue gets null on success, or
        /// the write exception, which is then rethrown.
        /// </summary>
        public BeforeEnqueueDelegate onBeforeEnqueue;
        public AfterEnqueueDelegate onAfterEnqueue;

        public delegate int WaitDelegate(WaitHandle[] handles, int tout);

		/// <summary>
		/// Must return 0 when awakeEvent fires, 1 for shutdownEvent, and any other value for a
		/// timeout; WaitForIncomingFiles and WaitAndProcess read the result that way.
		/// </summary>
		public delegate int WaitForScanDelegate(WaitHandle awakeEvent, WaitHandle shutdownEvent, int time);

		public WaitForScanDelegate waitForScan;

		/// <summary>
		/// Holds only the most recently created worker; lstThreads holds all of them.
		/// </summary>
		private Thread td;
		private ILog logger;

		private string name;

        private string inputDirectory;
		private string errorDirectory;
		/// <summary>
		/// When true, Prepare creates the input directory; when false, Prepare throws if the
		/// directory is missing.
		/// </summary>
		private bool createInputDirectory = true;

		private string fileNamePrefix;
		private string fileExtension;
		/// <summary>
		/// Milliseconds an idle worker waits for an awake or shutdown signal before rescanning.
		/// Each such timeout may also trigger housekeeping.
		/// </summary>
		private int sleepTime = 30*1000;
		/// <summary>
		/// Milliseconds Shutdown waits for each worker to exit on its own before aborting it.
		/// </summary>
		private int shutdownTimeout = 5*1000;
		/// <summary>
		/// Age limit in days used by HouseKeeping; 0 turns housekeeping off.
		/// </summary>
		private int maxFileAge = 0;

		private Encoding encoding = Encoding.ASCII;
		private ApartmentState threadApartmentState = ApartmentState.Unknown;
		private DateTime lastHouseKeepingTime = DateTime.MinValue;
		private int numberOfThreads = 1;

		private List<Thread> lstThreads = new List<Thread>();

		/// <summary>
		/// Scanned files waiting to be claimed, oldest first. Outside Prepare it is only touched
		/// while oSyncFileInfos is held.
		/// </summary>
		private List<FileInfo> lstFileInfos = new List<FileInfo>();
		/// <summary>
		/// Full paths claimed by a worker and not yet finished, locked on itself. Where both locks
		/// are needed, this one is taken inside oSyncFileInfos.
		/// </summary>
		private List<string> lstInProcess = new List<string>();
        private object oSyncFileInfos = new object();

		/// <summary>
		/// Static and seeded from the clock, so all queue instances in the process share one
		/// counter; Interlocked keeps its values distinct across threads.
		/// </summary>
		private static long lFileNameSeq = DateTime.Now.Ticks;

		private FileAsStringProcessingDelegate asStringProcessingDelegate;
		/// <summary>
		/// AutoReset, so one Set releases a single waiting worker.
		/// </summary>
		private EventWaitHandle evtAwake = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// ManualReset, so once set it stays set and every worker sees the shutdown.
        /// </summary>
        private EventWaitHandle evtShutdown = new EventWaitHandle(false, EventResetMode.ManualReset);
		
		/// <summary>
		/// Used only as the target of lock statements, which serialize directory scans, batch
		/// writes and housekeeping.
		/// </summary>
		private Mutex muxFileScan = new Mutex(false);

		public string InputDirectory
		{
			get {return inputDirectory;}
			set 
			{
				inputDirectory = value;
				// Setting the input directory also resets the error directory to its "Bad"
				// subfolder, so a custom ErrorDirectory must be assigned afterwards.
				errorDirectory = Path.Combine(inputDirectory,"Bad");
			}
		}

		public string ErrorDirectory
		{
			get{return errorDirectory;}
			set{errorDirectory = value;}
		}

		public bool CreateInputDirectory
		{
			get{return createInputDirectory;}
			set{createInputDirectory = value;}
		}

		public string FileNamePrefix
		{
			get{return fileNamePrefix;}
			set{fileNamePrefix = value;}
		}

		public string FileExtension
		{
			get{return fileExtension;}
			set{fileExtension = value;}
		}

		public int SleepTime
		{
			get{return sleepTime;}
			set{sleepTime = value;}
		}

		public int ShutdownTimeout
		{
			get{return shutdownTimeout;}
			set{shutdownTimeout = value;}
		}

		public int MaxFileAge
		{
			get{return maxFileAge;}
			set{maxFileAge = value;}
		}

		public Encoding Encoding
		{
			get{return encoding;}
			set{encoding = value;}
		}

		/// <summary>
		/// Thread appartment state. Unknown by default.
		/// </summary>
		public ApartmentState ThreadApartmentState
		{
			get{return threadApartmentState;}
			set{threadApartmentState = value;}
		}

		/// <summary>
		/// Number of threads to be used. One by default.
		/// </summary>
		public int NumberOfThreads
		{
			get{return numberOfThreads;}
			set{numberOfThreads = value;}			
		}
 
        private IDataProtector dataProtector;
        /// <summary>
        /// When set, files are written as the protector's encoded bytes and decoded on read, so
        /// every writer and reader of the same directory needs the same protector setting.
        /// </summary>
        public IDataProtector DataProtector
        {
            get { return dataProtector; }
            set { dataProtector = value; }
        }

        #region  public FileDirectoryQueue()
        /// <summary>
        /// Names the logger after the queue and installs MyWaitForScan as the default wait, which
        /// callers may replace through waitForScan.
        /// </summary>
        private void Init( string name)
        {
            this.name = name;

            if (name != null)
                logger = LogManager.GetLogger(typeof(FileDirectoryQueue).Name + "\\" + name);
            else
                logger = LogManager.GetLogger(typeof(FileDirectoryQueue));

            evtShutdown.Reset();
            waitForScan = new WaitForScanDelegate(MyWaitForScan);
        }
		
		public FileDirectoryQueue( string name, FileAsStringProcessingDelegate dlgt)
		{
			Init( name);
			asStringProcessingDelegate = dlgt;
		}
		#endregion

		#region  Basic object management
		/// <summary>
		/// Ensures the input and error directories exist, logging and rethrowing any failure. It
		/// then clears the pending and thread lists so Start can begin afresh.
		/// </summary>
		public void Prepare()		
		{
			// Perform the check for the input directory.
			if (createInputDirectory)
			{
				try
				{
					FileUtil.CondCreateDirectory(inputDirectory);
				}
				catch(Exception ex)
				{
					logger.Error("Failed to create directory " + inputDirectory, ex);
					throw ex;
				}
			}
			else
			{
				try
				{
					bool exists = Directory.Exists(inputDirectory);
					if (!exists)
						throw new Exception("Input directory " + inputDirectory + "doesn't exist");
				}
				catch(Exception ex)
				{
					logger.Error("Failed to access input directory " + inputDirectory, ex);
					throw ex;
				}
			}

			try
			{
				FileUtil.CondCreateDirectory(errorDirectory);
			}
			catch(Exception ex)
			{
				logger.Error("Failed to create directory " + errorDirectory, ex);
				throw ex;
			}


			// Clearing the shutdown event here is what lets workers from a new Start run after an
			// earlier Shutdown.
			evtShutdown.Reset();
			lstFileInfos.Clear();
			lstThreads.Clear();
		}

        // <summary>
        // Starts directory queue
        // </summary>
		public void Start()		
		{
			Prepare();

    		try
			{
                // Start all the worker thread, saving the
                // thread object in threads list.
				for(int i =0;i<NumberOfThreads;i++)
				{
					td = new Thread(new ThreadStart(WorkerProc));
                    if (name != null)
						td.Name = name + "Thread " + i;

					// Unknown leaves the thread in the runtime's default apartment.
					if (threadApartmentState != ApartmentState.Unknown)
						td.SetApartmentState(threadApartmentState);

					td.Start();
					lstThreads.Add(td);
				}
			}
			catch(Exception ex)
			{
				// At least one thread was not started send the shutdown signal
				// to actually started threads and return thrown exception

				foreach(Thread thread in lstThreads)
				{
					ThreadUtil.EndThread(thread);
				}

				lstThreads.Clear();
				throw ex;
			}
		}

		public void Shutdown()
		{
			// Signal all the threads to shutdown 
			evtShutdown.Set();

			// Wait for all queue threads to exit; one still running after ShutdownTimeout is aborted
			foreach(Thread thread in lstThreads)
			{
				ThreadUtil.EndThread(thread, evtShutdown, shutdownTimeout);
			}

			lstThreads.Clear();
		}

        public bool IsShutdown()
        {
            // Polls without waiting: true once Shutdown has been called, until the next Prepare.
            return evtShutdown.WaitOne(0, false);
        }
		#endregion

		#region  File directory access
		private int CompareFilesByWriteTime(FileInfo fi1, FileInfo fi2)
		{
			// Ascending order puts the oldest write first, so files are handled roughly in arrival
			// order.
			return fi1.LastWriteTime.CompareTo(fi2.LastWriteTime);
		}
		#endregion

        #region  Operation: Wake
		public void Awake()
		{
			evtAwake.Set();
		}
		#endregion  Operation: Wake


		#region  Handling incoming data
		/// <summary>
		/// Expects a name that starts with yyyyMMdd, as NewFileName produces; a shorter or
		/// non-numeric start throws from Substring or int.Parse.
		/// </summary>
		private DateTime DateFromFileName(string name)
		{
			string year = name.Substring(0,4);
			string month = name.Substring(4,2);
			string day = name.Substring(6,2);
			DateTime dt = new DateTime(int.Parse(year),int.Parse(month), int.Parse(day));
			return dt;		
		}
		
		private string NewFileName()
		{
			while (true)
			{
				DateTime dt = DateTime.Now;
				Interlocked.Increment(ref lFileNameSeq);

				// The name has the shape yyyyMMdd_hhmmss_<ms>_<seq>. Since "hh" is the 12-hour
				// clock, uniqueness rests on the milliseconds and the growing sequence number
				// rather than the hour.
				string result = dt.ToString("yyyyMMdd_hhmmss_") + dt.Millisecond.ToString() 
						+ "_" +  lFileNameSeq;

				if (!string.IsNullOrEmpty(fileExtension))
					result = result + "." + fileExtension;
				Trace.TraceInformation("FILE NAME: " + result);
				string result2 = Path.Combine(inputDirectory, result);
				// If the name is taken, wait 100 ms and build another one with a fresh time and
				// sequence number.
				if (!File.Exists(result2))
					return result2;

				Thread.Sleep(100);
			}
		}

        /// <summary>
        /// Writes either the plain text in Encoding or the protector's encoding of those bytes.
        /// </summary>
        private void WriteDataFile(string pathName, string data)
        {
            if (dataProtector == null)
            {
                try
                {
                    File.WriteAllText(pathName, data, Encoding);
                }
                catch (ThreadAbortException e)
                {
                    // A thread aborted mid-write deletes its partial file so no truncated message
                    // is scanned later, then lets the abort continue.
                    if (File.Exists(pathName))
                        File.Delete(pathName);
                    throw e;
                }
            }
            else
            {
                byte[] original = Encoding.GetBytes(data);
                byte[] encoded = dataProtector.Encode(original);
                try
                {
                    File.WriteAllBytes(pathName, encoded);
                }
                catch (ThreadAbortException e)
                {
                    if (File.Exists(pathName))
                        File.Delete(pathName);
                    throw e;
                }
            }
        }

		public void Enqueue(string data)
		{
            if (onBeforeEnqueue != null)
                onBeforeEnqueue(data);

			string pathName = NewFileName();
            try
            {
                WriteDataFile(pathName, data);
                // Wakes one waiting worker; other idle workers still wake on their SleepTime
                // timeout.
                Awake();

                if (onAfterEnqueue != null)
                    onAfterEnqueue(data, null);
            }
            catch (Exception ex)
            {
                if (onAfterEnqueue != null)
                    onAfterEnqueue(data, ex);
                throw ex;
            }
		}

        public void EnqueueBatch(IList<string> lstData)
        {
            List<string> lstPathNames = new List<string>();
            // Holding the scan lock for the whole batch keeps GetFilesByPattern and HouseKeeping
            // from seeing a partly written batch.
            lock (muxFileScan)
            {
                try
                {
                    foreach (string data in lstData)
                    {
                        string pathName = NewFileName();

                        if(onBeforeEnqueue != null)
                            onBeforeEnqueue(data);

                        try
                        {
                            WriteDataFile(pathName, data);
                            lstPathNames.Add(pathName);
                            if (onAfterEnqueue != null)
                                onAfterEnqueue(data, null);
                        }
                        catch (Exception ex)
                        {
                            if (onAfterEnqueue != null)
                                onAfterEnqueue(data, ex);
                            throw ex;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On any failure, deletes as far as possible the files already written,
                    // ignoring delete errors, and then rethrows.
                    foreach (string pathName in lstPathNames)
                    {
                        try
                        {
                            FileUtil.SureDelete(pathName);
                        }
                        catch (Exception) { }
                    }
                    throw ex;
                }
            }
            // A single Awake once the lock is released; the woken worker's rescan sees the whole
            // batch.
            Awake();
        }

		/// <summary>
		/// Logs the error and, when an error directory is set, moves the file there with "_bad"
		/// added before the extension, so "x_1.txt" becomes "x_1_bad.txt". With no error directory
		/// the file is only logged.
		/// </summary>
		public void HandleBadFile(string filePathName, Exception ex)
		{
			string fileName = Path.GetFileName(filePathName);
			logger.Error("Error processing file " + fileName, ex);
			if (!String.IsNullOrEmpty(errorDirectory))
			{
				string name1 = Path.GetFileNameWithoutExtension(filePathName);
				string name2 = Path.GetExtension(filePathName);

				string newName = name1 + "_bad";

				if (!string.IsNullOrEmpty(name2))
				{
					if (name2.StartsWith("."))
						newName +=  name2;
					else
						newName = newName + "." + name2;
				}

				string pathName1 = Path.Combine(errorDirectory, newName);
				logger.Info("Moving file " + fileName +" to BAD:" + pathName1);
				FileUtil.SureMoveTo(filePathName, pathName1);
			}
		}

		/// <summary>
		/// Notifies onDelegateProcessingError before the move, so the handler still sees the file
		/// at its original path.
		/// </summary>
		private void HandleProcessingDelegateException(string filePathName, Exception ex)
		{
            if (onDelegateProcessingError != null)
               onDelegateProcessingError(filePathName, ex);
			HandleBadFile(filePathName, ex);
		}

		// just read all matching names
		private FileInfo[] GetFilesByPattern()
		{
			// Prefix "in" with extension "xml" gives "in*.xml"; with neither set the pattern is
			// "*".
			string pattern = "*";
			if (!string.IsNullOrEmpty(fileNamePrefix))
				pattern = fileNamePrefix + "*";

			if (!string.IsNullOrEmpty(fileExtension))
			{
				pattern = pattern + "." + fileExtension;
			}

			lock(muxFileScan)
			{
				DirectoryInfo dirInfo = new DirectoryInfo(inputDirectory);
				return dirInfo.GetFiles(pattern,SearchOption.TopDirectoryOnly);           
			}
		}

		private bool TryLoadFile(FileInfo fileInfo, out string fileText)
		{
			fileText = null;
			StreamReader reader = null;
            try
			{
				// An exclusive ReadWrite open fails with IOException while another handle still
				// has the file open, and the caller treats that as "retry later".
				FileStream fileStream = new FileStream(fileInfo.FullName,FileMode.Open, 
					FileAccess.ReadWrite,FileShare.None);
                reader = new StreamReader(fileStream, Encoding);
                if (dataProtector == null)
                {
                    fileText = reader.ReadToEnd();
                }
                else
                {
                    // Reads raw bytes sized by the FileInfo snapshot; here the StreamReader serves
                    // only for its base stream.
                    byte[] encoded = new byte[fileInfo.Length];
                    reader.BaseStream.Read(encoded, 0, (int)fileInfo.Length);
                    byte[] original = dataProtector.Decode(encoded);
                    fileText = Encoding.GetString(original);
                }
				return true;
			}
			catch(IOException ex)
			{
				// Only IOException counts as retryable. Other errors, such as a failing Decode,
				// propagate to WaitAndProcess, which moves the file to the error directory.
				logger.Warn("Failed to read file " + fileInfo.FullName, ex);
				return false;
			}
			finally
			{
				// Closing the reader also closes the FileStream, releasing the exclusive lock.
				if(reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// Appends matching files oldest first, skipping those other workers have claimed. It runs
		/// only while lstFileInfos is empty, so entries are not duplicated.
		/// </summary>
		private void RescanFileList()
		{
			FileInfo[] fileInfos = GetFilesByPattern();
			Array.Sort(fileInfos, new Comparison<FileInfo>(CompareFilesByWriteTime));

            foreach (FileInfo fileInfo in fileInfos)
            {
                lock (lstInProcess)
                    if (!lstInProcess.Contains(fileInfo.FullName))
                        lstFileInfos.Add(fileInfo);
            }
		}

		WaitHandle[] waitArray = new WaitHandle[2];
		private int MyWaitForScan(WaitHandle awakeEvent, WaitHandle shutdownEvent, int time)
		{
			waitArray[0] = awakeEvent;
			waitArray[1] = shutdownEvent;
			// Returns 0 for awake, 1 for shutdown, or WaitHandle.WaitTimeout. If both are set it
			// reports 0 first, and the next call reports shutdown because the awake event resets
			// itself.
			return WaitHandle.WaitAny(waitArray,time,false);
		}

		private bool WaitForIncomingFiles()
		{
			bool go = true;
			while (go)
			{
				RescanFileList();
				if (lstFileInfos.Count != 0) break;

				// 0 means new files were signaled, so the loop rescans. 1 ends the wait, and a
				// timeout falls to default, which rescans after optional housekeeping.
				switch (waitForScan(evtAwake, evtShutdown,sleepTime))
				{
					case 0:
						break;
					case 1:
						// signal that we are shutting down
						go = false;
						logger.Info("Shutdown signal detected");
						return false;
					default:
						DateTime dtNow = DateTime.Now;
						// Housekeeping runs on the first idle timeout of each calendar day; the
						// MinValue start makes the very first timeout qualify.
						if (lastHouseKeepingTime.Date != dtNow.Date)
						{
							lastHouseKeepingTime = dtNow;
							HouseKeeping();
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// The whole wait for files happens inside oSyncFileInfos, so one worker scans and sleeps
		/// while the others block on the lock. With remove set, the file moves from the pending
		/// list to lstInProcess before the lock is released; on shutdown the method returns null.
		/// </summary>
		private FileInfo PeekNextRequest(bool remove)
		{        
		    lock(oSyncFileInfos)
			{
				if(lstFileInfos.Count == 0)
				{
					if(!WaitForIncomingFiles())
						return null;
				}

				// Check if the thread has been signaled to shut down
				if (evtShutdown.WaitOne(0, false))
				{
					logger.Info("Shutdown signal detected");
					return null;
				}

				FileInfo result = lstFileInfos[0];
                if (remove)
                {
				    lstFileInfos.RemoveAt(0);
                    lock (lstInProcess)
                        lstInProcess.Add(result.FullName);
                }
				
				return result;
			}
		}

		/// <summary>
		/// Blocks until a file is claimed and read, returning false on shutdown. Read errors other
		/// than IOException propagate to the caller.
		/// </summary>
		public bool WaitAndLoadNextFile(out FileInfo fileInfo, out string fileText)
		{
			fileText = null;
			// Pick up next request and lock its file.
            fileInfo = PeekNextRequest(true);
			if (fileInfo == null)
				return false;

            string pathName = Path.Combine(inputDirectory, fileInfo.Name);
            while (!TryLoadFile(fileInfo, out fileText))
			{
                // If the file vanished between the scan and the open, drop its claim and move on
                // to the next file recursively.
                if (!File.Exists(pathName))
				{
					logger.WarnFormat("File {0} doesn't exist", fileInfo.Name);
					lock (lstInProcess)
						lstInProcess.Remove(fileInfo.FullName);
					return WaitAndLoadNextFile(out fileInfo, out fileText);
				}

				// Waits 500 ms between attempts, ending early on shutdown. When called from
				// WaitAndProcess, the claim is then released by its finally block.
				if (evtShutdown.WaitOne(500, false))
				{
					logger.Info("Shutdown signal detected");
					return false;
				}

				logger.Info("Retrying to load file " + fileInfo.FullName);				
			}
			return true;
		}

		public void EndRequestProcessing(FileInfo fi)
		{
			EndRequestProcessing(fi, true);
		}

		/// <summary>
		/// With delete false the file stays in the input directory and becomes eligible again at
		/// the next rescan once its claim is released.
		/// </summary>
		public void EndRequestProcessing(FileInfo fileInfo, bool delete)
		{
			//(1) if the text was retrived successfully.
			string pathName = Path.Combine(fileInfo.DirectoryName, fileInfo.Name);
			if (delete)
			{
				logger.Info("Removing processed file " + fileInfo.Name);
				FileUtil.SureDelete(pathName);
			}
		}

		public void EndRequestProcessing(FileInfo fileInfo, Exception ex)
		{
			string pathName = Path.Combine(fileInfo.DirectoryName, fileInfo.Name);
			HandleBadFile(pathName, ex);
		}

		public bool WaitAndProcess()
		{
			string fileText = null;
			FileInfo fileInfo = null;
			try
			{
				bool delete = false;
				if (!WaitAndLoadNextFile(out fileInfo, out fileText))
					return false;
				
				try
				{
					// If the delete in EndRequestProcessing throws, the catch below treats it like
					// a delegate failure and moves the file to the error directory.
					delete = asStringProcessingDelegate(fileInfo.FullName, fileText);
					EndRequestProcessing(fileInfo,delete);
				}
				catch(Exception ex)
				{
					HandleProcessingDelegateException(fileInfo.FullName, ex);
				}
			}
			catch(Exception ex)
			{
				// exception while retrieving from file. General error processing
				if (fileInfo == null)
				{
					// no file was picked: the directory scan failed. Scan again after the sleep time
					logger.Error("Failed to scan input directory " + inputDirectory, ex);
					// Returns false, stopping the worker, only when the wait reports shutdown.
					return waitForScan(evtAwake, evtShutdown, sleepTime) != 1;
				}
				EndRequestProcessing(fileInfo, ex);
			}
			finally
			{
				// Releasing the claim in finally covers success, failure and shutdown alike.
				if (fileInfo != null)
					lock (lstInProcess)
						lstInProcess.Remove(fileInfo.FullName);
			}
			return true;
		}

		#endregion  Handling incoming data

		#region  ThreadProcedure
		
		/// <summary>
		/// Runs until WaitAndProcess returns false on shutdown; an exception escaping it ends the
		/// thread after the exit is logged.
		/// </summary>
		private void WorkerProc()
		{
			try
			{
				while (true)
				{
					if (!WaitAndProcess())
						return;
				}
			}
			finally
			{
				logger.Info("File directory queue thread procedure exit");
			}
		}
		#endregion

		#region  Operation: HouseKeeping
		//deletes files with too old last update date from input directory
		private void HouseKeeping()
		{
			if (maxFileAge == 0)
				return;

			// Re-entering this lock inside GetFilesByPattern works because Monitor lets the same
			// thread lock again.
			lock(muxFileScan)
			{
				FileInfo[] fileInfos = GetFilesByPattern();
				DateTime dtNow = DateTime.Now;

				foreach(FileInfo fileInfo in fileInfos)
				{
					DateTime dtCreation = fileInfo.CreationTime;
					TimeSpan tsAge = dtNow - dtCreation;
					// Age is measured from CreationTime, not write time. With MaxFileAge 7, a file
					// created 7.5 days ago is deleted and one created exactly 7 days ago is kept.
					if (tsAge.TotalDays > maxFileAge)
					{
						logger.InfoFormat("File {0} is too old and is being deleted by HouseKeeper", fileInfo.Name);
						
						try
						{
							FileUtil.SureDelete(fileInfo.FullName);
						}
						catch(Exception ex)
						{
							logger.Error("Failed to delete old file " + fileInfo.Name, ex);
						}
					}
				}
			}
		}
		#endregion Operation: HouseKeeping

		#region IDisposable Members
		/// <summary>
		/// Because the implementation is explicit, Dispose is reached through IDisposable, for
		/// example a using block. It stops the workers before closing the events and mutex they
		/// use.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Shutdown();
			evtAwake.Close();
			evtShutdown.Close();
			muxFileScan.Close();
		}
		#endregion
	}
}
