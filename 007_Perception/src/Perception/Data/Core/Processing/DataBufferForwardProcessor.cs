namespace Perception.Data.Core.Processing
{
    using System;
    using Perception.Data.Core.Interfaces;
    using Perception.DataSrc.Core.Processing.pimpl;

    /// <summary>
    /// DataBufferProcessor provides base for forward processing engine that is consuming PROCESSING BUFFERS of data points.
    /// 
    /// PROCESSING BLOCKS are acquired from ISampleBufferFetcher, so that the concrete data source is hidden from the engine itself.
    /// </summary>
    public class DataBufferForwardProcessor : ISamplesProcessor, IDisposable
    {

        /// <summary> Result of the last buffer read. </summary>
        ProcessingResult m_eError = ProcessingResult.NoError;

        private ISampleBufferFetcher _prefetcher;

        /// <summary>
        /// This shares _prefetcher with this instance, so reading buffers through Fetcher and
        /// stepping with GetNextSample both draw from one stream.
        /// </summary>
        InternalBufferProcessor _internalBufferProcessor;

        /// <summary>
        /// This instance takes ownership of the fetcher: disposing it also disposes the fetcher
        /// when the fetcher implements IDisposable.
        /// </summary>
        public DataBufferForwardProcessor(ISampleBufferFetcher prefetcher)
        {
            this._prefetcher = prefetcher;
            this._internalBufferProcessor = new InternalBufferProcessor(prefetcher);
        }

        protected ProcessingResult Result
        {
            get { return m_eError; }
            // Every assignment runs OnBufferError, including an assignment of NoError, for which
            // the assertion holds.
            set
            {
                m_eError = value;
                OnBufferError();
            }
        }

        #region Resource management for _prefetcher

        /// <summary> Finalizer - releases resources as ultimate cleanup operation. </summary>
        ~DataBufferForwardProcessor()
        {
            // The fetcher is not disposed from the finalizer, because it may already have been
            // finalized.
            Dispose(disposing: false);
        }
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);    // IDisposable.Dispose() is a one-way function. Resources will be no longer accessible by this instance.
            System.GC.SuppressFinalize(this); // Finalizer is no longer needed.
        }

        /// <summary> Current object instance is in disposed state. Publicly accessible status </summary>
        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing.
            if (IsDisposed) return;
            if (disposing)
            {
                // The fetcher is only disposed when its concrete implementation is IDisposable
                if (this._prefetcher is IDisposable device) device.Dispose(); // if implements IDisposable 
            }
            IsDisposed = true;
        }

        #endregion

        /// <summary>
        /// Called whenever the result of reading buffers is set; asserts that no error occurred.
        /// </summary>
        protected virtual void OnBufferError()
        {
            Perception.Core.Diagnostics.DiagnosticsLogger.Assert(Result == ProcessingResult.NoError,
                                                                 string.Format("WavCalc.DataBufferForwardProcessor: Reading samples from buffer resulted in error {0}", Result));
        }

        #region ISamplesProcessor contract
        ProcessingResult ISamplesProcessor.Result { get { return this.Result; } }

        ISampleBufferFetcher ISamplesProcessor.Fetcher { get { return this._prefetcher; } }
        #endregion

        #region Convenience wrappers

        /// <summary>
        /// Provide access to next data point
        /// </summary>
        /// <returns>false if data point becomes unavailable, because all samples were read or fetching a buffer failed.</returns>
        public bool GetNextSample()
        {
            // SampleValue and SamplePosition are only valid after this has returned true; before
            // the first call there is no current buffer.
            return _internalBufferProcessor.MoveNext();
        }

        /// <summary>
        /// Value of the current data point.
        /// </summary>
        public double SampleValue { get { return this._internalBufferProcessor.Value; } }
        /// <summary>
        /// This is the time of the current sample: the buffer's start time plus the index times the
        /// buffer's sample interval.
        /// </summary>
        public double SamplePosition { get { return this._internalBufferProcessor.Time; } }

        #endregion

    }
}
