// Part of the NSS stand-in: one storage over an OpenMcdf storage. The root storage owns the file:
// Dispose (or the finalizer) closes it. Each storage keeps its streams' property blocks in a hidden
// stream, which the element listing leaves out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using OpenMcdf;

namespace Perception.NSS
{
    internal class NssStorage : INSSStorage, IDisposable
    {
        private const string PropertiesStream = "\u0001NssProperties";

        private readonly RootStorage m_Root;
        private readonly NssStorage m_Parent;
        private readonly string m_Name;
        /// <summary>One lock a file: the program writes one file from several threads.</summary>
        internal readonly object Lock;

        internal NssStorage(Storage storage, NssStorage parent = null, string name = null)
        {
            m_Root = storage as RootStorage;
            m_Parent = parent;
            m_Name = name;
            Lock = parent?.Lock ?? storage;
        }

        /// <summary>OpenMcdf's storage objects go stale when their siblings change: each call looks it up afresh.</summary>
        internal Storage CfbStorage => m_Parent == null ? (Storage)m_Root : m_Parent.CfbStorage.OpenStorage(m_Name);

        ~NssStorage()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Root == null)
                return;
            try { m_Root.Dispose(); }
            catch (ObjectDisposedException) { }
            GC.SuppressFinalize(this);
        }

        public void OpenStorage(string Name, nssFlags Flags, out INSSStorage Storage)
        {
            lock (Lock)
            {
                Storage s;
                Storage = CfbStorage.TryOpenStorage(Name, out s) ? new NssStorage(s, this, Name) : null;
            }
        }

        public void CreateStorage(string Name, nssFlags Flags, out INSSStorage Storage)
        {
            lock (Lock)
            {
                Storage s;
                if (!CfbStorage.TryOpenStorage(Name, out s))
                    s = CfbStorage.CreateStorage(Name);
                Storage = new NssStorage(s, this, Name);
            }
        }

        public void OpenStream(string Name, nssFlags Flags, out INSSStream Stream)
        {
            lock (Lock)
            {
                CfbStream s;
                Stream = CfbStorage.TryOpenStream(Name, out s) ? new NssStream(this, Name) : null;
            }
        }

        public void CreateStream(string Name, nssFlags Flags, out INSSStream Stream)
        {
            lock (Lock)
            {
                if (CfbStorage.ContainsEntry(Name))
                    DestroyElement(Name);
                CfbStorage.CreateStream(Name).Dispose();
                Stream = new NssStream(this, Name);
            }
        }

        public void DestroyElement(string Name)
        {
            lock (Lock)
            {
                CfbStorage.Delete(Name);
                Dictionary<string, byte[]> props = ReadProperties();
                if (props.Remove(Name))
                    WriteProperties(props);
            }
        }

        private List<EntryInfo> Elements()
        {
            return CfbStorage.EnumerateEntries().Where(e => !e.Name.StartsWith("\u0001")).ToList();
        }

        public void GetElementCount(ref int Count)
        {
            lock (Lock)
            {
                Count = Elements().Count;
            }
        }

        public void GetElementInfo(int Index, ref string Name, ref nssFlags Flags, ref long Size, ref long ModificationTime)
        {
            lock (Lock)
            {
                EntryInfo e = Elements()[Index - 1];
                Name = e.Name;
                Flags = 0;
                Size = e.Length;
                ModificationTime = e.ModifiedTime.ToFileTimeUtc();
            }
        }

        public void Flush()
        {
            lock (Lock)
            {
                if (m_Root != null)
                    m_Root.Flush();
            }
        }

        internal byte[] GetProperties(string name)
        {
            lock (Lock)
            {
                byte[] p;
                return ReadProperties().TryGetValue(name, out p) ? p : new byte[0];
            }
        }

        internal void SetProperties(string name, byte[] properties)
        {
            lock (Lock)
            {
                Dictionary<string, byte[]> props = ReadProperties();
                props[name] = properties;
                WriteProperties(props);
            }
        }

        private Dictionary<string, byte[]> ReadProperties()
        {
            Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
            CfbStream s;
            if (!CfbStorage.TryOpenStream(PropertiesStream, out s))
                return props;
            using (BinaryReader r = new BinaryReader(s, Encoding.Unicode))
                while (s.Position < s.Length)
                    props[r.ReadString()] = r.ReadBytes(r.ReadInt32());
            return props;
        }

        private void WriteProperties(Dictionary<string, byte[]> props)
        {
            if (CfbStorage.ContainsEntry(PropertiesStream))
                CfbStorage.Delete(PropertiesStream);
            using (BinaryWriter w = new BinaryWriter(CfbStorage.CreateStream(PropertiesStream), Encoding.Unicode))
                foreach (KeyValuePair<string, byte[]> p in props)
                {
                    w.Write(p.Key);
                    w.Write(p.Value.Length);
                    w.Write(p.Value);
                }
        }
    }
}
