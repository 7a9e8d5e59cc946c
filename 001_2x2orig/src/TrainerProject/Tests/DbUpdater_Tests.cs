/*
 * Runs DbUpdater end to end against the example program's configuration and schema over an SQLite
 * file in a temporary directory. It first checks that Start fails before Initialize, that a
 * configuration without input directories yields none, and that a handler class can be loaded as
 * static. It then checks that text files dropped into the watched directory are first inserted and
 * then updated as rows of Prices. Log4NetUtilTests separately checks that InitLog4Net writes a log
 * named after the component into a directory whose name has a non-ASCII letter.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using GALRINOR.Common;
using GALRINOR.Common.Db;

namespace EvnoZo.Tests
{
    public static class StaticDataHandler
    {
        /// <summary>
        /// Ignores its input and its counter and returns an empty table; the static-handler
        /// configuration below names this class.
        /// </summary>
        public static DataTable Parse(string input, ref int filterRowErrorCount)
        {
            return new DataTable();
        }
    }

    /// <summary>
    /// DbUpdater with the example's config, schema and data handler, over an SQLite file (Mono.Data.Sqlite)
    /// </summary>
    class DbUpdaterTests
    {
        static void Drop(string dir, string inputDir, string name, string text)
        {
            // The file is written beside the input directory and then moved in, so it only appears
            // there once it is complete.
            string tmp = Path.Combine(dir, name);
            File.WriteAllText(tmp, text);
            File.Move(tmp, Path.Combine(inputDir, name));
            // Waits up to 100 × 100 ms = 10 s for the updater to take the file out of the input
            // directory; on time-out it returns quietly, and the row check that follows fails
            // instead.
            for (int i = 0; i < 100 && File.Exists(Path.Combine(inputDir, name)); i++)
                Thread.Sleep(100);
        }

        static string Rows(DbUpdater updater)
        {
            using (DbConnection conn = updater.DbLayer.ConnectToDb())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Id, ItemId, Name, Price, Qty FROM Prices ORDER BY Id";
                string rows = "";
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                        rows += string.Format("{0} {1} {2} {3} {4};", dr[0], dr[1], dr[2], dr[3], dr.IsDBNull(4) ? "NULL" : dr[4]);
                }
                return rows;
            }
        }

        public void Run()
        {
            TestUtil.Throws<Exception>(() => new DbUpdater().Start(), "Start without a data handler");

            string dir = TestUtil.NewTempDir();
            string exampleExe = typeof(DbUpdaterExample.PriceFileHandler).Assembly.Location;
            string exampleDir = Path.GetDirectoryName(exampleExe);
            string dbFile = Path.Combine(dir, "test.db");

            // The example's placeholders are rewritten: the handler assembly becomes the example
            // executable, the base directory becomes the temp directory, and the SQLite file
            // becomes test.db inside it.
            string config = File.ReadAllText(Path.Combine(exampleDir, "DbUpdaterExample.xml"))
                .Replace("<AssemblyName></AssemblyName>", "<AssemblyName>" + exampleExe + "</AssemblyName>")
                .Replace("base=\".\"", "base=\"" + dir + "\"")
                .Replace("Data Source=example.db", "Data Source=" + dbFile);
            string configFile = Path.Combine(dir, "config.xml");
            File.WriteAllText(configFile, config);

            string noDirsFile = Path.Combine(dir, "nodirs.xml");
            // Singleline lets .* cross line breaks, so the whole InputDirectories element is
            // removed even when it spans several lines.
            File.WriteAllText(noDirsFile, Regex.Replace(config, "<InputDirectories.*</InputDirectories>", "", RegexOptions.Singleline));
            DbUpdater noDirs = new DbUpdater();
            noDirs.Initialize(noDirsFile);
            TestUtil.AreEqual(0, noDirs.InputDirectories.Count, "input directories of a config without them");

            // a static handler in the handler assembly, given by its class name
            string staticFile = Path.Combine(dir, "static.xml");
            // Same configuration, but with this test assembly, StaticDataHandler's full name and
            // IsStatic set to true.
            File.WriteAllText(staticFile, config.Replace(exampleExe, typeof(StaticDataHandler).Assembly.Location)
                .Replace("DbUpdaterExample.PriceFileHandler", typeof(StaticDataHandler).FullName).Replace("IsStatic=\"false\"", "IsStatic=\"true\""));
            DbUpdater staticHandler = new DbUpdater();
            staticHandler.Initialize(staticFile);
            TestUtil.Check(staticHandler.DbQueueProc("empty.txt", ""), "a file handed to the static handler");

            DbUpdater updater = new DbUpdater();
            updater.Initialize(configFile);
            using (DbConnection conn = updater.DbLayer.ConnectToDb())
            using (DbCommand cmd = conn.CreateCommand())
            {
                // The schema must exist before Start, otherwise the first dropped file has no
                // Prices table to write to.
                cmd.CommandText = File.ReadAllText(Path.Combine(exampleDir, "schema.sql"));
                cmd.ExecuteNonQuery();
            }

            updater.InputIdleTime = 100;
            updater.Start();
            try
            {
                string inputDir = updater.InputDirectories[0];
                // Worked example: Price 12.50 reads back as 12.5, and the second line's Qty "lots"
                // is not a number, so it is expected as NULL.
                Drop(dir, inputDir, "1.txt", "A1;7;Apples;12.50;3;01/12/2026\nB2;7;Bread;4.90;lots;15.11.2026\n");
                TestUtil.AreEqual("1 A1 Apples 12.5 3;2 B2 Bread 4.9 NULL;", Rows(updater), "inserted rows, the bad Qty as NULL");

                // A1 comes again with a new price and Qty: row 1 changes to 9.9 and 4, and no
                // third row appears.
                Drop(dir, inputDir, "2.txt", "A1;7;Apples;9.90;4;01/12/2026\n");
                TestUtil.AreEqual("1 A1 Apples 9.9 4;2 B2 Bread 4.9 NULL;", Rows(updater), "the row with the same Id updated");
            }
            finally
            {
                // Shutdown runs even when an assertion throws, so the updater stops before the
                // next test.
                updater.Shutdown();
            }
        }
    }

    class Log4NetUtilTests
    {
        public void Run()
        {
            // The non-ASCII directory name checks that the log path is handled beyond plain ASCII.
            string dir = Path.Combine(TestUtil.NewTempDir(), "j\u00f6urnal");
            Log4NetUtil.InitLog4Net("Log4NetUtilTest", dir);
            log4net.LogManager.GetLogger(typeof(Log4NetUtilTests)).Info("hello from the test");

            string logFile = Path.Combine(dir, "Log4NetUtilTest.log");
            TestUtil.Check(File.Exists(logFile), "log file " + logFile);
            // FileShare.ReadWrite lets the test read the file while the logger may still hold it
            // open for writing.
            using (StreamReader reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                TestUtil.Check(reader.ReadToEnd().Contains("hello from the test"), "the message is in the log");
            }
        }
    }
}
