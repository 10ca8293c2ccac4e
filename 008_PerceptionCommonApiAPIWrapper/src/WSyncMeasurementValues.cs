using System;
using System.Linq;
using Hbm.Api.Common.Entities;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Hbm.Api.Common.Enums;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
	/// <summary>
	/// // CommonApi implementation of IMeasurementValues
	/// </summary>
    internal class WSyncMeasurementValues : WMeasurementValues
    {
        /// <summary>
        /// Converted to double once, so all time arithmetic below stays in double.
        /// </summary>
        double m_dSampleRate;

        public WSyncMeasurementValues(MeasurementValues values, decimal dSampleRate)
            : base(values)
        {
            m_dSampleRate = Decimal.ToDouble(dSampleRate);
        }

        /// <summary>
        /// CommonApi has no status for single samples. I assume that state is a measurement range property. So I assume that if state is OK
        /// all single samples are valid
        /// </summary>
        /// <param name="n"></param>
        public override bool SampleValid(int n)
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                // Each sample has its own state. With exactly one state, every index returns that
                // state's validity.
                if (n < m_States.Length || m_States.Length == 1)
                {
                    return (int)m_States[m_States.Length == 1 ? 0 : n] == (int)MeasurementValueState.Valid;
                }
                return false;
            }
        }
        
        public override double EndTime
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    // Time of the last sample, not one period after it. For example, start 2.0
                    // with 1000 samples at 500 gives 2.0 + 999 / 500 = 3.998.
                    return this.StartTime + (this.Count - 1) / m_dSampleRate;
                }
            }
        }
        
        public override double[] TimeStamps
        {
            get
			{ 
				using (var apiLock = APILockingHelper.Lock)
				{
					// Rebuilt only when the cached length differs from Count. A cached array of
					// the right length is returned unchanged.
					if (m_Timestamps.Length != this.Count)
					{
						// CommonApi uses synchron sample rate. Time stamps therfore must be calculated
						double[] res = new double[this.Count];
						double t0 = this.StartTime;

						for (int i = 0; i < this.Count; i++)
						{
							// For example, t0 = 10 at rate 100 gives 10.00, 10.01, 10.02, and so
							// on.
							res[i] = t0 + i / m_dSampleRate;
						}
						m_Timestamps = res;
					}

					return m_Timestamps;
				}
            }
        }
    }
}
