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
            // chop up the array: the caller starts each worker one step (samples / processors)
            // after the one before, and the last worker also takes the remainder.
            int indexCount = samples.Length/System.Environment.ProcessorCount;
            if (start >= indexCount*(System.Environment.ProcessorCount - 1))
            {
                indexCount = samples.Length - start;
            }
            float[] data = new float[indexCount];
            // here we make a copy of the original sorce.
            unsafe
            {
                fixed (float* source_f = samples, data_f = data)
                {
                    float* points_f = data_f;
                    // Copies samples[start .. start+indexCount-1] to the front of data.
                    for (int _RDPWorkerStart = start; _RDPWorkerStart < start + indexCount; _RDPWorkerStart++)
                    {
                        *points_f = source_f[_RDPWorkerStart]; points_f++;
                    }
                }
            }
            // now we run it
            FilterUtils.DouglasPeuckerReduction(data, 0, indexCount-1, Tolerance, ref samplesToKeep);
            // the kept indices count from the start of the copy: make them indices into samples
            for (int i = 0; i < samplesToKeep.Count; i++)
            {
                samplesToKeep[i] += start;
            }
        }

    }
}
