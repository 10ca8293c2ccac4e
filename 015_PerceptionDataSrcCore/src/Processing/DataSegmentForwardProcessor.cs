/*
 * Adapts one data segment to the buffer-driven processing of DataBufferForwardProcessor. The base
 * class drives the fetcher, while this class supplies the segment's timing and continuity for
 * ISegmentProcessor and reports buffer errors together with the data source's name. Start time,
 * sample interval and continuity are captured at construction, but EndTime is read from the
 * segment each time it is requested.
 */
using Perception.Core.Diagnostics;
using Perception.Data.Core.Interfaces;
using Perception.Data.Core.Processing;
using Perception.DataSrc.Core.Interfaces;
using RecordingInterface;

namespace Perception.DataSrc.Core.Processing
{
    public class DataSegmentForwardProcessor : DataBufferForwardProcessor,ISegmentProcessor
    {
        public DataSegmentForwardProcessor(ISampleBufferFetcher prefetcher, IDataSegment aDataSegment) : this(prefetcher, aDataSegment, null)
        {
        }
        /// <summary>
        /// itfSrc may be null, and then buffer errors are not reported. The segment is read here
        /// immediately, so a null segment throws.
        /// </summary>
        public DataSegmentForwardProcessor(ISampleBufferFetcher prefetcher, IDataSegment aDataSegment, IDataSrc itfSrc) : base(prefetcher)
        {
            this.m_itfDataSrc = itfSrc;
            m_itfDataSegment = aDataSegment;
            m_IsContinuousToPrevious = m_itfDataSegment.RelationToPrevious == SegmentRelation.Continuous;
            m_dSampleInterval = m_itfDataSegment.SampleInterval;
            m_dStartTimeSegment = m_itfDataSegment.StartTime;
        }

        ~DataSegmentForwardProcessor()
        {
            this.Dispose(false);
        }

        public bool IsContinuousToPrevious
        {
            get { return this.m_IsContinuousToPrevious; }
        }

        /// <summary>
        /// The IsDisposed check makes repeated calls do nothing; the segment reference is cleared
        /// before base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (base.IsDisposed)
            {
                return;
            }
            m_itfDataSegment = null;
            base.Dispose(disposing);
        }

        public IDataSegment DataSegment
        {
            get { return this.m_itfDataSegment; }
        }

        #region ISegmentProcessor members

        double ISegmentProcessor.StartTime => m_dStartTimeSegment;

        /// <summary>
        /// This dereferences the segment, so it throws a NullReferenceException after disposal has
        /// cleared it.
        /// </summary>
        double ISegmentProcessor.EndTime => m_itfDataSegment.EndTime;

        bool ISegmentProcessor.IsContiguousWithPrevious => this.IsContinuousToPrevious;
        #endregion

        /// <summary>
        /// Reports through DiagnosticsLogger.Assert with the condition that Result is NoError,
        /// naming the source in the message.
        /// </summary>
        protected override void OnBufferError()
        {
            if (m_itfDataSrc != null)
            {
                var sourceName = m_itfDataSrc.Name;
                DiagnosticsLogger.Assert(this.Result == ProcessingResult.NoError, $"WavCalc.SegmentProcessor: Reading samples from segment resulted in error {this.Result} for datasource {sourceName}");
            }
        }

        #region member variable decl
        private IDataSegment m_itfDataSegment;
        private double m_dStartTimeSegment;
        private double m_dSampleInterval;
        private bool m_IsContinuousToPrevious;
        private IDataSrc m_itfDataSrc;

        #endregion member variable decl
    }
}
