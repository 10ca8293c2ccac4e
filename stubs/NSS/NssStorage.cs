// Part of the NSS stand-in: one storage of a compound file (OpenMcdf). The package's storage and
// stream objects keep a copy of their directory entry, which goes stale when a sibling is added
// elsewhere, so every call walks from the root to fresh ones. The root storage owns the file:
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
        private readonly string[] m_Path;
        /// <summary>The root storage object: a storage keeps it (and so the open file) alive.</summary>
        private readonly NssStorage m_Owner;

        internal NssStorage(RootStorage root)
        {
            m_Root = root;
            m_Path = new string[0];
            m_Owner = this;
        }

        private NssStorage(NssStorage owner, string[] path)
        {
            m_Root = owner.m_Root;
            m_Owner = owner;
            m_Path = path;
        }

        ~NssStorage()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Path.Length > 0)
                return;
            try { m_Root.Dispose(); }
            catch (ObjectDisposedException) { }
            GC.SuppressFinalize(this);
        }

        /// <summary>A fresh OpenMcdf storage for this path.</summary>
        internal Storage Current
        {
            get
            {
                Storage s = m_Root;
                foreach (string name in m_Path)
                    s = s.OpenStorage(name);
                return s;
            }
        }

        private NssStorage Child(string name)
        {
            return new NssStorage(m_Owner, m_Path.Concat(new[] { name }).ToArray());
        }

        public void OpenStorage(string Name, nssFlags Flags, out INSSStorage Storage)
        {
            EntryInfo e;
            Storage = Current.TryGetEntryInfo(Name, out e) && e.Type == EntryType.Storage ? Child(Name) : null;
        }

        public void CreateStorage(string Name, nssFlags Flags, out INSSStorage Storage)
        {
            Storage s;
            if (!Current.TryOpenStorage(Name, out s))
                Current.CreateStorage(Name);
            Storage = Child(Name);
        }

        public void OpenStream(string Name, nssFlags Flags, out INSSStream Stream)
        {
            EntryInfo e;
            Stream = Current.TryGetEntryInfo(Name, out e) && e.Type == EntryType.Stream ? new NssStream(this, Name) : null;
        }

        public void CreateStream(string Name, nssFlags Flags, out INSSStream Stream)
        {
            if (Current.ContainsEntry(Name))
                DestroyElement(Name);
            Current.CreateStream(Name).Dispose();
            Stream = new NssStream(this, Name);
        }

        public void DestroyElement(string Name)
        {
            Current.Delete(Name);
            Dictionary<string, byte[]> props = ReadProperties();
            if (props.Remove(Name))
                WriteProperties(props);
        }

        private List<EntryInfo> Elements()
        {
            return Current.EnumerateEntries().Where(e => !e.Name.StartsWith("\u0001")).ToList();
        }

        public void GetElementCount(ref int Count)
        {
            Count = Elements().Count;
        }

        public void GetElementInfo(int Index, ref string Name, ref nssFlags Flags, ref long Size, ref long ModificationTime)
        {
            EntryInfo e = Elements()[Index - 1];
            Name = e.Name;
            Flags = 0;
            Size = e.Length;
            ModificationTime = e.ModifiedTime.ToFileTimeUtc();
        }

        public void Flush()
        {
            m_Root.Flush();
        }

        internal byte[] GetProperties(string name)
        {
            byte[] p;
            return ReadProperties().TryGetValue(name, out p) ? p : new byte[0];
        }

        internal void SetProperties(string name, byte[] properties)
        {
            Dictionary<string, byte[]> props = ReadProperties();
            props[name] = properties;
            WriteProperties(props);
        }

        private Dictionary<string, byte[]> ReadProperties()
        {
            Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
            CfbStream s;
            if (!Current.TryOpenStream(PropertiesStream, out s))
                return props;
            using (BinaryReader r = new BinaryReader(s, Encoding.Unicode))
                while (s.Position < s.Length)
                    props[r.ReadString()] = r.ReadBytes(r.ReadInt32());
            return props;
        }

        private void WriteProperties(Dictionary<string, byte[]> props)
        {
            if (Current.ContainsEntry(PropertiesStream))
                Current.Delete(PropertiesStream);
            using (BinaryWriter w = new BinaryWriter(Current.CreateStream(PropertiesStream), Encoding.Unicode))
                foreach (KeyValuePair<string, byte[]> p in props)
                {
                    w.Write(p.Key);
                    w.Write(p.Value.Length);
                    w.Write(p.Value);
                }
        }
    }
}
