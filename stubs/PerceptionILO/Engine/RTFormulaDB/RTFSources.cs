// Stand-in for the acquisition engine (Perception.ILO): the names real-time formulas on a mainframe can use: the
// mainframe's channels (instrument channels) and its named formulas (formula results), with the node IDs the
// formula database hands out. Names are case-sensitive, as in the formula tables (i and I are two formulas).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Perception.ILO.Engine
{
    public class RTFSources
    {
        public delegate void EntriesAddedDelegate(object sender, List<string> entries);

        public event EntriesAddedDelegate EntriesAdded;

        readonly List<RTFSourceEntry> m_Entries = new List<RTFSourceEntry>();
        readonly List<string> m_Deferred = new List<string>();
        int m_DeferCount;
        int m_NextId = 1;

        internal RTFSources(CtrlMainFrame mainFrame)
        {
            var recorders = mainFrame.Recorders.ToList();
            for (int r = 0; r < recorders.Count; r++)
            {
                var channels = recorders[r].Channels.ToList();
                for (int c = 0; c < channels.Count; c++)
                {
                    string name = channels[c].Name.Replace(' ', '_');
                    if (m_Entries.Any(e => e.Name == name))
                        name = recorders[r].Name.Replace(' ', '_') + "_" + name;
                    m_Entries.Add(new RTFSourceEntry(this, name,
                        new RTFSource(name, RTFSourceType.InstrumentChannel, r + 1, c + 1, channels[c].Color)));
                }
            }
        }

        /// <summary>The entry of that name (or 1-based index), null when there is none.</summary>
        public RTFSourceEntry this[object NameOrIndex]
        {
            get
            {
                lock (m_Entries)
                {
                    if (NameOrIndex is string name)
                        return m_Entries.FirstOrDefault(e => e.Name == name);
                    int index = Convert.ToInt32(NameOrIndex);
                    return index >= 1 && index <= m_Entries.Count ? m_Entries[index - 1] : null;
                }
            }
        }

        public int Count
        {
            get { lock (m_Entries) return m_Entries.Count; }
        }

        public bool EntryExists(string Name) => this[Name]?.Source != null;

        /// <summary>A node ID no node of the mainframe's formula database uses yet.</summary>
        public int GenerateID()
        {
            lock (m_Entries)
                return m_NextId++;
        }

        public void GetNames(string Specifier, RTFSourceType SourceType, out List<string> Names)
        {
            Names = Matching(Specifier, SourceType).Select(e => e.Name).ToList();
        }

        public void GetNamesAndTypes(string Specifier, RTFSourceType SourceType, ref List<string> Names, ref List<RTFSourceType> Types)
        {
            var matching = Matching(Specifier, SourceType);
            Names = matching.Select(e => e.Name).ToList();
            Types = matching.Select(e => e.Source.Type).ToList();
        }

        /// <summary>Entries with a source of one of the types whose name matches the specifier (* and ? wildcards).</summary>
        List<RTFSourceEntry> Matching(string specifier, RTFSourceType types)
        {
            var pattern = new Regex("^" + Regex.Escape(specifier ?? "*").Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
            lock (m_Entries)
                return m_Entries.Where(e => e.Source != null && (types == RTFSourceType.SOURCE_TYPE_UNKNOWN || (e.Source.Type & types) != 0)
                    && pattern.IsMatch(e.Name)).ToList();
        }

        /// <summary>Makes a name usable in formulas: letters, digits and '_' only, not starting with a digit.</summary>
        public void MakeValidName(ref string Name, RTFSourcesValidateName Flags)
        {
            var sb = new StringBuilder();
            foreach (char c in Name ?? string.Empty)
                sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            if (sb.Length == 0 || char.IsDigit(sb[0]))
                sb.Insert(0, '_');
            Name = sb.ToString();
        }

        public void BeginDeferUpdates()
        {
            lock (m_Entries)
                m_DeferCount++;
        }

        public void EndDeferUpdates()
        {
            List<string> added;
            lock (m_Entries)
            {
                if (m_DeferCount == 0 || --m_DeferCount > 0)
                    return;
                added = new List<string>(m_Deferred);
                m_Deferred.Clear();
            }
            if (added.Count > 0)
                EntriesAdded?.Invoke(this, added);
        }

        /// <summary>Gives the formula of that name its source (the formula's top node), adding the entry when it is new.</summary>
        internal void SetFormula(string name, int topNodeId)
        {
            RTFSourceEntry entry;
            bool added = false;
            lock (m_Entries)
            {
                entry = m_Entries.FirstOrDefault(e => e.Name == name);
                if (entry == null)
                {
                    entry = new RTFSourceEntry(this, name, null);
                    m_Entries.Add(entry);
                }
                added = entry.Source == null;
                if (m_NextId <= topNodeId)
                    m_NextId = topNodeId + 1;
            }
            entry.SetSource(new RTFSource(name, RTFSourceType.Formula, 0, topNodeId, 0));
            if (added)
                Announce(name);
        }

        /// <summary>The formula of that name no longer exists: its entry loses its source.</summary>
        internal void RemoveFormula(string name)
        {
            var entry = this[name];
            if (entry?.Source != null && entry.Source.Type == RTFSourceType.Formula)
                entry.SetSource(null);
        }

        internal void Rename(RTFSourceEntry entry, string newName, out RTFSourceEntry newEntry)
        {
            lock (m_Entries)
            {
                newEntry = m_Entries.FirstOrDefault(e => e.Name == newName);
                if (newEntry == null)
                {
                    newEntry = new RTFSourceEntry(this, newName, null);
                    m_Entries.Add(newEntry);
                }
            }
            var source = entry.Source;
            entry.SetSource(null);
            newEntry.SetSource(source == null ? null : new RTFSource(newName, source.Type, source.RecorderIndex, source.ChannelIndex, source.PrimaryColor));
            Announce(newName);
        }

        void Announce(string name)
        {
            lock (m_Entries)
            {
                if (m_DeferCount > 0)
                {
                    m_Deferred.Add(name);
                    return;
                }
            }
            EntriesAdded?.Invoke(this, new List<string> { name });
        }
    }
}
