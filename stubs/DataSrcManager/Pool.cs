// Part of the DataSrcManager stand-in: the process-wide pool of named entries. Names are matched
// without regard to case; an entry that holds no data source is kept but not listed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using PerceptionCommon;
using RecordingInterface;

namespace DataSrcManager
{
    internal class Pool : PoolEntries, IConnectionPointContainer
    {
        internal static readonly Pool Instance = new Pool();

        private readonly List<Entry> m_Entries = new List<Entry>();
        private readonly ConnectionPointContainer m_Events = new ConnectionPointContainer(typeof(_IPoolEntriesEvents));
        private int m_DeferCount;
        private readonly List<string> m_DeferredAdded = new List<string>();
        private readonly List<string> m_DeferredRemoved = new List<string>();

        private Entry Find(string name)
        {
            return m_Entries.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal Entry GetOrCreate(string name)
        {
            lock (m_Entries)
            {
                Entry e = Find(name);
                if (e == null)
                {
                    e = new Entry(this, name);
                    m_Entries.Add(e);
                }
                return e;
            }
        }

        public PoolEntry this[object NameOrIndex]
        {
            get
            {
                string name = NameOrIndex as string;
                if (name != null)
                    return GetOrCreate(name);
                int index = Convert.ToInt32(NameOrIndex);
                lock (m_Entries)
                    return index >= 1 && index <= m_Entries.Count ? m_Entries[index - 1] : null;
            }
        }

        public int Count
        {
            get { lock (m_Entries) return m_Entries.Count; }
        }

        public void GetNames(string Specifier, PoolEntryType EntryType, out Array Names)
        {
            Regex re = new Regex("^" + Regex.Escape(Specifier ?? "*").Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
            lock (m_Entries)
                Names = m_Entries.Where(e => e.DataSource != null && re.IsMatch(e.Name) &&
                                             (EntryType == PoolEntryType.Invalid || (e.EntryType & EntryType) != 0))
                                 .Select(e => e.Name).ToArray();
        }

        public void GetDataSource(object NameOrIndex, out IDataSrc DataSource)
        {
            PoolEntry e = this[NameOrIndex];
            DataSource = e == null ? null : e.DataSource;
        }

        public bool EntryExists(string EntryName)
        {
            lock (m_Entries)
            {
                Entry e = Find(EntryName);
                return e != null && e.DataSource != null;
            }
        }

        public void BeginDeferUpdates()
        {
            lock (m_Entries)
                m_DeferCount++;
        }

        public void EndDeferUpdates()
        {
            string[] added, removed;
            lock (m_Entries)
            {
                if (m_DeferCount == 0 || --m_DeferCount > 0)
                    return;
                added = m_DeferredAdded.ToArray();
                removed = m_DeferredRemoved.ToArray();
                m_DeferredAdded.Clear();
                m_DeferredRemoved.Clear();
            }
            if (removed.Length > 0)
                m_Events.Fire<_IPoolEntriesEvents>(s => s.Removed(removed));
            if (added.Length > 0)
                m_Events.Fire<_IPoolEntriesEvents>(s => s.Added(added));
        }

        /// <summary>An entry got (added) or lost its data source.</summary>
        internal void NotifyEntry(string name, bool added)
        {
            lock (m_Entries)
            {
                if (m_DeferCount > 0)
                {
                    (added ? m_DeferredAdded : m_DeferredRemoved).Add(name);
                    return;
                }
            }
            string[] names = { name };
            if (added)
                m_Events.Fire<_IPoolEntriesEvents>(s => s.Added(names));
            else
                m_Events.Fire<_IPoolEntriesEvents>(s => s.Removed(names));
        }

        public IEnumerator GetEnumerator()
        {
            lock (m_Entries)
                return m_Entries.Where(e => e.DataSource != null).ToList().GetEnumerator();
        }

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            ((IConnectionPointContainer)m_Events).EnumConnectionPoints(out ppEnum);
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ((IConnectionPointContainer)m_Events).FindConnectionPoint(ref riid, out ppCP);
        }
    }
}
