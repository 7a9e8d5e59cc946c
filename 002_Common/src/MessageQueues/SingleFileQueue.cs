/*
 * Keeps a persistent queue of id/item pairs in one append-only file, mirrored by an in-memory list
 * that records where each record starts. Push appends a record, and Load rebuilds the list by
 * reading the file. Pop and Remove only overwrite a record's flag byte, so dead records pile up
 * until Compact rewrites the file with the live ones. Each record is a twelve-digit ASCII length,
 * one flag byte, then the id and item written with BinaryFormatter. FileName must be set before
 * any file work, and existing records are only visible after Load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using log4net;

namespace GALRINOR.Common.MessageQueues
{

    
    /// <summary>
    /// ID_TYPE and DATA_TYPE must be serializable by BinaryFormatter. Ids are compared with Equals,
    /// and Push accepts an id that is already queued.
    /// </summary>
    public class SingleFileQueue<ID_TYPE,DATA_TYPE>
    {
        public LoadErrorHandling LoadErrorHandlingMode
        {
            get { return loadErrorHandlingMode; }
            set { loadErrorHandlingMode = value; }
        }
        /// <summary>
        /// Zero or less turns automatic compaction off. The default is 1024*100 = 102400 bytes.
        /// </summary>
        public Int64 AutoCompactSize
        {
            get { return autoCompactSize; }
            set { autoCompactSize = value; }
        }
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        /// <summary>
        /// filePosition is the offset of the record's length prefix. The flag byte sits
        /// LENGTH_FORMAT.Length bytes after it.
        /// </summary>
        private class ItemEntry<ID_T,DATA_T>
        {
            internal long filePosition;
            internal DATA_T item;
            internal ID_T id;
        }

        /// <summary>
        /// Ignore keeps whatever records were read, Reset clears the list and deletes the file, and
        /// Exception rethrows the first read error out of Load.
        /// </summary>
        public enum LoadErrorHandling
        {
            Ignore,
            Reset,
            Exception
        }

        private string fileName;
        /// <summary>
        /// Serves both as the ToString format and as the prefix width: twelve zero-padded digits,
        /// so 345 is written as "000000000345".
        /// </summary>
        static string LENGTH_FORMAT = "000000000000";
        ILog log = LogManager.GetLogger("SingleFileQueue");
        LoadErrorHandling loadErrorHandlingMode = LoadErrorHandling.Ignore;

        // when the size of the file is greater than this size - its time to compact the queue
        Int64 autoCompactSize = 1024*100;
        /// <summary>
        /// Counts removals since the last Load, Reset or Compact. Automatic compaction waits until
        /// this reaches removeCountLimit.
        /// </summary>
        private int nRemoveCount = 0;
        private int removeCountLimit = 10;
        /// <summary>
        /// Live entries in queue order, with index 0 the oldest. Their positions must match the
        /// current file.
        /// </summary>
        List<ItemEntry<ID_TYPE, DATA_TYPE>> items = new List<ItemEntry<ID_TYPE, DATA_TYPE>>();
        public SingleFileQueue()
        {
        }
        public SingleFileQueue(string fileName)
        {
            FileName = fileName;
        }
        public bool Peek(ref ID_TYPE id, ref DATA_TYPE item)
        {
            if (items.Count == 0)
                return false;

            ItemEntry<ID_TYPE,DATA_TYPE> itemEntry = items[0];
            item = itemEntry.item;
            id = itemEntry.id;

            return true;
        }
        /// <summary>
        /// The flag is cleared in the file before the entry leaves the list, so if the file write
        /// throws, the queue in memory is unchanged. Removal never compacts; only Push and Load
        /// check for that.
        /// </summary>
        public bool Pop(ref ID_TYPE id, ref DATA_TYPE item)
        {
            if (items.Count == 0)
                return false;

            ItemEntry<ID_TYPE, DATA_TYPE> itemEntry = items[0];
            InternalRemoveItemAt(0);

            item = itemEntry.item;
            id = itemEntry.id;

            return true;
        }

        /// <summary>
        /// Returns null, not an empty array, when the queue is empty. The parameter hides the
        /// field; when it is given, items are appended to it in the same order as the returned ids.
        /// </summary>
        public ID_TYPE[] GetAll(List<DATA_TYPE> items)
        {
            if (this.items.Count == 0)
                return null;

            ID_TYPE[] ids = new ID_TYPE[this.items.Count];

            for (int i = 0; i < this.items.Count; i++)
            {
                ItemEntry<ID_TYPE, DATA_TYPE> itemEntry = this.items[i];
                ids[i] = itemEntry.id;
                if (items != null)
                    items.Add(itemEntry.item);
            }

            return ids;
        }
        /// <summary>
        /// Linear search. With duplicate ids, the oldest matching entry wins.
        /// </summary>
        public bool GetById(ID_TYPE id,ref DATA_TYPE item)
        {
            if ( items.Count == 0)
                return false;
            
            ItemEntry<ID_TYPE,DATA_TYPE> res = null;
            int i = 0;
            for (i = 0; i < items.Count; i++)
            {
                ItemEntry<ID_TYPE, DATA_TYPE> itemEntry = items[i];
                if (itemEntry.id.Equals(id))
                {
                    res = itemEntry;
                    break;
                }
            }
            
            if (res == null)
                return false;

            item = res.item;

            return true;
        }

        /// <summary>
        /// Removes only the first entry with this id, so duplicates need repeated calls, as
        /// UnitTest makes.
        /// </summary>
        public bool Remove(ID_TYPE id)
        {
            if (items.Count == 0)
                return false;

            ItemEntry<ID_TYPE, DATA_TYPE> res = null;
            int i = 0;
            for (i = 0; i < items.Count; i++)
            {
                ItemEntry<ID_TYPE, DATA_TYPE> itemEntry = items[i];
                if (itemEntry.id.Equals(id))
                {
                    res = itemEntry;
                    break;
                }
            }

            if (res == null)
                return false;

            InternalRemoveItemAt(i);

            return true;
        }

        private void InternalRemoveItemAt(int i)
        {
            ItemEntry<ID_TYPE, DATA_TYPE> itemEntry = items[i];

            // FileMode.Open throws if the file is missing. FileShare.None blocks other openers
            // while the byte is written.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                fs.Seek(itemEntry.filePosition + LENGTH_FORMAT.Length, SeekOrigin.Begin);
                // Writes a zero byte over the '1' flag, and ReadExists accepts only '1', so later
                // Loads skip this record.
                fs.WriteByte(0);
            }

            items.RemoveAt(i);
            nRemoveCount++;
        }
        
        /// <summary>
        /// The record is written before the entry joins the list, so a failed write leaves the
        /// queue unchanged. In append mode the start position equals the old file length.
        /// </summary>
        public void Push(ID_TYPE id,DATA_TYPE item)
        {
            Int64 finalFileLength = 0;
            long itemStart = 0;
            using (FileStream fs = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.None))
            {
                itemStart = fs.Position;
                WriteItem(fs, id, item);
                finalFileLength = fs.Position;
            }

            ItemEntry<ID_TYPE, DATA_TYPE> itemEntry = new ItemEntry<ID_TYPE, DATA_TYPE>();
            itemEntry.item = item;
            itemEntry.id = id;
            itemEntry.filePosition = itemStart;
            items.Add(itemEntry);
            CompactIfRequired(finalFileLength);
        }

        /// <summary>
        /// Compacts only when all of these hold: autoCompactSize is positive, the file has reached
        /// it, and, while removeCountLimit is positive, at least that many removals have happened.
        /// With the defaults, a 120000-byte file after 9 removals stays as it is; after the 10th
        /// removal, the next Push compacts it.
        /// </summary>
        private void CompactIfRequired(long fileSize)
        {
            if (autoCompactSize <= 0)
                return;

            if (fileSize < autoCompactSize)
                return;

            if (removeCountLimit > 0)
            {
                if (nRemoveCount < removeCountLimit)
                {
                    return;
                }
            }
            
            string s = String.Format("File size: {0} AutoCompact size: {1} Items removed:{2} removeCountLimit:{3}",
                                fileSize, autoCompactSize, nRemoveCount,removeCountLimit);
            log.Debug("Autocompact conditions are met : " + s);
            Compact();
        }

       


        /// <summary>
        /// Rebuilds the list from the file, creating an empty file if none exists. Records whose
        /// flag is not '1' are read past and skipped.
        /// </summary>
        public void Load()
        {
            int numExceptions = 0;
            int numReads = 0;
            Exception ex = null;
            
            items.Clear();
            
            long fileLength = 0;

            using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
            {
                fileLength = fs.Length;
                while (fs.Position < fileLength)
                {
                    long position = fs.Position;
                    
                    DATA_TYPE item = default(DATA_TYPE);
                    ID_TYPE id = default(ID_TYPE);

                    try
                    {
                        // ReadItem consumes the whole record even when it is deleted, so
                        // continuing here moves on to the next record.
                        if (!ReadItem(fs, out id, out item))
                            continue;

                        numReads++;
                    }
                    catch (Exception e)
                    {
                        if (LoadErrorHandlingMode == LoadErrorHandling.Exception)
                            throw;

                        // Only the last exception is kept for the log. numReads also counts failed
                        // records, so the message reports failures out of all live records
                        // attempted.
                        ex = e;

                        // We ignore read exceptions

                        numReads++;
                        numExceptions++;
                        
                        continue;
                    }

                    ItemEntry<ID_TYPE, DATA_TYPE> itemEntry = new ItemEntry<ID_TYPE, DATA_TYPE>();
                    itemEntry.filePosition = position;
                    itemEntry.item = item;
                    itemEntry.id = id;
                    items.Add(itemEntry);
                }
            }

            nRemoveCount = 0;
            
            if (numExceptions > 0)
            {
                String s = String.Format(" {0} of {1} items where not read due to exceptions. The last exception information is as attached", 
                    numExceptions, numReads);
                log.Error(s,ex);

                switch (LoadErrorHandlingMode)
                {
                    case LoadErrorHandling.Ignore: break;
                    case LoadErrorHandling.Reset:
                        log.Info("Resetting the content due to load errors");
                        // Reset deletes the file, so the records that did load are discarded as
                        // well.
                        Reset();
                        break;
                }
            }

            CompactIfRequired(fileLength);
        }

        /// <summary>
        /// Empties the queue in memory and on disk. The next Push or Load creates the file again.
        /// </summary>
        public void Reset()
        {
            items.Clear();
            File.Delete(fileName);
            nRemoveCount = 0;

        }

        /// <summary>
        /// Writes only the live entries to a "compact_" file beside the queue file, then swaps it
        /// in with File.Replace, which keeps the old content as "bak_" until the finally block
        /// deletes it. New offsets are collected in newItems and adopted only after the swap
        /// succeeds. On failure, the list still describes the old file's layout.
        /// </summary>
        public void Compact()
        {
            log.Debug("Compacting file queue " + fileName);

            string dir = Path.GetDirectoryName(fileName);
            string name = Path.GetFileName(fileName);
            string cmpName = Path.Combine(dir,"compact_" +name);
            string bakName = Path.Combine(dir, "bak_" + name);
            
            log.Debug("Creating the compacted file" + cmpName);

            FileStream fsout = null;
            List<ItemEntry<ID_TYPE,DATA_TYPE>> newItems = new List<ItemEntry<ID_TYPE,DATA_TYPE>>();
            
            // Delete previous files
            File.Delete(bakName);
            File.Delete(cmpName);

            try
            {

                using (fsout = new FileStream(cmpName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    foreach (ItemEntry<ID_TYPE, DATA_TYPE> itemEntry in items)
                    {
                        ItemEntry<ID_TYPE, DATA_TYPE> newItem = new ItemEntry<ID_TYPE, DATA_TYPE>();
                        DATA_TYPE item = itemEntry.item;

                        newItem.filePosition = fsout.Position;
                        newItem.item = item;
                        newItem.id = itemEntry.id;

                        WriteItem(fsout, newItem.id, newItem.item);

                        newItems.Add(newItem);
                    }
                }

                log.Debug("Compacted file created : " + cmpName + ".Renaming...");

                try
                {
                    // File.Replace needs the queue file to exist. It moves the compacted file into
                    // its place and keeps the previous content under bakName.
                    File.Replace(cmpName, FileName, bakName);
                }
                catch
                {
                    // Strange because documentation says its only an error when
                    // the 3rd param is null and no existing backup file name exists
                    if (File.Exists(bakName))
                        File.Replace(bakName, FileName, null);

                    // If a backup was written, the old content is put back before the error
                    // propagates.
                    throw;
                }
            }
            finally
            {
                File.Delete(bakName);
            }
            items.Clear();
            items = newItems;

            nRemoveCount = 0;

            log.Debug("Compacting of file queue " + FileName + " is completed successfully");
        }

        /// <summary>
        /// The id is serialized before the item, and ReadObjectFromStream reads them back in that
        /// order.
        /// </summary>
        private void WriteObjectToStream(ID_TYPE id,DATA_TYPE item,Stream stream)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();


            bf.Serialize(stream, id);
            bf.Serialize(stream, item);
        }

        private void ReadObjectFromStream(Stream stream,out ID_TYPE id,out DATA_TYPE item)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            id = (ID_TYPE) bf.Deserialize(stream);
            item = (DATA_TYPE)bf.Deserialize(stream);
        }

        /// <summary>
        /// Reads the length prefix and the flag, then reads the payload in every case so the stream
        /// ends at the next record. Only a '1' flag leads to deserialization; a deleted record
        /// returns false.
        /// </summary>
        private bool ReadItem(FileStream fs, out ID_TYPE id, out DATA_TYPE item)
        {
            byte[] lenBytes = new byte[LENGTH_FORMAT.Length];

            fs.Read(lenBytes, 0, LENGTH_FORMAT.Length);
            // The prefix must hold ASCII digits, so "000000000345" parses to 345. Anything else
            // throws, and Load treats that as a read error.
            Int64 length = Int64.Parse(Encoding.ASCII.GetString(lenBytes));
            byte[] buf = new byte[length];

            bool exists = ReadExists(fs);
            
            fs.Read(buf, 0, (int)length);

            if (!exists)
            {
                item = default(DATA_TYPE);
                id = default(ID_TYPE);
                return false;
            }

            MemoryStream ms = new MemoryStream(buf);
            ReadObjectFromStream(ms,out id, out item);

            return true;
        }
        /// <summary>
        /// Serializes id and item into memory first, then writes the length prefix taken from the
        /// memory stream's position, a '1' flag and the buffered bytes.
        /// </summary>
        private void WriteItem(FileStream fs, ID_TYPE id, DATA_TYPE item)
        {
            MemoryStream tmpStream = new MemoryStream(1024);
            BufferedStream bufStream = new BufferedStream(tmpStream, 1024);

            WriteObjectToStream(id, item, bufStream);

            Int64 length = tmpStream.Position;


            string lenFormatted = length.ToString(LENGTH_FORMAT);
            byte[] encodedLength = Encoding.ASCII.GetBytes(lenFormatted);

            fs.Write(encodedLength, 0, encodedLength.Length);
            WriteExists(fs, true);

            tmpStream.Seek(0, SeekOrigin.Begin);
            tmpStream.WriteTo(fs);
        }

        private void WriteExists(FileStream fs, bool value)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(new char[] { (value ? '1' : '0') });
            fs.WriteByte(bytes[0]);
        }

        /// <summary>
        /// Only the byte '1' means live. The zero byte written by removal, '0' and the
        /// end-of-stream value all read as deleted.
        /// </summary>
        private bool ReadExists(FileStream fs)
        {
            byte b = (byte)fs.ReadByte();
            string s = Encoding.ASCII.GetString(new byte[] { b });
            return s.Equals("1");
        }
        /// <summary>
        /// Uses testq.txt in the working directory. It loads the file, pushes ids 0 to 9, removes
        /// every entry with ids 2 to 9, including any left from earlier runs, compacts, then looks
        /// up each id again.
        /// </summary>
        private static void UnitTest()
        {
            SingleFileQueue<int, string> q = new SingleFileQueue<int,string>("testq.txt");
            int i = 0;
            q.Load();
            string[] a = new string[10];


            for (i = 0; i < a.Length; i++)
            {
                a[i] = String.Format("String {0}", i.ToString());
                q.Push(i, a[i]);
            }


            List<string> strings = new List<string>();
            int[] allIds = q.GetAll(strings);

            // delete the middle items
            for (i = 2; i < 10; i++)
            {
                string item = null;
                
                while (q.GetById(i, ref item))
                {
                    q.Remove(i);
                }                      
            }

            strings = new List<string>();
            allIds = q.GetAll(strings);

            q.Compact();

            for (i = 0; i < 10; i++)
            {
                string item = null;
                q.GetById(i,ref item);

            }
        }
    }


}
