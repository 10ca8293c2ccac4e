using System.Linq;
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// The CommonApi (and verion 2.0) natively supports a Bessel 2nd order filter.
    /// 
    /// The alternativ filter types are not supported therefore they are defined from the 2nd order filter in the base class.
    /// </summary>
    internal class WBesselFilter : WFilter, IBesselFilter
    {
        /// <summary>
        /// Maps to the API BesselFilter as a low-pass filter with Bessel characteristic. The base
        /// class handles the default frequency.
        /// </summary>
        public WBesselFilter(decimal freq)
        {
            apiFilter = new Hbm.Api.Common.Entities.Filters.BesselFilter();
            m_Type = FilterTypes.LOWPASS;
            m_Characteristic = LowpassFilterCharacteristic.Bessel;
            setDefaultFilterFrequency(freq);
        }
    }
}
