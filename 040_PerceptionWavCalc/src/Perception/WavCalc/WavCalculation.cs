using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Perception.DataSrc.Core.Processing;
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>
    /// A calculation over the samples of a data source between two times. ExecAsync starts it on a
    /// worker thread, WaitForFinish waits for it; the derived class's Result hands out what it found.
    /// </summary>
    public abstract class WavCalculation
    {
        private readonly IDataSrc m_DataSource;
        private readonly double m_dStartTime;
        private readonly double m_dEndTime;
        private Task m_Task;

        protected WavCalculation(IDataSrc dataSource, double startTime, double endTime)
        {
            m_DataSource = dataSource;
            m_dStartTime = Math.Min(startTime, endTime);
            m_dEndTime = Math.Max(startTime, endTime);
            Status = WavCalcResult.kResultError;
        }

        protected double StartTime { get { return m_dStartTime; } }
        protected double EndTime { get { return m_dEndTime; } }

        /// <summary>The outcome of the finished calculation; kResultError until it has run.</summary>
        protected WavCalcResult Status { get; private set; }

        public void ExecAsync()
        {
            m_Task = Task.Run(() => Status = Run());
        }

        public void WaitForFinish()
        {
            if (m_Task == null)
                return;
            try
            {
                m_Task.Wait();
            }
            catch (AggregateException)
            {
                Status = WavCalcResult.kResultError;
            }
        }

        private WavCalcResult Run()
        {
            if (m_DataSource == null)
                return WavCalcResult.kResultError;
            List<double> times = new List<double>();
            List<double> values = new List<double>();
            using (DataSourceForwardProcessor processor = new DataSourceForwardProcessor(m_DataSource, m_dStartTime, m_dEndTime, null))
            {
                while (processor.GetNextSegment())
                {
                    DataSegmentForwardProcessor segment = processor.Segment;
                    while (segment.GetNextSample())
                    {
                        double time = segment.SamplePosition;
                        double value = segment.SampleValue;
                        if (time >= m_dStartTime && time <= m_dEndTime && !double.IsNaN(value))
                        {
                            times.Add(time);
                            values.Add(value);
                        }
                    }
                }
            }
            return times.Count == 0 ? WavCalcResult.kResultNoData : Calculate(times, values);
        }

        /// <summary>Works on the samples (in time order) that lie between the start and end times.</summary>
        protected abstract WavCalcResult Calculate(List<double> times, List<double> values);
    }
}
