// Stand-in for the acquisition engine (Perception.ILO): the recorders and channels of an engine recording as the
// recording contracts list them (1-based).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RecordingInterface;

namespace Perception.ILO.Engine.Recording
{
    internal class RecordingRecorders : IDataRecorders
    {
        readonly List<IDataRecorder> m_Items;

        internal RecordingRecorders(IEnumerable<IDataRecorder> items)
        {
            m_Items = items.ToList();
        }

        public int Count => m_Items.Count;
        public IDataRecorder this[int Index] => Index >= 1 && Index <= m_Items.Count ? m_Items[Index - 1] : null;
        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }

    internal class RecordingRecorder : IDataRecorder
    {
        internal RecordingRecorder(string name, IDataChannels channels)
        {
            Name = name;
            Channels = channels;
        }

        public string Name { get; }
        public IDataChannels Channels { get; }
    }

    internal class RecordingChannels : IDataChannels
    {
        readonly List<IDataChannel> m_Items;

        internal RecordingChannels(IEnumerable<IDataChannel> items)
        {
            m_Items = items.ToList();
        }

        public int Count => m_Items.Count;
        public IDataChannel this[int Index] => Index >= 1 && Index <= m_Items.Count ? m_Items[Index - 1] : null;
        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }
}
