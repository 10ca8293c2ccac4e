/*
 * Extends a signal with its filter settings, read through Filter and changed through setFilter,
 * plus a separate frequency setter.
 */
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>Representing an analog in signal</summary>
    public interface IAnalogInSignal : ISignal
    {
        IFilter Filter { get; }

        void setFilter(LowpassFilterCharacteristic characteristic, decimal freq);
        void setFrequency(decimal freq);
    }
}
