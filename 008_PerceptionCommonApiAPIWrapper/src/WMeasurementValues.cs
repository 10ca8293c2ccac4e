/*
 * Takes a snapshot of one block of measurement values, so readers see fixed arrays instead of the
 * API object. The constructor copies values, timestamps and states up to the smaller of the
 * updated count and the value array length. It also records the overrun flag and takes the first
 * timestamp as the block's start time. Subclasses supply per-sample validity, the exposed
 * timestamps and the end time, with the protected m_Timestamps and m_States arrays available to
 * them. The public getters read the snapshot under the shared API lock.
 */
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Enums;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32;
using System;

namespace Perception.CommonApi.APIWrapper
{
    internal abstract class WMeasurementValues : IMeasurementValues
    {
        private int m_nSampleCount;
        private double[] m_Samples;
        private bool m_OverrunOccured;
        private double m_StartTime;
        protected double[] m_Timestamps;
        protected Hbm.Api.Common.Enums.MeasurementValueState[] m_States;
        Hbm.Api.Common.Entities.MeasurementValues _values;

        protected WMeasurementValues(Hbm.Api.Common.Entities.MeasurementValues values)
        {
            _values = values;

            try
            {
                // Reports, rather than stops on, a block whose updated count exceeds its value
                // array; the Min below then clamps the count.
                percLib32.PERC_ASSERT(values.UpdatedValueCount <= values.Values.Length, 
                    string.Format("Unexpected updatevaluecount: {0}. Less actual samples are available: {1}",
                        values.UpdatedValueCount.ToString(), 
                        values.Values.Length),
                    percLib32.PercSeverity.ASSERT_ALWAYS);
                int updatedValueCount = values.UpdatedValueCount;
                Logger.LogAPICall("GET: MeasurementValues.UpdatedValueCount = ", updatedValueCount);
                int values1Len = values.Values.Length;
                Logger.LogAPICall("GET: MeasurementValues.Values.Length = ", values1Len);
                // Example: UpdatedValueCount 100 with a 120-element Values array copies 100
                // samples, while 130 with 120 triggers the assert and copies 120.
                m_nSampleCount = Math.Min(updatedValueCount, values1Len);
                m_Samples = CopyArray(values.Values, m_nSampleCount);
                Logger.LogAPICall("GET: MeasurementValues.Values = ");
                // CopyArray also clamps to each source's own length, so a Timestamps or States
                // array shorter than the count gives a shorter copy than Values.
                m_Timestamps = CopyArray(values.Timestamps, m_nSampleCount);
                Logger.LogAPICall("GET: MeasurementValues.Timestamps = ");
                m_States = CopyArray(values.States, m_nSampleCount);
                Logger.LogAPICall("GET: MeasurementValues.States = ");
                m_OverrunOccured = values.BufferOverrunOccurred;
                Logger.LogAPICall("GET: MeasurementValues.BufferOverrunOccurred = ", m_OverrunOccured);

                //
                // time is supplied in the first sample in the set
                //
                if (m_nSampleCount > 0)
                {
                    m_StartTime = m_Timestamps[0];
                }
                else
                {
                    m_StartTime = 0;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so any field not yet assigned keeps its
                // default, such as a zero count or a null array.
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Leaves every field at its default: Count 0, StartTime 0, no overrun and null arrays.
        /// </summary>
        protected WMeasurementValues()
        {}

        public bool OverrunOccured
        {
            get
            {
                using (Win32.Helpers.APILockingHelper.Lock)
                {
                    return m_OverrunOccured;
                }
            }
        }

        public int Count
        {
            get
            {
                using (Win32.Helpers.APILockingHelper.Lock)
                {
                    return m_nSampleCount;
                }
            }
        }

        public double StartTime
        {
            get
            {
                using (Win32.Helpers.APILockingHelper.Lock)
                {
                    return m_StartTime;
                }
            }
        }

        public double[] Values
        {
            get
            {
                using (Win32.Helpers.APILockingHelper.Lock)
                {
                    return m_Samples;
                }
            }
        }

        /// <summary>
        /// Left to subclasses; n indexes the copied samples, of which there are Count.
        /// </summary>
        public abstract bool SampleValid(int n);

        public abstract double[] TimeStamps { get; }

        public abstract double EndTime
        {
            get;
        }

        private static T[] CopyArray<T>(T[] source, int nSampleCount)
        {
            // Clamping again keeps Array.Copy in range; for example, a source of length 50 with a
            // count of 100 allocates and copies 50 elements. A null source throws here, and the
            // constructor catches it.
            nSampleCount = Math.Min(source.Length, nSampleCount);
            T[] target = new T[nSampleCount];
            Array.Copy(source, target, nSampleCount);
            return target;
        }
    }
}
