/*
 * Wraps the library's NotSupportedFilter, reported with type UNKNOWN, no lowpass characteristic
 * and no frequency.
 */
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    internal class WNotSupportedFilter : WFilter, INotSupportedFilter
    {
        public WNotSupportedFilter()
        {
            apiFilter = new Hbm.Api.Common.Entities.Filters.NotSupportedFilter();
            m_Type = FilterTypes.UNKNOWN;
            m_Characteristic = LowpassFilterCharacteristic.No;
        }
    }
}
