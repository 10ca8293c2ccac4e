/*
 * Wraps a library Filter for the rest of the wrapper. Frequency reads and
 * setDefaultFilterFrequency writes are done under the shared API lock and logged. Type and
 * Characteristic only return protected fields, which this class never assigns, so they keep their
 * default values unless a derived type sets them.
 */
using Hbm.Api.Common.Entities.Filters;
using Hbm.Api.Common.Enums;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.CommonAPI.Enums;
using Perception.Win32;
using Perception.Win32.Helpers;
using System;

namespace Perception.CommonApi.APIWrapper
{
    internal class WFilter : IFilter
    {
        /// <summary>
        /// This internal field is also reachable directly from other classes in the assembly,
        /// bypassing the lock.
        /// </summary>
        internal Filter m_Filter;
        protected FilterTypes m_Type;
        protected LowpassFilterCharacteristic m_Characteristic;


        /// <summary>
        /// Coefficent used in filters. QuantumX hardware specifiction.
        /// </summary>
        public decimal Frequency
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = m_Filter.Frequency;
                    Logger.LogAPICall("GET: Filter.Frequency = ", value);
                    return value;
                }
            }
        }
        /// <summary>
        /// Assigning here replaces the filter that Frequency and setDefaultFilterFrequency act on;
        /// the swap is done without the API lock.
        /// </summary>
        public Filter apiFilter
        {
            get
            {
                return m_Filter;
            }
            set
            {
                m_Filter = value;
            }
        }

        public FilterTypes Type
        {
            get
            {
                return m_Type;
            }
        }

        public LowpassFilterCharacteristic Characteristic
        {
            get
            {
                return m_Characteristic;
            }
        }


        /// <summary>
        /// m_Filter must already be set, since the frequency is written straight onto it.
        /// </summary>
        internal void setDefaultFilterFrequency(decimal freq)
        {
            using (APILockingHelper.Lock)
            {
                m_Filter.Frequency = freq;
                Logger.LogAPICall("SET: Filter.Frequency = ", freq);
            }
        }
    }
}
