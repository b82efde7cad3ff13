// Stand-in for CSharpTest.Net.Collections.BPlusTree<TKey, TValue> (CSharpTest.Net.BPlusTree, not
// served here). Not a B+ tree: the entries sit in a SortedDictionary of serialized values, and every
// change is appended to the file as a record (set, remove, clear), replayed when the file is opened.
using System;
using System.Collections.Generic;
using System.IO;
using CSharpTest.Net.Serialization;

namespace CSharpTest.Net.Collections
{
    public class BPlusTree<TKey, TValue> : IDisposable
    {
        /// <summary>
        /// The stub writes its own file layout, this header followed by appended records, not the
        /// library's node file format, so files written by one can't be opened by the other.
        /// </summary>
        private static readonly byte[] Header = { (byte)'B', (byte)'P', (byte)'T', (byte)'S', (byte)'T', (byte)'U', (byte)'B', 1 };

        private const byte SetRecord = 1;
        private const byte RemoveRecord = 2;

        private readonly object sync = new object();
        private readonly Options options;
        private readonly SortedDictionary<TKey, byte[]> entries;
        private FileStream stream;

        public class Options
        {
            public Options(ISerializer<TKey> keySerializer, ISerializer<TValue> valueSerializer)
            {
                if (keySerializer == null) throw new ArgumentNullException("keySerializer");
                if (valueSerializer == null) throw new ArgumentNullException("valueSerializer");
                KeySerializer = keySerializer;
                ValueSerializer = valueSerializer;
                CreateFile = CreatePolicy.Never;
                CachePolicy = CachePolicy.Recent;
            }

            public ISerializer<TKey> KeySerializer { get; private set; }

            public ISerializer<TValue> ValueSerializer { get; private set; }

            public string FileName { get; set; }

            public CreatePolicy CreateFile { get; set; }

            /// <summary>
            /// Stored but never read in this stub, whereas the library uses it to choose which tree
            /// nodes stay cached in memory.
            /// </summary>
            public CachePolicy CachePolicy { get; set; }
        }

        public BPlusTree(Options options)
        {
            if (options == null) throw new ArgumentNullException("options");
            if (string.IsNullOrEmpty(options.FileName)) throw new ArgumentException("FileName is null or empty");
            this.options = options;

            bool exists = File.Exists(options.FileName);
            if (!exists && options.CreateFile == CreatePolicy.Never) throw new FileNotFoundException("Tree file not found", options.FileName);

            var mode = options.CreateFile == CreatePolicy.Always ? FileMode.Create : FileMode.OpenOrCreate;
            stream = new FileStream(options.FileName, mode, FileAccess.ReadWrite, FileShare.None);
            try
            {
                int records = 0;
                entries = stream.Length == 0 ? NewEntries() : ReadRecords(stream, options.KeySerializer, false, out records);
                // Dead records (replaced or removed entries) are dropped once they outnumber the live ones.
                if (stream.Length == 0 || records > 2 * entries.Count + 16)
                {
                    WriteAll();
                }
                stream.Seek(0, SeekOrigin.End);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                lock (sync)
                {
                    CheckOpen();
                    var values = new List<TValue>(entries.Count);
                    foreach (var bytes in entries.Values)
                    {
                        values.Add(ReadValue(bytes));
                    }
                    return values;
                }
            }
        }

        /// <summary>
        /// Walks every entry and reads its value, so a file whose values can't be read throws here.
        /// </summary>
        public void EnableCount()
        {
            // In the library this counts the entries so that Count can be read afterwards; this
            // stub has no Count and only reads and discards every value.
            var unused = Values;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (sync)
            {
                CheckOpen();
                byte[] bytes;
                if (entries.TryGetValue(key, out bytes))
                {
                    value = ReadValue(bytes);
                    return true;
                }
                value = default(TValue);
                return false;
            }
        }

        public void AddOrUpdate(TKey key, TValue value)
        {
            lock (sync)
            {
                CheckOpen();
                var valueStream = new MemoryStream();
                options.ValueSerializer.WriteTo(value, valueStream);
                var bytes = valueStream.ToArray();
                AppendRecord(SetRecord, key, bytes);
                entries[key] = bytes;
            }
        }

        public bool Remove(TKey key)
        {
            lock (sync)
            {
                CheckOpen();
                if (!entries.ContainsKey(key)) return false;
                AppendRecord(RemoveRecord, key, null);
                return entries.Remove(key);
            }
        }

        public void Clear()
        {
            lock (sync)
            {
                CheckOpen();
                entries.Clear();
                WriteAll();
            }
        }

        /// <summary>
        /// Reads every complete record it can, keeps the entries whose key and value can be read,
        /// moves the old file to FileName + ".deleted" and writes the kept entries to a new file.
        /// Returns the number of entries kept.
        /// </summary>
        public static int RecoverFile(Options options)
        {
            if (options == null) throw new ArgumentNullException("options");
            if (!File.Exists(options.FileName)) return 0;

            SortedDictionary<TKey, byte[]> found;
            using (var input = new FileStream(options.FileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                int records;
                found = ReadRecords(input, options.KeySerializer, true, out records);
            }

            var kept = new List<KeyValuePair<TKey, byte[]>>();
            foreach (var entry in found)
            {
                try
                {
                    options.ValueSerializer.ReadFrom(new MemoryStream(entry.Value));
                    kept.Add(entry);
                }
                catch
                {
                    // unreadable value: dropped
                }
            }

            string deleted = options.FileName + ".deleted";
            File.Delete(deleted);
            File.Move(options.FileName, deleted);

            using (var output = new FileStream(options.FileName, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                output.Write(Header, 0, Header.Length);
                foreach (var entry in kept)
                {
                    WriteRecord(output, options.KeySerializer, SetRecord, entry.Key, entry.Value);
                }
            }
            return kept.Count;
        }

        public void Dispose()
        {
            lock (sync)
            {
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }
        }

        private static SortedDictionary<TKey, byte[]> NewEntries()
        {
            return new SortedDictionary<TKey, byte[]>(Comparer<TKey>.Default);
        }

        private void CheckOpen()
        {
            if (stream == null) throw new ObjectDisposedException(GetType().Name);
        }

        private TValue ReadValue(byte[] bytes)
        {
            return options.ValueSerializer.ReadFrom(new MemoryStream(bytes, false));
        }

        private void AppendRecord(byte op, TKey key, byte[] value)
        {
            stream.Seek(0, SeekOrigin.End);
            WriteRecord(stream, options.KeySerializer, op, key, value);
            stream.Flush();
        }

        private void WriteAll()
        {
            stream.SetLength(0);
            stream.Write(Header, 0, Header.Length);
            foreach (var entry in entries)
            {
                WriteRecord(stream, options.KeySerializer, SetRecord, entry.Key, entry.Value);
            }
            stream.Flush();
        }

        private static void WriteRecord(Stream output, ISerializer<TKey> keySerializer, byte op, TKey key, byte[] value)
        {
            var record = new MemoryStream();
            var keyStream = new MemoryStream();
            keySerializer.WriteTo(key, keyStream);
            record.WriteByte(op);
            WriteBlock(record, keyStream.ToArray());
            if (op == SetRecord)
            {
                WriteBlock(record, value);
            }
            // One write per record, so a record is either whole in the file or cut at its end.
            record.WriteTo(output);
        }

        private static void WriteBlock(Stream output, byte[] bytes)
        {
            output.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Replays the records of a file. A bad header, a cut record or an unreadable key throws
        /// InvalidDataException, unless recovering, where reading stops at the first cut record and
        /// unreadable keys are skipped.
        /// </summary>
        private static SortedDictionary<TKey, byte[]> ReadRecords(Stream input, ISerializer<TKey> keySerializer, bool recovering, out int records)
        {
            var result = NewEntries();
            records = 0;
            input.Seek(0, SeekOrigin.Begin);
            var header = new byte[Header.Length];
            if (input.Read(header, 0, header.Length) != header.Length || !EqualBytes(header, Header))
            {
                if (recovering) return result;
                throw new InvalidDataException("Not a tree file");
            }

            while (input.Position < input.Length)
            {
                int op = input.ReadByte();
                byte[] keyBytes = ReadBlock(input);
                byte[] valueBytes = op == SetRecord ? ReadBlock(input) : null;
                if (keyBytes == null || (op == SetRecord && valueBytes == null) || (op != SetRecord && op != RemoveRecord))
                {
                    if (recovering) break;
                    throw new InvalidDataException("Tree file record is damaged");
                }
                records++;

                TKey key;
                try
                {
                    key = keySerializer.ReadFrom(new MemoryStream(keyBytes, false));
                }
                catch (Exception ex)
                {
                    if (recovering) continue;
                    throw new InvalidDataException("Tree file key can't be read", ex);
                }

                if (op == SetRecord)
                {
                    result[key] = valueBytes;
                }
                else
                {
                    result.Remove(key);
                }
            }
            return result;
        }

        private static byte[] ReadBlock(Stream input)
        {
            var lengthBytes = new byte[4];
            if (input.Read(lengthBytes, 0, 4) != 4) return null;
            int length = BitConverter.ToInt32(lengthBytes, 0);
            if (length < 0 || length > input.Length - input.Position) return null;
            var bytes = new byte[length];
            int offset = 0;
            while (offset < length)
            {
                int read = input.Read(bytes, offset, length - offset);
                if (read <= 0) return null;
                offset += read;
            }
            return bytes;
        }

        private static bool EqualBytes(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i]) return false;
            }
            return true;
        }
    }
}
