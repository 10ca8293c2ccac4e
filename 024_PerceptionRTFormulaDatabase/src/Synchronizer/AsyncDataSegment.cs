/*
 * Collects chunks of samples that each carry their own time array and presents them as one
 * sequence. AddData asks GetOffset how many held samples lie at or after the new chunk's first
 * time, hides that many leading samples of the new chunk, and adds only the rest to m_Count.
 * Count, CopySamples and CopyTimes walk the chunks in insertion order over the visible samples
 * only. Section, TriggerTimes and DisplayRange merge the chunks' own sections and display limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Win32;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class AsyncDataSegment
    {
        /// <summary>
        /// Gives the envelope of all chunks' display limits, oriented like the first chunk. If the
        /// first chunk's From exceeds its To, From takes the largest value and To the smallest;
        /// otherwise it is the reverse. Chunks (0,10) and (2,12) give (0,12), while (10,0) and
        /// (12,2) give (12,0). With no chunks both values are 0.
        /// </summary>
        public void DisplayRange(out double DisplayFrom, out double DisplayTo)
        {
            DisplayFrom = 0;
            DisplayTo = 0;
            if (m_Data.Count == 0)
            {
                return;
            }

            DisplayFrom = m_Data.First().DisplayFrom;
            DisplayTo = m_Data.First().DisplayTo;
            bool increasing = DisplayFrom > DisplayTo;

            for (int x = 1; x < m_Data.Count; x++)
            {
                if (increasing)
                {
                    DisplayFrom = Math.Max(DisplayFrom, m_Data[x].DisplayFrom);
                    DisplayTo = Math.Min(DisplayTo, m_Data[x].DisplayTo);
                }
                else
                {
                    DisplayFrom = Math.Min(DisplayFrom, m_Data[x].DisplayFrom);
                    DisplayTo = Math.Max(DisplayTo, m_Data[x].DisplayTo);
                }
            }
        }

        /// <summary>
        /// Recomputes the full DisplayRange on every read.
        /// </summary>
        public double DisplayFrom
        {
            get
            {
                double DisplayFrom, DisplayTo;
                DisplayRange(out DisplayFrom, out DisplayTo);
                return DisplayFrom;
            }
        }

        public double DisplayTo
        {
            get
            {
                double DisplayFrom, DisplayTo;
                DisplayRange(out DisplayFrom, out DisplayTo);
                return DisplayTo;
            }
        }

        /// <summary>
        /// One appended chunk. Offset hides its first samples, so indexes passed to Count, GetData,
        /// GetTime, Copy and CopyTimes start at the first visible sample.
        /// </summary>
        class AsyncPartialSegmentData
        {
            internal AsyncPartialSegmentData(double displayFrom, double displayTo, double[] data, double[] times, int firstSample, double[] triggerTimes)
            {
                Offset = firstSample;
                Data = data;
                Times = times;
                // Missing or empty times leave both bounds NaN, which makes the Section invalid.
                // The bounds span the whole times array, including samples hidden by firstSample,
                // and the Section constructor keeps only triggers inside its history window before
                // the end.
                double start = Double.NaN, end = Double.NaN;
                if (Times != null && Times.Length > 0)
                {
                    start = Times[0];
                    end = Times[Times.Length - 1];
                }
                Section = new Section(start, end, triggerTimes);
                DisplayFrom = displayFrom;
                DisplayTo = displayTo;
            }

            internal Section Section
            {
                get;
                private set;
            }

            internal int TriggerTimesCount
            {
                get
                {
                    return Section.TriggerTimes.Length;
                }
            }

            internal double[] TriggerTimes
            {
                get
                {
                    return Section.TriggerTimes;
                }
            }

            private int Offset
            {
                get;
                set;
            }

            internal double[] Data;
            internal double[] Times;

            internal int Count
            {
                get
                {
                    // Never negative, even when Offset exceeds the array length.
                    return Math.Max(0, Data.Length - Offset);
                }
            }

            internal double GetData(int index)
            {
                return Data[index + Offset];
            }

            internal double GetTime(int index)
            {
                return Times[index + Offset];
            }

            internal double DisplayTo;
            internal double DisplayFrom;

            internal void Copy(int offset, double[] destination, int destinationIndex, int length)
            {
                System.Array.Copy(Data, offset + Offset, destination, destinationIndex, length);
            }
            internal void CopyTimes(int offset, double[] destination, int destinationIndex, int length)
            {
                System.Array.Copy(Times, offset + Offset, destination, destinationIndex, length);
            }
        }

        /// <summary>
        /// Chunks in the order they were added; the first and last define the combined Section.
        /// </summary>
        List<AsyncPartialSegmentData> m_Data = new List<AsyncPartialSegmentData>();

        /// <summary>
        /// Sum of the chunks' visible counts, maintained by AddData.
        /// </summary>
        int m_Count = 0;

        public AsyncDataSegment(double displayFrom, double displayTo, double[] data, double[] times, double[] triggerTimes)
        {
            // The first chunk always gets offset 0 because GetOffset returns 0 while no chunk is
            // held.
            AddData(displayFrom, displayTo, data, times, triggerTimes);
        }

        /// <summary>
        /// Clamps count to what remains after offset, never below 0, then walks the chunks. Chunks
        /// that lie wholly before offset are skipped by subtracting their counts. Copying starts
        /// inside the chunk that holds offset, and later chunks copy from their start until count
        /// is reached. With visible counts 3 and 5, offset 4 and count 2, the first chunk reduces
        /// offset to 1 and both samples come from the second chunk starting at index 1.
        /// </summary>
        public double[] CopySamples(int offset, int count)
        {
            count = Math.Min(count, m_Count - offset);
            count = Math.Max(0, count);
            int destPos = 0;
            double[] result = new double[count];
            foreach (var i in m_Data)
            {
                var iCount = i.Count;
                if (offset < iCount)
                {
                    int copyCount = Math.Min(count - destPos, iCount - offset);
                    i.Copy(offset, result, destPos, copyCount);
                    destPos += copyCount;
                    offset = 0;
                }
                else
                {
                    offset -= i.Count;
                }
            }

            return result;
        }

        public double[] CopySamples(int offset=0)
        {
            return CopySamples(offset, m_Count - offset);
        }

        /// <summary>
        /// Same chunk walk as CopySamples, but over the time arrays, so the results line up index
        /// by index with CopySamples.
        /// </summary>
        public double[] CopyTimes(int offset, int count)
        {
            count = Math.Min(count, m_Count - offset);
            int destPos = 0;
            double[] result = new double[count];
            foreach (var i in m_Data)
            {
                var iCount = i.Count;
                if (offset < iCount)
                {
                    int copyCount = Math.Min(count - destPos, iCount - offset);
                    i.CopyTimes(offset, result, destPos, copyCount);
                    destPos += copyCount;
                    offset = 0;
                }
                else
                {
                    offset -= i.Count;
                }
            }

            return result;
        }

        public double[] CopyTimes(int offset=0)
        {
            return CopyTimes(offset, m_Count - offset);
        }

        /// <summary>
        /// Materializes the trigger enumeration into a new array that the caller may change.
        /// </summary>
        public double[] CopyTriggerTimes()
        {
            double[] original = TriggerTimes.ToArray();
            int count = original.Length;
            double[] triggerTimes = new double[count];
            System.Array.Copy(original, triggerTimes, count);
            return triggerTimes;
        }

        /// <summary>
        /// Builds a new Section on every read: the first chunk's start, the last chunk's end, and
        /// the last chunk's triggers only. With no chunks, Start is MaxValue and End is MinValue,
        /// so Valid is false.
        /// </summary>
        public Section Section
        {
            get
            {
                if (m_Data.Count > 0)
                {
                    return new Section(m_Data.First().Section.Start, m_Data.Last().Section.End, m_Data.Last().Section.TriggerTimes);
                }
                else
                {
                    return new Section(double.MaxValue, double.MinValue);
                }
            }
        }
        /// <summary>
        /// Lazily yields the triggers of every chunk in insertion order; each chunk's list is
        /// already clipped by its own Section.
        /// </summary>
        public IEnumerable<double> TriggerTimes
        {
            get
            {
                foreach (var data in m_Data)
                {
                    for (int x = 0; x < data.TriggerTimesCount; x++)
                    {
                        yield return data.TriggerTimes[x];
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                return m_Count;
            }
        }

        /// <summary>
        /// False with no chunks, and whenever the combined start or end is NaN or the start exceeds
        /// the end.
        /// </summary>
        public bool Valid
        {
            get
            {
                return this.Section.Valid;
            }
        }

        public void AddData(double displayFrom, double displayTo, double[] data, double[] times, double[] triggerTimes)
        {
            // The overlap is measured before the chunk is added, so GetOffset sees only earlier
            // chunks.
            int offset = GetOffset(times);
            // A negative offset is reported through the assertion helper and then treated as zero.
            if (offset < 0)
            {
                percLib32.PERC_ASSERT_FAILURE_MSG("DataSegment: trying to add data which is not consecutive, offset=" + offset);
                offset = 0;
            }

            m_Count += Math.Max(0, data.Length - offset);
            m_Data.Add(new AsyncPartialSegmentData(displayFrom, displayTo, data, times, offset, triggerTimes));
        }

        /// <summary>
        /// True only when the new chunk's first time is strictly after the last chunk's end; false
        /// with no chunks or no new times.
        /// </summary>
        public bool IsContinuous(double[] timesNewSection)
        {
            if (m_Data.Count == 0)
            {
                return false;
            }

            return m_Data.Last().Section.IsContinuous(timesNewSection);
        }

        /// <summary>
        /// Counts held samples whose time is not below the new chunk's first time, scanning back
        /// from the newest. With held times 0, 1, 2, 3 and a new start of 2, the scan stops at time
        /// 1 (x = 1) and returns 4 - 2 = 2. If no held time is below the start, the result stays 0.
        /// </summary>
        private int GetOffset(double[] timesNewSection)
        {
            if (m_Data.Count == 0)
            {
                return 0;
            }

            if (timesNewSection == null || timesNewSection.Length == 0)
            {
                return 0;
            }
            double startNewSection = timesNewSection[0];
            int result = 0;

            // Copies every held time on each call.
            var times = this.CopyTimes(0);
            for (int x = Count - 1; x >= 0; x--)
            {
                if (times[x] < startNewSection)
                {
                    result = Count - (x + 1);
                    break;
                }
            }

            return Math.Max(0, result);
        }
    }
}
