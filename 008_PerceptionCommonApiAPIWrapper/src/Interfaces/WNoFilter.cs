/*
 * Describes the filter-off state: the type is OFF and there is no lowpass characteristic. Unlike
 * the other filters, no frequency is set.
 */
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Wrapper implementation for the NoFilter class
    /// </summary>
    internal class WNoFilter : WFilter, INoFilter
    {
        public WNoFilter()
        {
            apiFilter = new Hbm.Api.Common.Entities.Filters.NoFilter();
            m_Type = FilterTypes.OFF;
            m_Characteristic = LowpassFilterCharacteristic.No;
        }
    }
}
