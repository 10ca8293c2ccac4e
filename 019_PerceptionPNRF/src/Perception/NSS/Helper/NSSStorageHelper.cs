using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Perception.StructuredStorage.NSS;

namespace Perception.NSS.Helper
{
    /// <summary>
    /// One storage of a structured-storage file, with the copy and join operations the PNRF merge
    /// uses. Storages and streams that are absent come back as null. The helper made over a file's
    /// root storage owns the file: Dispose commits and closes it.
    /// </summary>
    public class NSSStorageHelper : IDisposable
    {
        private const int PropertySize = 24;
        private const int BufferSize = 64 * 1024;
        private const nssFlags OpenFlags = nssFlags.nssACCESS_READ_WRITE | nssFlags.nssOPEN_EXISTING;
        private const nssFlags CreateFlags = nssFlags.nssACCESS_READ_WRITE | nssFlags.nssCREATE_NEW;

        private readonly INSSStorage m_Storage;
        private readonly string m_FileName;
        private readonly bool m_IsRoot;

        public NSSStorageHelper(INSSStorage storage, string fileName)
            : this(storage, fileName, true)
        {
            if (storage == null)
                throw new IOException($"'{fileName}' cannot be opened as a structured-storage file.");
        }

        private NSSStorageHelper(INSSStorage storage, string fileName, bool isRoot)
        {
            m_Storage = storage;
            m_FileName = fileName;
            m_IsRoot = isRoot;
        }

        public NSSStorageHelper OpenStorage(string name)
        {
            m_Storage.OpenStorage(name, OpenFlags, out INSSStorage storage);
            return storage == null ? null : new NSSStorageHelper(storage, m_FileName, false);
        }

        /// <summary>Opens the storage of that name, or creates it.</summary>
        public NSSStorageHelper CreateStorage(string name, nssFlags flags = CreateFlags)
        {
            m_Storage.CreateStorage(name, flags, out INSSStorage storage);
            return new NSSStorageHelper(storage, m_FileName, false);
        }

        /// <summary>The stream of that name, positioned at its start.</summary>
        public INSSStream OpenStream(string name)
        {
            m_Storage.OpenStream(name, OpenFlags, out INSSStream stream);
            return stream;
        }

        /// <summary>
        /// Creates the stream; where one of that name exists it is continued: the stream is
        /// positioned at its end, so that what is written piles up behind what it holds.
        /// </summary>
        public INSSStream CreateStream(string name, nssFlags flags = CreateFlags)
        {
            INSSStream stream = OpenStream(name);
            if (stream == null)
            {
                m_Storage.CreateStream(name, flags, out stream);
                return stream;
            }
            stream.Seek(GetStreamSize(stream), nssSeekFlags.nssSEEK_SET, out _);
            return stream;
        }

        public int ElementCount
        {
            get
            {
                int count = 0;
                m_Storage.GetElementCount(ref count);
                return count;
            }
        }

        /// <summary>The bytes of all streams below this storage.</summary>
        public long GetSize()
        {
            long size = 0;
            foreach (string name in GetElementNames())
            {
                NSSStorageHelper storage = OpenStorage(name);
                size += storage != null ? storage.GetSize() : GetStreamSize(OpenStream(name));
            }
            return size;
        }

        /// <summary>
        /// Copies every element, storages with all they hold, into the destination, leaving out
        /// the elements of this storage that are named in except. The bytes copied are reported to
        /// progress; the copy stops once progress is cancelled.
        /// </summary>
        public void CloneStorage(NSSStorageHelper destination, INSSProgress progress, params string[] except)
        {
            foreach (string name in GetElementNames())
            {
                if (progress.IsCancelled)
                    return;
                if (except.Contains(name))
                    continue;
                NSSStorageHelper storage = OpenStorage(name);
                if (storage != null)
                    storage.CloneStorage(destination.CreateStorage(name), progress);
                else
                    progress.IncrementProcessed(CloneStreamInto(destination, name));
            }
        }

        /// <summary>Copies the stream into the destination, replacing one of that name there.</summary>
        public void CloneStream(NSSStorageHelper destination, string name)
        {
            CloneStreamInto(destination, name);
        }

        /// <summary>Appends the stream to the stream of that name in the destination (created when absent).</summary>
        public void Concatenate(NSSStorageHelper destination, string name)
        {
            INSSStream source = OpenStream(name);
            if (source != null)
                Copy(source, destination.CreateStream(name));
        }

        /// <summary>The stream's text, UTF-16 unless a byte-order mark tells otherwise; null when the stream is absent.</summary>
        public string GetStringFromStream(string name)
        {
            INSSStream stream = OpenStream(name);
            if (stream == null)
                return null;
            byte[] data = new byte[GetStreamSize(stream)];
            stream.Read(data, data.Length, out int read);
            using (StreamReader reader = new StreamReader(new MemoryStream(data, 0, read), Encoding.Unicode, true))
                return reader.ReadToEnd();
        }

        public void Dispose()
        {
            if (!m_IsRoot)
                return;
            m_Storage.Flush();
            (m_Storage as IDisposable)?.Dispose();
        }

        private List<string> GetElementNames()
        {
            List<string> names = new List<string>();
            for (int i = 1, count = ElementCount; i <= count; i++)
            {
                string name = null; nssFlags flags = default(nssFlags); long size = 0, time = 0;
                m_Storage.GetElementInfo(i, ref name, ref flags, ref size, ref time);
                names.Add(name);
            }
            return names;
        }

        private long CloneStreamInto(NSSStorageHelper destination, string name)
        {
            INSSStream source = OpenStream(name);
            if (source == null)
                return 0;
            destination.m_Storage.CreateStream(name, CreateFlags, out INSSStream target);
            return Copy(source, target);
        }

        /// <summary>Writes the whole source behind the target's position and gives the source's property block to the target.</summary>
        private static long Copy(INSSStream source, INSSStream target)
        {
            byte[] properties = new byte[PropertySize];
            source.GetProperties(out int count, properties);
            target.SetProperties(count, properties);

            source.Seek(0, nssSeekFlags.nssSEEK_SET, out _);
            byte[] buffer = new byte[BufferSize];
            long total = 0;
            int read, written = 0;
            do
            {
                source.Read(buffer, buffer.Length, out read);
                if (read > 0)
                    target.Write(buffer, read, ref written);
                total += read;
            }
            while (read == buffer.Length);
            return total;
        }

        private static long GetStreamSize(INSSStream stream)
        {
            string name = null; nssFlags flags = default(nssFlags); long size = 0, compressed = 0;
            stream.GetInfo(ref name, ref flags, ref size, ref compressed);
            return size;
        }
    }
}
