/*
 * Shows how DbUpdater is used. It creates the SQLite tables from schema.sql, starts an updater
 * configured by DbUpdaterExample.xml and copies prices.txt into its first input directory. It
 * waits until that file disappears, for up to about ten seconds, and shuts the updater down. It
 * then prints every Prices row. PriceFileHandler is the parser that the configuration names, and
 * it turns each line into a row of six string columns.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading;
using GALRINOR.Common;
using GALRINOR.Common.Db;

namespace DbUpdaterExample
{
    /// <summary>
    /// DataHandler named in DbUpdaterExample.xml: one line "Id;CrawlerId;Name;Price;Qty;Since" a row
    /// </summary>
    public class PriceFileHandler
    {
        public DataTable Parse(string input, ref int filterRowErrorCount)
        {
            string[] columns = { "Id", "CrawlerId", "Name", "Price", "Qty", "Since" };
            DataTable table = new DataTable("Prices");
            foreach (string column in columns)
                table.Columns.Add(column, typeof(string));

            // Splitting on both CR and LF with empty entries removed means CRLF line ends and
            // blank lines produce no rows.
            foreach (string line in input.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = line.Split(';');
                // A line such as "1;2;Pen;1.5;3" has 5 fields, not 6. It is counted in
                // filterRowErrorCount and skipped.
                if (fields.Length != columns.Length)
                {
                    filterRowErrorCount++;
                    continue;
                }
                table.Rows.Add(fields);
            }
            return table;
        }
    }

    class Program
    {
        static int Main()
        {
            // The working folder is set so that the relative names example.db, schema.sql, the XML
            // file and prices.txt resolve beside the exe.
            Environment.CurrentDirectory = FileUtil.GetExeDirectory();

            DbProviderFactory factory = DbProviderFactories.GetFactory("Mono.Data.Sqlite");
            using (DbConnection conn = factory.CreateConnection())
            {
                conn.ConnectionString = "Data Source=example.db;Version=3";
                conn.Open();
                // The whole schema file is sent as one command text.
                Execute(conn, File.ReadAllText("schema.sql"));
            }

            DbUpdater updater = new DbUpdater();
            updater.Initialize("DbUpdaterExample.xml");
            updater.InputIdleTime = 200;
            updater.Start();

            string inputDir = updater.InputDirectories[0];
            File.Copy("prices.txt", Path.Combine(inputDir, "prices.txt"), true);
            // The file's disappearance from the input directory is taken as the sign that it was
            // processed. After 100 polls of 100 ms, the updater is shut down anyway.
            for (int i = 0; i < 100 && File.Exists(Path.Combine(inputDir, "prices.txt")); i++)
                Thread.Sleep(100);
            updater.Shutdown();

            // The rows are read back through the updater's own connection settings, not through
            // the connection string used above.
            using (DbConnection conn = updater.DbLayer.ConnectToDb())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Id, ItemId, CrawlerId, Name, Price, Qty, Since FROM Prices ORDER BY Id";
                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        object[] values = new object[dr.FieldCount];
                        dr.GetValues(values);
                        for (int i = 0; i < values.Length; i++)
                            if (values[i] == DBNull.Value) values[i] = "NULL";
                        Console.WriteLine(string.Join(" | ", values));
                    }
                }
            }
            return 0;
        }

        static void Execute(DbConnection conn, string sql)
        {
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
