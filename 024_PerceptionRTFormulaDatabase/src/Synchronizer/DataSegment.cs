/*
 * Collects chunks of equally spaced samples and presents them as one sequence, using a single step
 * size m_XStep taken from the constructor. AddData uses GetOffset to hide the leading samples of a
 * new chunk that fall before the previous chunk's end, so m_Count, the indexer and CopySamples see
 * each step only once. Section, TriggerTimes and DisplayRange merge the chunks as AsyncDataSegment
 * does, and IsContinuous decides whether a new chunk may follow on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Win32;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class DataSegment
    {
        /// <summary>
        /// Envelope of all chunks' display limits, oriented like the first chunk. (0,10) and (2,12)
        /// give (0,12); (10,0) and (12,2) give (12,0); no chunks give (0,0).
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
        /// One appended chunk; OffsetToFirstSample hides its first samples from the indexer, Count
        /// and Copy.
        /// </summary>
        class PartialSegmentData
        {
            internal PartialSegmentData(double start, double xstep, double displayFrom, double displayTo, double[] data, int firstSample, double[] triggerTimes) 
            {
                OffsetToFirstSample = firstSample;
                Data = data; 
                // Starts at the first visible sample and ends data.Length steps after start. With
                // start 8, step 1, five samples and firstSample 2, the section runs from 10 to 13;
                // this End is where GetOffset measures the next chunk's overlap.
                Section = new Section(start + firstSample * xstep, start + data.Length * xstep, triggerTimes);
                DisplayFrom = displayFrom;
                DisplayTo = displayTo;
            }

            internal Section Section
            {
                get;
                private set;
            }

            private int OffsetToFirstSample
            {
                get;
                set;
            }

            internal double[] Data;
            internal double this[int index]
            {
                get
                {
                    return Data[index + OffsetToFirstSample];
                }
            }

            internal int Count
            {
                get
                {
                    // Never negative, even when the offset exceeds the array length.
                    return Math.Max(0, Data.Length - OffsetToFirstSample);
                }
            }

            internal double DisplayTo;

            internal double DisplayFrom;

            internal void Copy(int offset, double[] destination, int destinationIndex, int length)
            {
                System.Array.Copy(Data, offset + OffsetToFirstSample, destination, destinationIndex, length);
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
        }
        
        /// <summary>
        /// Chunks in insertion order; the first and last define the combined Section.
        /// </summary>
        List<PartialSegmentData> m_Data = new List<PartialSegmentData>();

        /// <summary>
        /// Sum of visible counts, kept by AddData.
        /// </summary>
        int m_Count = 0;

        /// <summary>
        /// Step of the first chunk. GetOffset and IsContinuous compare against it, while steps
        /// passed to later AddData calls only shape their own chunk's Section.
        /// </summary>
        double m_XStep;

        public DataSegment(double start, double displayFrom, double displayTo, double[] data, double xstep, double[] triggers)
        {
            m_XStep = xstep;
            AddData(start, xstep, displayFrom, displayTo, data, triggers);
        }

        public double[] CopySamples(int offset)
        {
            return CopySamples(offset, m_Count - offset);
        }

        /// <summary>
        /// Clamps count to what remains after offset, skips whole chunks by subtracting their
        /// counts, and copies from the chunk that holds offset onward. With counts 3 and 5, offset
        /// 4 and count 2, it copies two samples starting at index 1 of the second chunk.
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
        
        /// <summary>
        /// Returns a new array holding all chunks' triggers in insertion order.
        /// </summary>
        public double[] CopyTriggerTimes()
        {
            double[] original = TriggerTimes.ToArray();
            int count = original.Length;
            double[] times = new double[count];
            System.Array.Copy(original, times, count);
            return times;
        }

        /// <summary>
        /// Builds a new Section on every read from the first chunk's start and the last chunk's end
        /// and triggers. No chunks give MaxValue to MinValue, which is invalid.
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

        public bool Valid
        {
            get
            {
                return Section.Valid;
            }
        }

        public double XStep
        {
            get
            {
                return m_XStep;
            }
        }
        /// <summary>
        /// Maps a sequence-wide index to a chunk by subtracting each earlier chunk's visible count.
        /// Index 4 with counts 3 and 5 reads element 1 of the second chunk. Past the total it
        /// throws IndexOutOfRangeException.
        /// </summary>
        internal double this[int index]
        {
            get
            {
                foreach (var i in m_Data)
                {
                    if (index < i.Count)
                    {
                        // Found the segment
                        return i[index];
                    }
                    else
                    {
                        index -= i.Count;
                    }
                }

                throw new IndexOutOfRangeException();
            }
        }

        public void AddData(double start, double xstep, double displayFrom, double displayTo, double[] data, double[] triggerTimes)
        {
            // The overlap is measured against the chunks held before this one.
            int offset = GetOffset(start);
            // A negative offset is reported through the assertion helper and treated as zero.
            if (offset < 0)
            {
                percLib32.PERC_ASSERT_FAILURE_MSG("DataSegment: trying to add data which is not consecutive, offset=" + offset);
                offset = 0;
            }

            m_Count += Math.Max(0, data.Length - offset);
            m_Data.Add(new PartialSegmentData(start, xstep, displayFrom, displayTo, data, offset, triggerTimes));
        }

        /// <summary>
        /// Requires the same step, within 1e-12, and a new section that starts no later than 1.5
        /// steps after the last chunk's end. Returns false with no chunks.
        /// </summary>
        public bool IsContinuous(Section newSection, double xstep)
        {
            if (m_Data.Count == 0)
            {
                return false;
            }

            return Math.Abs(xstep - m_XStep) < 1e-12 && m_Data.Last().Section.IsContinuous(newSection, xstep);
        }

        /// <summary>
        /// Gives the number of leading samples to drop: (End - start) / XStep, truncated
        /// and never below zero. For example, End 10, XStep 1 and start 8 give 2.
        /// </summary>
        private int GetOffset(double startOfNewSection)
        {
            // The first chunk is never trimmed.
            if (m_Data.Count == 0)
            {
                return 0;
            }

            return (int)(Math.Max(0, m_Data.Last().Section.End - startOfNewSection) / m_XStep);
        }
    }
}
