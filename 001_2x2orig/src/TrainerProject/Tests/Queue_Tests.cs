using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GALRINOR.Common.MessageQueues;
using GALRINOR.Common.Security;

namespace EvnoZo.Tests
{
    class FileDirectoryQueueTests
    {
        void TestProtectedSingleWorker()
        {
            string dir = TestUtil.NewTempDir();
            List<string> received = new List<string>();
            FileDirectoryQueue q = new FileDirectoryQueue("test", delegate(string fileName, string text)
            {
                if (text == "bad")
                    throw new Exception("bad input");
                // The handler runs on a worker thread while the test thread reads the list.
                lock (received)
                    received.Add(text);
                return true;
            });
            q.InputDirectory = dir;
            q.SleepTime = 100;
            q.DataProtector = new DPAPIProtector(Encoding.ASCII.GetBytes("salt"), DataProtectionScope.LocalMachine);
            q.Start();
            try
            {
                q.Enqueue("7x8=56");
                q.Enqueue("bad");
                // Waits up to about 10 s for the input directory to empty. GetFiles lists only the
                // top level, so files moved to Bad do not count.
                for (int i = 0; i < 100 && Directory.GetFiles(dir).Length > 0; i++)
                    Thread.Sleep(100);
            }
            finally
            {
                q.Shutdown();
            }

            // The handler must receive the text unprotected, and the failing message must not
            // appear.
            TestUtil.AreEqual("7x8=56", string.Join(",", received.ToArray()), "processed text");
            TestUtil.AreEqual(0, Directory.GetFiles(dir).Length, "files left in the input directory");
            TestUtil.AreEqual(1, Directory.GetFiles(Path.Combine(dir, "Bad")).Length, "files moved to Bad");
        }

        // each file is handed over once, though a worker rescans while the other still handles its file
        void TestTwoWorkers()
        {
            string dir = TestUtil.NewTempDir();
            Dictionary<string, int> handed = new Dictionary<string, int>();
            FileDirectoryQueue q = new FileDirectoryQueue("test2", delegate(string fileName, string text)
            {
                lock (handed)
                    handed[text] = handed.ContainsKey(text) ? handed[text] + 1 : 1;
                // The delay keeps a file in process long enough for the other worker to rescan the
                // directory.
                Thread.Sleep(50);
                if (text == "bad")
                    throw new Exception("bad input");
                return true;
            });
            q.InputDirectory = dir;
            q.SleepTime = 20;
            q.NumberOfThreads = 2;
            q.Start();
            for (int i = 0; i < 20; i++)
                q.Enqueue("m" + i);
            q.Enqueue("bad");
            for (int i = 0; i < 100 && Directory.GetFiles(dir).Length > 0; i++)
                Thread.Sleep(100);
            // The input directory can be empty while a handler is still sleeping, so this gives
            // the last handlers time to finish before the counts are read.
            Thread.Sleep(300);
            // Shutdown runs on a background thread so that if it hangs, the Join times out and the
            // check fails instead of blocking the run.
            Thread shutdown = new Thread(q.Shutdown);
            shutdown.IsBackground = true;
            shutdown.Start();
            TestUtil.Check(shutdown.Join(10000), "Shutdown returns");

            // 20 numbered messages plus "bad".
            TestUtil.AreEqual(21, handed.Count, "messages handed over");
            foreach (KeyValuePair<string, int> pair in handed)
                TestUtil.AreEqual(1, pair.Value, "times " + pair.Key + " was handed over");
            TestUtil.AreEqual(1, Directory.GetFiles(Path.Combine(dir, "Bad")).Length, "files moved to Bad");
        }

        // a listed file that is removed before it is loaded is passed over
        void TestVanishedFile()
        {
            string dir = TestUtil.NewTempDir();
            // No handler is needed, because only WaitAndLoadNextFile is called.
            FileDirectoryQueue q = new FileDirectoryQueue("test3", null);
            q.InputDirectory = dir;
            string[] names = { "a", "b", "c" };
            for (int i = 0; i < names.Length; i++)
            {
                string file = Path.Combine(dir, names[i]);
                File.WriteAllText(file, names[i]);
                // Write times of 10, 9 and 8 minutes ago make the load order a, b, c.
                File.SetLastWriteTime(file, DateTime.Now.AddMinutes(i - 10));
            }

            FileInfo fileInfo;
            string text;
            TestUtil.Check(q.WaitAndLoadNextFile(out fileInfo, out text) && text == "a", "the oldest file first");
            q.EndRequestProcessing(fileInfo);
            File.Delete(Path.Combine(dir, "b"));

            string next = null;
            // Runs on its own thread with a 5 s Join, so a loop that keeps retrying the deleted
            // file fails the check instead of hanging the run.
            Thread t = new Thread(delegate() { if (q.WaitAndLoadNextFile(out fileInfo, out text)) next = text; });
            t.IsBackground = true;
            t.Start();
            TestUtil.Check(t.Join(5000), "a vanished file is not retried forever");
            TestUtil.AreEqual("c", next, "the file after the vanished one");
        }

        // the input directory is gone: the worker reports the failed scan and goes on
        void TestRemovedDirectory()
        {
            FileDirectoryQueue q = new FileDirectoryQueue("test4", null);
            // This subdirectory is never created.
            q.InputDirectory = Path.Combine(TestUtil.NewTempDir(), "removed");
            q.SleepTime = 100;
            TestUtil.Check(q.WaitAndProcess(), "the worker goes on after a failed scan");
        }

        public void Run()
        {
            TestProtectedSingleWorker();
            TestTwoWorkers();
            TestVanishedFile();
            TestRemovedDirectory();
        }
    }

    /// <summary>
    /// Each check reopens the same file in a new instance, so it verifies what was persisted rather
    /// than what is held in memory.
    /// </summary>
    class SingleFileQueueTests
    {
        /// <summary>
        /// Formats the queue as "ids:items", e.g. "0,2:item0,item2", so one comparison checks both
        /// keys and values in order.
        /// </summary>
        static string Ids(SingleFileQueue<int, string> q)
        {
            List<string> items = new List<string>();
            return string.Join(",", Array.ConvertAll(q.GetAll(items), id => id.ToString())) + ":" + string.Join(",", items.ToArray());
        }

        static SingleFileQueue<int, string> Reload(string file)
        {
            SingleFileQueue<int, string> q = new SingleFileQueue<int, string>(file);
            q.Load();
            return q;
        }

        public void Run()
        {
            string file = Path.Combine(TestUtil.NewTempDir(), "queue.dat");
            SingleFileQueue<int, string> q = Reload(file);
            for (int i = 0; i < 5; i++)
                q.Push(i, "item" + i);
            // The second Remove of the same id must return false.
            TestUtil.Check(q.Remove(1) && !q.Remove(1), "an item is removed once");

            q = Reload(file);
            TestUtil.AreEqual("0,2,3,4:item0,item2,item3,item4", Ids(q), "items after reload");

            q.Remove(3);
            q.Compact();
            q = Reload(file);
            TestUtil.AreEqual("0,2,4:item0,item2,item4", Ids(q), "items after compact and reload");

            int id = -1;
            string item = null;
            TestUtil.Check(q.Pop(ref id, ref item) && id == 0 && item == "item0", "pop takes the first item");
            TestUtil.AreEqual("2,4:item2,item4", Ids(Reload(file)), "items after pop and reload");
        }
    }
}
