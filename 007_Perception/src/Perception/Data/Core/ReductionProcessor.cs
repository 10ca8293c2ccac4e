namespace Perception.Data.Core
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Perception.Data.Core.Interfaces;

    /// <summary>
    /// Data reduction utility for large arrays. High-resolution massive array data is reduced to a representation
    /// of maximal and minimal values for equidistant sample packets, used when plotting.
    /// This processor is built as a helper class to simplify reduction of large data volumes delivered in
    /// consecutive buffers, using primitive C# arrays.
    /// </summary>
    /// <remarks> DOES NOT PERFORM EXTRAPOLATION, thus storage array for result data is calculated leaving it possible to have 
    /// less actual number of bins filled in the calling engine.
    /// </remarks>
    internal class ReductionProcessor
    {
        /// <summary> 2D array row of minimum values </summary>
        private const int INDEX_MIN = 0;
        /// <summary> 2D array row of maximum values </summary>
        private const int INDEX_MAX = 1;

        /// <summary> A 2D array of two rows (min and max row), that is the pessimistic result size. </summary>
        double[,] reducedSamples;

        /// <summary> (Maintained during calculation) remaining unreduced samples that are going into current bin. Happens if number of samples does not match full bins specified by reduction, i.e. array length % reduction is != 0. Always &lt; reduction </summary>
        private int samplesToReduceForCurrentBin;

        /// <summary> (Maintained during calculation) index to data in result array (reducedSamples) </summary>
        private int reducedIndex;

        /// <summary> Number of unreduced samples from the source array that are necessary to produce a reduced sample. </summary>
        private int reduction = 2;

        /// <summary>
        /// The processor writes into reducedSamples directly, and its second dimension bounds the
        /// number of bins. Bin state carries over between Process calls, so one instance serves a
        /// single stream.
        /// </summary>
        internal ReductionProcessor(double[,] reducedSamples, int reduction)
        {
            this.reducedSamples = reducedSamples;
            this.reduction = reduction;
        }

        /// <summary>
        /// Find minimum and maximum values in specific part of an array
        /// </summary>
        /// <param name="startSample">Start of range.</param>
        /// <param name="count">Number of items to process for this reduced sample.</param>
        /// <param name="samples">The entire array or a portion containing the data points we need to process.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void CalculateMinMax(int startSample, int count, double[] samples)
        {
            int i = 0;
            int endSample = startSample + count; // startSample + count is index AFTER the last item to process

            // The seed comes from the current slot, so that slot must already hold a value of this
            // bin: either its first sample or the partial result left by a previous buffer.
            double cur_min = reducedSamples[INDEX_MIN, reducedIndex];
            double cur_max = reducedSamples[INDEX_MAX, reducedIndex];

            // The loop also stops at the array end, so a count that reaches past the buffer is cut
            // short.
            for (i = startSample; i < samples.Length && i < endSample; i++)
            {
                double val = samples[i];
                // An else-if is enough here: while min <= max, a value below the minimum cannot
                // also exceed the maximum.
                if (val < cur_min)
                {
                    cur_min = val;
                }
                else if (val > cur_max)
                {
                    cur_max = val;
                }
            }

            reducedSamples[INDEX_MIN, reducedIndex] = cur_min;
            reducedSamples[INDEX_MAX, reducedIndex] = cur_max;
        }

        /// <summary>
        /// Prolog finishes a bin left open by the previous buffer's Epilog before any full bins
        /// start, so a bin may span buffers. For example, with reduction 3 and buffers of 7 and 5
        /// samples, the first buffer leaves one sample open, Prolog takes two samples from the
        /// second, and one full bin follows.
        /// </summary>
        private void Prolog(double[] samples, ref int nProcessed)
        {
            if (samplesToReduceForCurrentBin == 0)
            {
                // Nothing to do
                return;
            }

            int Delta = Math.Min(samplesToReduceForCurrentBin, samples.Length);

            CalculateMinMax(0, Delta, samples);
            samplesToReduceForCurrentBin -= Delta;

            // If this buffer was too short, the bin stays open for the next buffer, and the later
            // steps find no samples left.
            if (samplesToReduceForCurrentBin == 0)
            {
                // Switch to next set of samples
                reducedIndex++;
            }

            nProcessed += Delta;
        }

        private void ProcessFullBins(double[] fUnreduced, ref int nProcessed)
        {
            // Calculate min/max per 'reduceFactor' samples

            // Loop over all the input array
            for (int remainingSamples = fUnreduced.Length - nProcessed,
                     fullBins = remainingSamples / reduction, // full bins are samples that can be exactly reduced, like 256K / 3 == 87381
                     bin = 0;
                 bin < fullBins;
                 bin++)
            {
                // Return first sample as min and max (first pass)

                double firstVal = fUnreduced[nProcessed];

                // The slot is reset to the bin's first sample, so the seed in CalculateMinMax
                // comes from this bin only.
                reducedSamples[INDEX_MIN, reducedIndex] = firstVal;
                reducedSamples[INDEX_MAX, reducedIndex] = firstVal;

                // Start samples processing from the 2nd item.
                // nProcessed is ALREADY PROCESSED: that's why pass count is reduction - 1, rather than just reduction

                // Calculate min and max for this reduced sample
                CalculateMinMax(nProcessed + 1, reduction - 1, fUnreduced);

                // Prepare for next round
                reducedIndex++;

                // This advances by a whole bin, including the first sample that was handled
                // outside CalculateMinMax.
                nProcessed += reduction;
            }

        }

        /// <summary>
        /// Epilog opens a partial bin from the leftover samples. reducedIndex is not advanced, so
        /// the next Prolog keeps filling the same slot.
        /// </summary>
        private void Epilog(double[] fUnreduced, int nProcessed)
        {
            int samplesLeft = fUnreduced.Length - nProcessed;

            if (samplesLeft > 0)
            {
                double firstVal = fUnreduced[nProcessed];

                reducedSamples[INDEX_MIN, reducedIndex] = firstVal;
                reducedSamples[INDEX_MAX, reducedIndex] = firstVal;

                // After this, samplesToReduceForCurrentBin lies between 1 and reduction - 1.
                CalculateMinMax(nProcessed + 1, samplesLeft - 1, fUnreduced);

                // There was not enough samples to fill a reduced sample

                // Remember how many samples we are missing to complete the last reduced sample
                samplesToReduceForCurrentBin = reduction - samplesLeft;
            }

        }

        /// <summary>
        /// Call this once, after the last Process, because it advances reducedIndex for a partial
        /// bin.
        /// </summary>
        public double[,] GetResult()
        {
            int samplesCountInPerSeries = reducedSamples.Length / 2;
            // Length counts both rows, so half of it is the bin capacity. A full array is returned
            // itself, not a copy.
            if (reducedIndex == reducedSamples.Length / 2)
            {
                // We finished perfectly!
                return reducedSamples;
            }

            if (samplesToReduceForCurrentBin > 0)
            {
                // The last reduced sample is only partially filled, count it as well
                reducedIndex++;
            }

            // We need to re-allocate new smaller array and copy content
            double[,] result = new double[2, reducedIndex];
            // The 2D array is stored row by row, so the min row starts at byte 0 and the max row
            // at capacity * 8 bytes. For example, with capacity 4 and 3 bins, bytes 0-23 go to
            // offset 0 and bytes 32-55 go to offset 24.
            Buffer.BlockCopy(reducedSamples, 0, result, 0, reducedIndex * sizeof(double));
            Buffer.BlockCopy(reducedSamples, samplesCountInPerSeries * sizeof(double), result, reducedIndex * sizeof(double), reducedIndex * sizeof(double));

            return result;
        }

        /// <summary>
        /// The order matters: Prolog closes the open bin, full bins follow, and Epilog leaves any
        /// remainder open. An empty array changes nothing.
        /// </summary>
        public void Process(double[] fUnreduced)
        {
            int nProcessed = 0;
            Prolog(fUnreduced, ref nProcessed);
            ProcessFullBins(fUnreduced, ref nProcessed);
            Epilog(fUnreduced, nProcessed);
        }

    }

}
