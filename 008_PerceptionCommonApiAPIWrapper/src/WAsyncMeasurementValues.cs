/*
 * Holds measurement values whose samples each carry their own state and timestamp, kept in the
 * base class's m_States and m_Timestamps arrays. Sample validity, the end time and the timestamp
 * array are all read from those arrays under the shared API lock.
 */
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Enums;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    class WAsyncMeasurementValues : WMeasurementValues
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WAsyncMeasurementValues(MeasurementValues values) : base(values) { }

        public override bool SampleValid(int n)
        {
            using (APILockingHelper.Lock)
            {
                // An index at or past the end of the states reads as invalid instead of throwing;
                // a negative index still throws.
                if (n < m_States.Length)
                {
                    return (m_States[n] == MeasurementValueState.Ok);
                }
                else
                {
                    return false;
                }
            }
        }

        public override double EndTime
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // The end time is the last sample's timestamp, at index Count - 1; with a
                    // Count of 0 the index is -1 and the array access throws.
                    return m_Timestamps[this.Count - 1];
                }
            }
        }

        public override double[] TimeStamps
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Returns the stored array itself, so a caller writing into it changes this
                    // object's timestamps.
                    return m_Timestamps;
                }
            }
        }
    }
}
