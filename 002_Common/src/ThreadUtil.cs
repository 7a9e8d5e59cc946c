/*
 * Stops a thread either by aborting at once or by signaling an event and aborting only after a
 * timeout. Also offers WaitOne and WaitAny wrappers that return the same results as the plain
 * WaitHandle calls.
 */
using System;
using System.Threading;

namespace GALRINOR.Common
{
    public class ThreadUtil	
    {
        /// <summary>
        /// Aborts, then joins with no time limit, swallowing exceptions from either step, such as
        /// those for a thread that was never started.
        /// </summary>
        public static void EndThread( Thread td)
		{
			try
			{
				td.Abort();
			} catch(Exception){}

			try
			{
				td.Join();
			} catch(Exception){}
		}

        public static void EndThread(Thread td, EventWaitHandle evtShutdown, int timeout)
		{
			// Sets the event first so a thread that watches it can exit on its own within timeout
			// milliseconds. Only after that is it aborted and joined without limit.
			evtShutdown.Set();

			try
			{
                if (td.Join(timeout)) return;
			} catch(Exception){}

			try
			{
				td.Abort();
			} catch(Exception){}

			try
			{
				td.Join();
			} catch(Exception){}
		}
        /// <summary>
        /// 处理Mono对WaitHandle.WaitOne的Bug
        /// </summary>
        public static bool WaitOne(WaitHandle handle)
        {
            return WaitOne(handle, Timeout.Infinite, false);
        }
        /// <summary>
        /// 处理Mono对WaitHandle.WaitOne的Bug
        /// </summary>
        public static bool WaitOne(WaitHandle handle, int timeout)
        {
            return WaitOne(handle, timeout, false);
        }
        /// <summary>
        /// 处理Mono对WaitHandle.WaitOne的Bug
        /// </summary>
        public static bool WaitOne(WaitHandle handle, int timeout, bool exitSyncContext)
        {
            // A successful wait returns at once; only the timed-out path takes and releases a lock
            // on a fresh object before returning false.
            bool result = handle.WaitOne(timeout, exitSyncContext);
            if (result)
                return result;
            object oForMono = new object();
            lock (oForMono) { };
            return result;
        }
        /// <summary>
        /// 处理Mono对WaitHandle.WaitAny的Bug
        /// </summary>
        public static int WaitAny(WaitHandle[] handles)
        {
            return WaitAny(handles, Timeout.Infinite, false);
        }
        /// <summary>
        /// 处理Mono对WaitHandle.WaitAny的Bug
        /// </summary>
        public static int WaitAny(WaitHandle[] handles, int timeout)
        {
            return WaitAny(handles, timeout, false);
        }
        /// <summary>
        /// 处理Mono对WaitHandle.WaitAny的Bug
        /// </summary>
        public static int WaitAny(WaitHandle[] handles, int timeout, bool exitSyncContext)
        {
            // Same pattern: a signaled index returns at once, and on WaitHandle.WaitTimeout the
            // empty lock runs before the timeout code is returned.
            int result = WaitHandle.WaitAny(handles, timeout, exitSyncContext);
            if (result != WaitHandle.WaitTimeout)
                return result; 
            object oForMono = new object();
            lock (oForMono) { };
            return result;
        }
    }
}
