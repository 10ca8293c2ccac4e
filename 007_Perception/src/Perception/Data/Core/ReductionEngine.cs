namespace Perception.Data.Core 
{
    using Perception.Data.Core.Interfaces;

    /// <summary>
    /// The data source is passed to the ReductionProcessor, where reducedData
    /// is intially used as a working buffer, but it is returned as a cropped array having the size of
    /// the reduced plot. 
    /// The processor consumes the buffers delivered by the fetcher one after the other.
    /// </summary>
    public class ReductionEngine
    {
        /// <summary>
        /// ReduceData provide data reduction. It is assumed that that operation can be performed 
        /// on the fly, without storing unreduced data temporarily. 
        /// </summary>
        /// <param name="prefetcher">Data source for operation</param>
        /// <param name="ResultCount">Maximum number of output data points.</param>
        /// <param name="Reduction">Reduction factor: number of samples combined into one reduced point.</param>
        /// <param name="Data">Boxed double[2, ResultCount] array, containing reduced data. Callee is responsible to unbox and use data responsibly, as result values may be null or data length may be zero.</param>
        public static void ReduceData(ISampleBufferFetcher prefetcher,
                                      int ResultCount,
                                      int Reduction,
                                      out object Data
            )
        {
            // Data stays null when the source has no samples, when no bin can be produced, or when
            // no buffer delivers a sample.
            Data = null;

            // same as Data.Length 
            int maxDataPoints = prefetcher.NumberOfSamples;
            if (maxDataPoints <= 0)
            {
                return;
            }

            // This extra lines show what ResultCount would be if you were to reduce the entire data
            int binCount = (maxDataPoints - 1) / Reduction + 1;
            // binCount is samples / Reduction rounded up, so Reduction must be positive. For
            // example, 10 samples at Reduction 3 give 9 / 3 + 1 = 4 bins. ResultCount is clamped
            // to that count.
            if (ResultCount > binCount)
            {
                ResultCount = binCount;
            }


            // A zero or negative ResultCount from the caller ends here, with Data left null.
            if (ResultCount <= 0)
            {
                return;
            }

            // Reduce data in a streaming fashion processing the input buffer by buffer
            // while building the reducedData array in incremental amounts

            // Row 0 holds the minimum, row 1 the maximum of each reduced point.
            double[,] reducedData = new double[2, ResultCount];
            // This counts raw samples consumed, not reduced points; it only decides whether a
            // result is returned.
            int numberOfDataPointsToPlot = 0;

            // Create the reduction processor that will reduce the data
            ReductionProcessor prc = new ReductionProcessor(reducedData, Reduction);

            // A null or failed buffer ends the stream, and the bins reduced up to that point are
            // still returned.
            while (true)
            {
                ISampleBuffer buffer = prefetcher.GetNextBuffer();

                // Catch end conditions here
                if (buffer is null || buffer.Result != ProcessingResult.NoError)
                    break;

                double[] DataToProcess = buffer.Samples;

                // Pass it to the reduction processor
                prc.Process(DataToProcess);

                // Keep track of processed data in source data
                numberOfDataPointsToPlot += DataToProcess.Length;
            }

            // Return the array with reduced fData point calculated 
            if (numberOfDataPointsToPlot != 0)
            {
                // GetResult trims the array to the bins actually filled, counting a partially
                // filled last bin.
                Data = prc.GetResult();
            }
        }
    }
}
