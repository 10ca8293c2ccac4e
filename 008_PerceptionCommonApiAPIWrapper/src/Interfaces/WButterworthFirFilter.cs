/*
 * Describes a lowpass filter backed by the library's ButterworthFir filter. The constructor fixes
 * the type and characteristic, then passes the requested frequency to setDefaultFilterFrequency in
 * WFilter.
 */
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Wrapper implementation for the QuantumXButterworthFirFilter class
    /// </summary>
    internal class WButterworthFirFilter : WFilter, IButterworthFirFilter
    {
        public WButterworthFirFilter(decimal freq)
        {
            apiFilter = new Hbm.Api.Common.Entities.Filters.ButterworthFirFilter();
            m_Type = FilterTypes.LOWPASS;
            m_Characteristic = LowpassFilterCharacteristic.ButterworthFir;
            setDefaultFilterFrequency(freq);
        }
    }
}
