// Stand-in for the Hbm.Api device library (simulated QuantumX system): the block of values a signal received at the last DaqMeasurement.FillMeasurementValues.
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities
{
    public class MeasurementValues
    {
        internal MeasurementValues(double[] values, double[] timestamps, MeasurementValueState[] states, bool bufferOverrunOccurred)
        {
            Values = values;
            Timestamps = timestamps;
            States = states;
            UpdatedValueCount = values.Length;
            BufferOverrunOccurred = bufferOverrunOccurred;
        }

        public int UpdatedValueCount { get; private set; }

        public double[] Values { get; private set; }

        /// <summary>
        /// Seconds from the start of the measurement.
        /// </summary>
        public double[] Timestamps { get; private set; }

        public MeasurementValueState[] States { get; private set; }

        /// <summary>
        /// True when more values were due than the buffer holds; the oldest were dropped.
        /// </summary>
        public bool BufferOverrunOccurred { get; private set; }
    }
}
