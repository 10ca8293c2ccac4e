using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>Representing a analog in filter settings</summary>
    public interface IFilter
    {
        /// <summary>
        /// Gets the cutoff frequency   
        /// </summary>
        decimal Frequency { get; }

        /// <summary>
        /// Gets the filter type
        /// </summary>
        FilterTypes Type { get; }

        /// <summary>
        /// Gets the filter characteristic
        /// </summary>
        LowpassFilterCharacteristic Characteristic { get; }
    }
}
