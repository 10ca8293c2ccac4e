using System.Collections.Generic;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// Runs one slice of a Douglas-Peucker reduction on its own thread; the caller sets start,
    /// Tolerance, samples and samplesToKeep before DoWork runs.
    /// </summary>
    public class RDPWorker
    {
        public int start;
        public double Tolerance;
        public volatile float[] samples;
        public List<int> samplesToKeep;

        public void DoWork()
        {
            // Perform work
            // chop up the array
            int indexCount = samples.Length/2;
            float[] data = new float[indexCount];
            // here we make a copy of the original sorce.
            unsafe
            {
                fixed (float* source_f = samples, data_f = data)
                {
                    float* points_f = data_f;
                    // Copies samples[start .. indexCount-1] to the front of data, so the tail of
                    // data past the copied count stays zero.
                    for (int _RDPWorkerStart = start; _RDPWorkerStart < indexCount; _RDPWorkerStart++)
                    {
                        *points_f = source_f[_RDPWorkerStart]; points_f++;
                    }
                }
            }
            // now we run it
            FilterUtils.DouglasPeuckerReduction(data, 0, indexCount-1, Tolerance, ref samplesToKeep);
        }

    }
}
