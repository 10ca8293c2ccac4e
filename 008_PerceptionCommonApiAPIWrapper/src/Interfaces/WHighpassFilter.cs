using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// The CommonApi (and verion 2.0) natively supports a high-pass filter.
    /// </summary>
    internal class WHighpassFilter : WFilter, IHighpassFilter
    {
        /// <summary>
        /// A high-pass filter keeps the Defaul characteristic, because that enum describes low-pass
        /// shapes.
        /// </summary>
        public WHighpassFilter(decimal freq)
        {
            apiFilter = new Hbm.Api.Common.Entities.Filters.HighpassFilter();
            m_Type = FilterTypes.HIGHPASS;
            m_Characteristic = LowpassFilterCharacteristic.No;
            setDefaultFilterFrequency(freq);
        }
    }
}
