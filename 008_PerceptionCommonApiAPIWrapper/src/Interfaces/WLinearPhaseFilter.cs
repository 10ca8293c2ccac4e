/*
 * Describes a lowpass filter backed by the library's linear-phase filter. It fixes the type and
 * characteristic before handing the requested frequency to setDefaultFilterFrequency.
 */
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Wrapper implementation for the QuantumXLinearPhaseFilter class
    /// </summary>
    internal class WLinearPhaseFilter : WFilter, ILinearPhaseFilter
    {
        public WLinearPhaseFilter(decimal freq)
        {
            apiFilter = new Hbm.Api.Common.Entities.Filters.LinearPhaseFilter();
            m_Type = FilterTypes.LOWPASS;
            m_Characteristic = LowpassFilterCharacteristic.LinearPhase;
            setDefaultFilterFrequency(freq);
        }
    }
}
