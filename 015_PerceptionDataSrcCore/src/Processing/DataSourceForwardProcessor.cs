/*
 * Walks, one at a time, the segments that a data source returns for a time window. The constructor
 * asks the source for Data between dStart and dEnd. Each GetNextSegment call disposes the previous
 * segment processor and builds a DataSegmentForwardProcessor over the next segment, using a
 * fetcher from DataSegmentFetcherFactory. Only one segment processor exists at any moment; Segment
 * exposes it, and disposing this object disposes it.
 */
using System;
using System.Linq;
using Perception.Data.Core.Interfaces;
using Perception.Data.Core.Processing;
using RecordingInterface;

namespace Perception.DataSrc.Core.Processing
{
    public class DataSourceForwardProcessor : IDisposable
    {
        public DataSourceForwardProcessor(IDataSrc itfDataSource, double dStart, double dEnd, IFetchConfig fetchConfig)
        {
            m_dStart = dStart;
            m_dEnd = dEnd;
            m_itfDataSource = itfDataSource;
            // A null config falls back to FetchConfig.Default.
            if (fetchConfig != null)
                _fetchConfig = fetchConfig;
            else
                _fetchConfig = FetchConfig.Default;

            object itfSegmentsRaw;

            m_itfDataSource.Data(m_dStart, m_dEnd, out itfSegmentsRaw);

            // If Data returns something other than IDataSegments, the field stays null, so
            // NumberOfSegments is 0 and GetNextSegment always returns false.
            m_itfSegments = itfSegmentsRaw as IDataSegments;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_bDisposed)
            {
                return;
            }

            // The current segment processor is disposed only on explicit disposal, not when
            // disposing is false.
            if (disposing)
            {
                IDisposable seg = m_oSegment;
                m_oSegment = null;
                seg?.Dispose();
            }

            m_bDisposed = true;
        }

        public DataSegmentForwardProcessor Segment { get { return m_oSegment; } }

        public int NumberOfSegments
        {
            get
            {
                if (m_itfSegments == null)
                    return 0;
                return m_itfSegments.Count;
            }
        }

        public bool GetNextSegment()
        {
            // The old processor is disposed before the bounds checks, so Segment is null even when
            // the call returns false.
            IDisposable oldSegment = m_oSegment;
            m_oSegment = null;
            oldSegment?.Dispose();

            // The index starts at 0 and is incremented before use, so segments are addressed
            // 1..Count: with Count 2, the calls return true, true, false.
            m_iSegmentIndex++;
            
            if (m_itfSegments == null)
                return false;
            
            if (m_iSegmentIndex > m_itfSegments.Count)
                return false;
            
            // The fetcher covers samples 1 through NumberOfSamples, that is, the whole segment.
            var fetcher = DataSegmentFetcherFactory.CreateFetcher(m_itfSegments[m_iSegmentIndex], 1, m_itfSegments[m_iSegmentIndex].NumberOfSamples, _fetchConfig);
            m_oSegment = new DataSegmentForwardProcessor(fetcher, m_itfSegments[m_iSegmentIndex], m_itfDataSource);
            return true;
        }

        private bool m_bDisposed;
        private IDataSrc m_itfDataSource;
        private double m_dStart;
        private double m_dEnd;
        private IDataSegments m_itfSegments;
        private int m_iSegmentIndex;
        private DataSegmentForwardProcessor m_oSegment;
        private IFetchConfig _fetchConfig;

        #region IDisposable Support

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
