/*
 * Reduces a stream of sample chunks to min/max bins of reduction samples each, writing row 0 (min)
 * and row 1 (max) of the caller's array. A bin may span chunk boundaries. In Process, Prolog first
 * finishes a bin left open by the previous chunk, ProcessFullBins then fills whole bins, and
 * Epilog opens a bin with any leftover samples and records how many more it needs. GetResult trims
 * the array to the bins filled, so it is called once, after the last Process.
 */
using RecordingLoaders;
using System;
using System.Runtime.CompilerServices;

namespace Perception.DataSrc.Core.Waveform
{
    internal class ReductionProcessor
    {
        private double[,] reducedSamples;
        /// <summary>
        /// The number of samples still needed to complete the bin at reducedIndex; 0 means no bin
        /// is open.
        /// </summary>
        private int samplesToReduceForCurrentBin;
        private int reducedIndex;
        private int reduction = 2;

        internal ReductionProcessor(double[,] reducedSamples, int reduction)
        {
            this.reducedSamples = reducedSamples;
            this.reduction = reduction;
        }

        private const int INDEX_MIN = 0;
        private const int INDEX_MAX = 1;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void CalculateMinMax(int startSample, int count, double[] samples)
        {
            int i = 0;
            int end = startSample + count;

            double min = reducedSamples[INDEX_MIN, reducedIndex];
            double max = reducedSamples[INDEX_MAX, reducedIndex];

            // The loop also stops at the end of the array, so a count that runs past it is cut
            // short. The else-if is enough because min never exceeds max.
            for (i = startSample; i < samples.Length && i < end; i++)
            {
                double value = samples[i];
                if (value < min)
                {
                    min = value;
                }
                else if (value > max)
                {
                    max = value;
                }
            }

            reducedSamples[INDEX_MIN, reducedIndex] = min;
            reducedSamples[INDEX_MAX, reducedIndex] = max;
        }

        private void Prolog(double[] samples, ref int nProcessed)
        {
            /* Handle remaining samples */
            if (samplesToReduceForCurrentBin == 0) return;

            // With reduction 4 and 2 samples still needed, a 5-sample chunk uses its first 2 here,
            // closes the bin and leaves 3 for the later steps.
            int count = Math.Min(samplesToReduceForCurrentBin, samples.Length);

            // This calculates the min/max
            CalculateMinMax(0, count, samples);
            samplesToReduceForCurrentBin -= count;

            if (samplesToReduceForCurrentBin == 0)
                reducedIndex++;

            nProcessed += count;
        }

        private void ProcessFullBins(double[] fUnreduced, ref int nProcessed)
        {
            // A 10-sample chunk with reduction 4 and nothing processed gives 2 full bins, covering
            // samples 0..3 and 4..7.
            int fullBins = (fUnreduced.Length - nProcessed) / reduction;

            for (int i = 0; i < fullBins; i++)
            {
                // Get the sample
                double sample = fUnreduced[nProcessed];
                // Each full bin is seeded with its first sample, so the bin never depends on stale
                // values in the array.
                reducedSamples[INDEX_MIN, reducedIndex] = sample;
                reducedSamples[INDEX_MAX, reducedIndex] = sample;

                // This calculates the min/max
                CalculateMinMax(nProcessed + 1, reduction - 1, fUnreduced);

                reducedIndex++;
                nProcessed += reduction;
            }
        }

        private void Epilog(double[] fUnreduced, int nProcessed)
        {
            int remaining = fUnreduced.Length - nProcessed;
            if (remaining > 0)
            {
                double sample = fUnreduced[nProcessed];
                reducedSamples[INDEX_MIN, reducedIndex] = sample;
                reducedSamples[INDEX_MAX, reducedIndex] = sample;

                CalculateMinMax(nProcessed + 1, remaining - 1, fUnreduced);

                // reducedIndex is not advanced here: the bin stays open until Prolog completes it
                // or GetResult counts it. With 2 leftovers and reduction 4, 2 more samples are
                // needed.
                samplesToReduceForCurrentBin = reduction - remaining;
            }
        }

        public double[,] GetResult()
        {
            int count = reducedSamples.Length / 2;
            // When every bin was filled, the caller's array is returned as it is.
            if (reducedIndex == (reducedSamples.Length / 2))
                return reducedSamples;

            // An open, partial bin still counts as a result column.
            reducedIndex += samplesToReduceForCurrentBin > 0 ? 1 : 0;
            var resize = new double[2, reducedIndex];
            // BlockCopy uses the row-major layout of the 2-D array: the min row takes the first
            // count doubles and the max row starts at byte count*8. With capacity 5 and 4 bins
            // used, 4 doubles are copied from offset 0 and 4 from offset 40.
            Buffer.BlockCopy(reducedSamples, 0, resize, 0, reducedIndex * sizeof(double));
            Buffer.BlockCopy(reducedSamples, count * sizeof(double), resize, reducedIndex * sizeof(double), reducedIndex * sizeof(double));
            return resize;
        }

        public void Process(double[] fUnreduced)
        {
            /* This processes the remaining samples */
            int nProcessed = 0;
            Prolog(fUnreduced, ref nProcessed);

            /* Process full bins one by one*/
            ProcessFullBins(fUnreduced, ref nProcessed);

            /* Process the residuals*/
            Epilog(fUnreduced, nProcessed);
        }
    }
}
