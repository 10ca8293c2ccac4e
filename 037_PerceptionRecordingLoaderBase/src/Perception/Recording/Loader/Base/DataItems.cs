/*
 * Wraps one list as the 1-based collection that the recording contracts ask for, serving as
 * recorders, channels, sweeps or segments. Each typed indexer casts the stored item to the
 * interface asked for. The sweep view also derives the earliest start and the latest end over all
 * items and finds a sweep by time.
 */
using System.Collections;
using System.Linq;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>The recorders, channels, sweeps or segments of a loaded recording as the contracts list them (1-based).</summary>
    internal class DataItems : IDataRecorders, IDataChannels, IDataSweeps, IDataSegments
    {
        private readonly IList m_Items;

        internal DataItems(IList Items)
        {
            m_Items = Items;
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        private object Item(long Index)
        {
            // Index 1 maps to element 0; an index of 0, a negative index or one past Count gives
            // null instead of throwing. The long sweep index is cast only after the range check.
            return Index >= 1 && Index <= m_Items.Count ? m_Items[(int)Index - 1] : null;
        }

        IDataRecorder IDataRecorders.this[int Index]
        {
            get { return (IDataRecorder)Item(Index); }
        }

        IDataChannel IDataChannels.this[int Index]
        {
            get { return (IDataChannel)Item(Index); }
        }

        IDataSegment IDataSegments.this[int Index]
        {
            get { return (IDataSegment)Item(Index); }
        }

        IDataSweep IDataSweeps.this[long Index]
        {
            get { return (IDataSweep)Item(Index); }
        }

        double IDataSweeps.StartTime
        {
            // An empty list gives 0 instead of the exception that Min throws on an empty sequence;
            // EndTime does the same with Max.
            get { return m_Items.Count > 0 ? m_Items.Cast<IDataSweep>().Min(s => s.StartTime) : 0; }
        }

        double IDataSweeps.EndTime
        {
            get { return m_Items.Count > 0 ? m_Items.Cast<IDataSweep>().Max(s => s.EndTime) : 0; }
        }

        IDataSweep IDataSweeps.FindLastStartingBefore(double Time)
        {
            // Scans in list order and keeps the last match. With sweeps ordered by start time,
            // this is the latest sweep starting at or before Time; no match gives null.
            return m_Items.Cast<IDataSweep>().LastOrDefault(s => s.StartTime <= Time);
        }

        void IDataSweeps.GetStartAndEndTime(out double StartTime, out double EndTime)
        {
            // The properties are explicit interface implementations and can be reached only
            // through an IDataSweeps reference.
            IDataSweeps sweeps = this;
            StartTime = sweeps.StartTime;
            EndTime = sweeps.EndTime;
        }
    }
}
