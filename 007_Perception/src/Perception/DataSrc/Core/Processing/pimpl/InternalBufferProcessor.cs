namespace Perception.DataSrc.Core.Processing.pimpl
{
    using System;
    using System.Collections.Generic;
    using Perception.Data.Core.Interfaces;
    using Perception.Data.Core.Types;

    /// <summary>
    /// This is a single-pass cursor over all samples of the fetcher. Every GetEnumerator returns
    /// this same instance, so all enumerations share one position.
    /// </summary>
    internal class InternalBufferProcessor : IEnumerator<Sample>, IEnumerator<double>, IEnumerable<Sample>, IEnumerable<double>
    {
        #region States
        /// <summary> Zero-based index of the current sample within the current buffer; -1 before the first sample. </summary>
        private int _index;

        /// <summary> Number of samples still to be processed; initialized from the data source. </summary>
        private int _samplesToProcess;

        #endregion

        #region Data sources
        /// <summary>
        /// Sample buffer provider responsible for order of requests and sample buffer navigation.
        /// </summary>
        private readonly ISampleBufferFetcher _prefetcher;

        /// <summary> Data buffer that is currently in use (read-only, consume-only operation). </summary>
        private ISampleBuffer _buffer;

        /// <summary> Array buffer containing the samples recently read from the data source. </summary>
        private double[] _samples;

        /// <summary>
        /// SampleBuffer time of first sample (seconds). This value is re-read from ISampleBuffer.StartTime,
        /// when new buffer is processed.
        /// </summary>
        private double _bufferStart;

        /// <summary>
        /// Time distance between two samples of the current buffer (seconds).
        /// </summary>

        private double _bufferInterval;


        #endregion

        /// <summary>
        /// Create a processor for data, using a source able to fetch data buffers
        /// </summary>
        /// <param name="prefetcher"></param>
        internal InternalBufferProcessor(ISampleBufferFetcher prefetcher)
        {
            this._prefetcher = prefetcher;

            Reset();
        }

        private void Reset()
        {
            // The number of samples read is capped at the source's count, even if the buffers hold
            // more.
            _samplesToProcess = _prefetcher.NumberOfSamples;
            _index = -1;
        }

        internal Sample CurrentSample 
        {
            // For example, a start of 2.0 s, an interval of 0.001 s and index 5 give a time of
            // 2.005 s.
            get { return new Sample(_bufferStart + _index * _bufferInterval, _samples[_index]); }
        }

        /// <summary> Reading samples: Actual value of data point that has been read. </summary>
        internal double Value { get { return _samples[this._index]; } }

        /// <summary> Reading samples: Time of data point that has been read. </summary>
        internal double Time { get { return this._bufferStart + this._index * this._bufferInterval; } }


        internal ISampleBuffer Buffer { get { return this._buffer; } }

        #region Implement IEnumerator<Sample> members
        Sample IEnumerator<Sample>.Current { get { return CurrentSample; } }
        object System.Collections.IEnumerator.Current { get { return CurrentSample; } }
        double IEnumerator<double>.Current { get { return _samples[this._index]; } }
        #endregion

        /// <summary>
        /// Advance this processor by one sample, taking next sample in the current and/or fetching next
        /// buffer as necessary.
        /// </summary>
        /// <returns>If no further sample is available, returns false. Caller can simply break the loop.</returns>
        internal bool MoveNext()
        {
            // Once the sample count is used up, no further buffer is fetched.
            if (this._samplesToProcess == 0)
            {
                return false;
            }

            // A new buffer is fetched on the first call or after the last index of the current
            // one, so buffers may differ in length and timing.
            if (this._samples is null || this._index == this._samples.Length - 1) // Meaning, no buffer yet, or the current buffer has been read through to its last element
            {
                // Since first call when _buffer is null, fetches the buffer
                this._buffer = _prefetcher.GetNextBuffer();
                // A failed fetch returns false without counting a sample, and the next call tries
                // to fetch again.
                if (this._buffer is null || this._buffer.Result != ProcessingResult.NoError) return false;

                this._samples = _buffer.Samples;                               // Avoid calling this property again and again.
                this._bufferStart = _buffer.StartTime;
                this._bufferInterval = _buffer.SampleInterval;

                this._index = 0;
            }
            else
            {
                this._index++;
            }


            // Only samples actually moved to are counted.
            this._samplesToProcess--;
            return true;
        }

        #region Implement IEnumerable
        bool System.Collections.IEnumerator.MoveNext() {  return MoveNext();    }

        void System.Collections.IEnumerator.Reset() { Reset(); }


        #region Resource management for _prefetcher
        private bool disposedValue;

        /// <summary>
        /// This only sets the flag; the fetcher is left to its owner.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);     // IDisposable.Dispose() is a one-way function.
        }

        #endregion
        #endregion

        #region  Implement IEnumerable<Sample>

        IEnumerator<Sample> IEnumerable<Sample>.GetEnumerator()
        {
            return this;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this;
        }

        IEnumerator<double> IEnumerable<double>.GetEnumerator()
        {
            return this;
        }
        #endregion
    }
}
