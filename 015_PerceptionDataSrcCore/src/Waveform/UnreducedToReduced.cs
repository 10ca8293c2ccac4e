/*
 * Min/max reduction of a segment: each output column holds the minimum (row 0) and maximum (row 1)
 * of Reduction consecutive source samples. The first ReduceData passes a fetcher from
 * DataSegmentFetcherFactory to ReductionEngine. The second reads fixed-size double chunks itself
 * and feeds them to ReductionProcessor. ReduceDataShort does the same binning inline on short
 * samples. The last two clip ResultCount to what the segment holds from FirstSample and return a
 * trimmed array when fewer bins were filled. A null Data means nothing was produced.
 */
using Perception.Data.Core;
using Perception.Data.Core.Interfaces;
using Perception.Data.Core.Processing;
using Perception.DataSrc.Core.Processing;
using RecordingInterface;
using System;

namespace Perception.DataSrc.Core.Waveform
{
    public class UnreducedToReduced
    {
        public static void ReduceData(IDataSegment Segment, DataSourceResultType ResultDataType, int FirstSample, int ResultCount, int Reduction, out object Data)
        {
            // dsrAny is treated as double, and any other result type gives null data.
            if (ResultDataType == DataSourceResultType.dsrAny) ResultDataType = DataSourceResultType.dsrDouble;
            if (ResultDataType != DataSourceResultType.dsrDouble)
            {
                Data = null;
                return;
            }

            // The product is computed in long to avoid overflow; 3,000,000 results at reduction
            // 1000 is 3e9, which exceeds Int32.MaxValue, so the count stays at int.MaxValue.
            int unreducedSampleCount = int.MaxValue;
            if ((long)ResultCount * Reduction < Int32.MaxValue)
                unreducedSampleCount = ResultCount * Reduction;

            // The fetch size is at least SamplesPerIterationCompatibility, or the default fetch
            // size if that is larger; the core count comes from the default config.
            var fetchConfig = new FetchConfig(Math.Max(SamplesPerIterationCompatibility, FetchConfig.Default.FetchSize), FetchConfig.Default.NumerOfCores);
            var fetcher = DataSegmentFetcherFactory.CreateFetcher(Segment, FirstSample, unreducedSampleCount,fetchConfig);
             ReductionEngine.ReduceData(fetcher, ResultCount, Reduction, out Data);
        }

        /// <summary>
        /// Public and mutable: it sets the minimum fetch size of the first ReduceData and the chunk
        /// size of ReduceDataShort.
        /// </summary>
        public static int SamplesPerIterationCompatibility = 1000000;
        public static int SamplesPerIteration = 10000;
        public static void ReduceData(IDataSegment Segment, DataSourceResultType ResultDataType, int FirstSample, int ResultCount, int Reduction, int samplesPerInteration, out object Data)
        {
            Data = null;
            int NumberOfSourceSamples = Segment.NumberOfSamples;
            // Samples are 1-based, so FirstSample equal to NumberOfSamples still leaves one sample
            // to reduce.
            if (NumberOfSourceSamples < FirstSample)
                return;

            // The last bin may be partial: with 1000 samples, FirstSample 995 and Reduction 10,
            // (1000-995)/10+1 gives 1 bin over samples 995..1000.
            int ResultMaximum = (NumberOfSourceSamples - FirstSample) / Reduction + 1;
            if (ResultCount > ResultMaximum)
                ResultCount = ResultMaximum;
            if (ResultCount <= 0)
                return;

            if (ResultDataType == DataSourceResultType.dsrAny) ResultDataType = DataSourceResultType.dsrDouble;
            if (ResultDataType != DataSourceResultType.dsrDouble)
                return;

            double[,] reducedSamples = new double[2, ResultCount];
            long TotalSampleCount = Reduction;
            TotalSampleCount *= ResultCount;
            // In that example, 10×1 samples are requested but only 6 remain, so 6 are read.
            TotalSampleCount = Math.Min(TotalSampleCount, NumberOfSourceSamples - FirstSample + 1);

            int iProcessed = 0;
            ReductionProcessor oReductionProcessor = new ReductionProcessor(reducedSamples, Reduction);
            // Each pass reads at most samplesPerInteration samples. The loop ends early when the
            // segment returns no double array or fewer samples than asked for.
            while (iProcessed < TotalSampleCount)
            {
                int NumSamplesToRead = samplesPerInteration;
                if (NumSamplesToRead > TotalSampleCount - iProcessed)
                    NumSamplesToRead = (int)TotalSampleCount - iProcessed;

                object Waveform;
                Segment.Waveform(ResultDataType, FirstSample, NumSamplesToRead, 1, out Waveform);
                double[] fUnreduced = Waveform as double[];
                if (fUnreduced == null)
                    break;

                oReductionProcessor.Process(fUnreduced);

                // Both counters advance by the samples actually returned, not by the amount
                // requested.
                iProcessed += fUnreduced.Length;
                FirstSample += fUnreduced.Length;

                if (fUnreduced.Length < NumSamplesToRead)
                    break;
            }

            // If nothing was read, Data stays null.
            if (iProcessed == 0)
                return;

            Data = oReductionProcessor.GetResult();
        }

        private const int INDEX_MIN = 0;
        private const int INDEX_MAX = 1;
        public static void ReduceDataShort(IDataSegment Segment, int FirstSample, int ResultCount, int Reduction, out object Data)
        {
            Data = null;

            // Unlike the double overload, the total here is not clipped to the samples left, so
            // the loop relies on a short or failed read to stop at the segment's end.
            if (Segment.NumberOfSamples < FirstSample)
                return;

            int ResultMaximum = (Segment.NumberOfSamples - FirstSample) / Reduction + 1;
            if (ResultCount > ResultMaximum)
                ResultCount = ResultMaximum;
            if (ResultCount <= 0)
                return;

            short[,] ReducedSamples = new short[2, ResultCount];

            long TotalSampleCount = Reduction;
            TotalSampleCount *= ResultCount;

            // iMaxWaveformIndex is the index of the current bin and is -1 before the first one;
            // SamplesProcessedInBin counts the samples still needed to complete that bin.
            int iMaxWaveformIndex = -1;
            int SamplesProcessedInBin = 0;
            while (TotalSampleCount > 0)
            {
                int NumSamplesToRead = SamplesPerIterationCompatibility;
                if (NumSamplesToRead > TotalSampleCount)
                    NumSamplesToRead = (int)TotalSampleCount;

                object SegmentSamples;
                Segment.Waveform(DataSourceResultType.dsrShort, FirstSample, NumSamplesToRead, 1, out SegmentSamples);
                short[] SourceSamples = SegmentSamples as short[];
                if (SourceSamples == null)
                    break;

                int SourceSamplesLength = SourceSamples.Length;
                int iSourceIndex = 0;
                while (iSourceIndex < SourceSamplesLength)
                {
                    short valueMinimum;
                    short valueMaximum;

                    // A new bin is seeded with its first sample and needs Reduction-1 more;
                    // otherwise the loop resumes the stored min/max of a bin that the previous
                    // chunk left open.
                    if (SamplesProcessedInBin == 0)
                    {
                        // Start a new bin
                        iMaxWaveformIndex++;
                        valueMinimum = valueMaximum = SourceSamples[iSourceIndex];
                        SamplesProcessedInBin = Reduction - 1;
                        iSourceIndex++;
                    }
                    else
                    {
                        // Continue with a bin from last segment
                        valueMinimum = ReducedSamples[INDEX_MIN, iMaxWaveformIndex];
                        valueMaximum = ReducedSamples[INDEX_MAX, iMaxWaveformIndex];
                    }

                    // SamplesToProcation is limited to what remains of this chunk. With Reduction
                    // 4 and a 6-sample chunk, bin 0 takes samples 0..3, and bin 1 is seeded with
                    // sample 4, takes sample 5 and still needs 2 from the next chunk.
                    int SamplesToProcation = SamplesProcessedInBin;
                    if (SamplesToProcation > SourceSamplesLength - iSourceIndex)
                        SamplesToProcation = SourceSamplesLength - iSourceIndex;

                    int SourceEndIndex = iSourceIndex + SamplesToProcation;
                    for (int i = iSourceIndex; i < SourceEndIndex; i++)
                    {
                        short value = SourceSamples[i];

                        if (value < valueMinimum)
                            valueMinimum = value;
                        else if (value > valueMaximum)
                            valueMaximum = value;
                    }

                    ReducedSamples[INDEX_MIN, iMaxWaveformIndex] = valueMinimum;
                    ReducedSamples[INDEX_MAX, iMaxWaveformIndex] = valueMaximum;

                    SamplesProcessedInBin -= SamplesToProcation;
                    iSourceIndex += SamplesToProcation;
                }
                TotalSampleCount -= SourceSamplesLength;
                FirstSample += SourceSamplesLength;

                // A short read means the segment has no more samples, so the loop stops.
                if (SourceSamplesLength < NumSamplesToRead)
                    break;
            }

            if (iMaxWaveformIndex < 0)
                return;

            // Here a partial last bin is already counted, because iMaxWaveformIndex advances when
            // a bin starts.
            if (iMaxWaveformIndex + 1 == ResultCount)           // We processed the full range of data
                Data = ReducedSamples;
            else
            {
                short[,] ReducedData = new short[2, iMaxWaveformIndex + 1];

                // The copy follows the row-major layout: the max row of the source starts at
                // ResultCount shorts, and in the trimmed array it starts at iMaxWaveformIndex+1
                // shorts.
                Buffer.BlockCopy(ReducedSamples, 0, ReducedData, 0, (iMaxWaveformIndex + 1) * sizeof(short));
                Buffer.BlockCopy(ReducedSamples, ResultCount * sizeof(short), ReducedData, (iMaxWaveformIndex + 1) * sizeof(short), (iMaxWaveformIndex + 1) * sizeof(short));

                Data = ReducedData;
            }
        }
    }
}
