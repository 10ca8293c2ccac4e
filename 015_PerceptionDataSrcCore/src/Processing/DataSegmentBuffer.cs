/*
 * One block of a segment's samples that is loaded lazily. The constructor only computes timing.
 * The first read of Samples calls the segment's Waveform for doubles, and Result afterwards
 * reports how that read went. Callers such as the forward fetchers read Samples before they check
 * Result.
 */
using Perception.Data.Core.Interfaces;
using RecordingInterface;
using System;

namespace Perception.DataSrc.Core.Processing
{
    internal class DataSegmentBuffer : ISampleBuffer, IDisposable
    {
        internal DataSegmentBuffer(IDataSegment segment, int firstSample, int numberOfSamples)
        {
            _segment = segment;
            _sampleInterval = segment.SampleInterval;
            // Sample indices are 1-based, so sample 1 starts at the segment's StartTime; with
            // StartTime 0, interval 0.001 and firstSample 101 the block starts at 0.1.
            _startTime = segment.StartTime + (firstSample - 1) * _sampleInterval;
            _firstSample = firstSample;
            _numberOfSamples = numberOfSamples;
        }

        /// <summary>
        /// Reads at most once. A failed or empty read stays recorded in _result and is not retried.
        /// A null result is NoSuchData; a non-double or empty array is NoSamples, and Samples then
        /// returns null.
        /// </summary>
        private void ReadSamplesOnce()
        {
            if (_result != ProcessingResult.NoError || _samples != null)
                return;
            object samples;
            _segment.Waveform(DataSourceResultType.dsrDouble, _firstSample, _numberOfSamples, 1, out samples);
            if (samples == null)
            {
                _result = ProcessingResult.NoSuchData;
            }
            else
            {
                _samples = samples as double[];
                if (_samples == null || _samples.Length < 1)
                {
                    _result = ProcessingResult.NoSamples;
                    _samples = null;
                }
            }
        }

        double[] ISampleBuffer.Samples
        {
            get
            {
                ReadSamplesOnce();
                return _samples;
            }
        }

        /// <summary>
        /// StartTime and SampleInterval are fixed at construction and never trigger a read.
        /// </summary>
        double ISampleBuffer.StartTime
        {
            get { return _startTime; }
        }

        /// <summary>
        /// Result only reflects the read after Samples has been accessed; before that it still
        /// holds the field's initial value.
        /// </summary>
        ProcessingResult ISampleBuffer.Result
        {
            get { return _result; }
        }

        double ISampleBuffer.SampleInterval
        {
            get { return _sampleInterval; }
        }

        private ProcessingResult _result;
        private double[] _samples;
        private int _firstSample;
        private double _startTime;
        IDataSegment _segment;
        private int _numberOfSamples;
        private double _sampleInterval;

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Dispose only drops the array reference; a later Samples access finds _samples null with
        /// _result unchanged and reads from the segment again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                _samples = null;
                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
