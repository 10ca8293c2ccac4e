using System;
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Reads the equidistant time data of a data source for the spectra of its trace.
    /// </summary>
    internal static class TimeDataReader
    {
        /// <summary>
        /// The samples from startTime to endTime (NaN: from the first, to the last) of the data
        /// source's segments one after the other, the time of the first and the sample interval;
        /// an empty array without data.
        /// </summary>
        internal static double[] Read(IDataSrc source, double startTime, double endTime, out double firstSampleTime, out double sampleInterval)
        {
            firstSampleTime = double.NaN;
            sampleInterval = double.NaN;
            if (source == null)
            {
                return new double[0];
            }
            source.Data(startTime, endTime, out object data);
            var samples = new List<double>();
            if (data is IDataSegments segments)
            {
                foreach (IDataSegment segment in segments)
                {
                    if (segment == null || segment.NumberOfSamples <= 0)
                    {
                        continue;
                    }
                    segment.Waveform(DataSourceResultType.dsrDouble, 1, segment.NumberOfSamples, 1, out object waveform);
                    if (!(waveform is double[] values))
                    {
                        continue;
                    }
                    if (double.IsNaN(firstSampleTime))
                    {
                        firstSampleTime = segment.StartTime;
                        sampleInterval = segment.SampleInterval;
                    }
                    samples.AddRange(values);
                }
            }
            return samples.ToArray();
        }

        /// <summary>
        /// The sample rate of the data source's first segment; NaN without data.
        /// </summary>
        internal static double SampleRate(IDataSrc source)
        {
            if (source == null)
            {
                return double.NaN;
            }
            source.Data(double.NaN, double.NaN, out object data);
            if (data is IDataSegments segments)
            {
                foreach (IDataSegment segment in segments)
                {
                    return segment.SampleInterval > 0 ? 1.0 / segment.SampleInterval : double.NaN;
                }
            }
            return double.NaN;
        }
    }
}
