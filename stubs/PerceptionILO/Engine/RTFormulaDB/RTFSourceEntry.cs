// Stand-in for the acquisition engine (Perception.ILO): one name of a mainframe's formula sources and the source
// it stands for (none while the formula of that name is undefined).
using System;

namespace Perception.ILO.Engine
{
    public class RTFSourceEntry
    {
        public delegate void SourceChangedDelegate(object sender);
        public delegate void EntryRenamedDelegate(object sender, string newName);

        public event SourceChangedDelegate SourceChanged;
        public event EntryRenamedDelegate EntryRenamed;

        readonly RTFSources m_Sources;

        internal RTFSourceEntry(RTFSources sources, string name, RTFSource source)
        {
            m_Sources = sources;
            Name = name;
            Source = source;
        }

        public string Name { get; }
        public RTFSource Source { get; private set; }

        /// <summary>Removes the source from the entry when it is the given one (or any, for null).</summary>
        public void RemoveSource(RTFSource Source)
        {
            if (this.Source != null && (Source == null || ReferenceEquals(Source, this.Source)))
                SetSource(null);
        }

        /// <summary>Moves the source to the entry of the new name.</summary>
        public void Rename(string NewName, ref RTFSourceEntry Entry)
        {
            m_Sources.Rename(this, NewName, out Entry);
            EntryRenamed?.Invoke(this, NewName);
        }

        internal void SetSource(RTFSource source)
        {
            var old = Source;
            Source = source;
            if (old != null && source != null && old.Type == source.Type && old.ChannelIndex == source.ChannelIndex)
                return;
            SourceChanged?.Invoke(this);
        }
    }
}
