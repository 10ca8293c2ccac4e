using System.Linq;
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// The CommonApi (and verion 2.0) natively supports a Butterworth 2nd order filter.
    /// 
    /// The alternativ filter types are not supported therefore they are defined from the 2nd order filter in the base class.
    /// </summary>
    internal class WButterworthFilter : WFilter, IButterworthFilter
    {
        /// <summary>
        /// Maps to the API ButterworthFilter as a low-pass filter with Butterworth characteristic.
        /// The base class handles the default frequency.
        /// </summary>
        public WButterworthFilter(decimal freq)
        {
            apiFilter = new Hbm.Api.Common.Entities.Filters.ButterworthFilter();
            m_Type = FilterTypes.LOWPASS;
            m_Characteristic = LowpassFilterCharacteristic.Butterworth;
            setDefaultFilterFrequency(freq);
        }
    }
}
