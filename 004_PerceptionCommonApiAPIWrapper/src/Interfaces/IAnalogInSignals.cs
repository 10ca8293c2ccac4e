using System;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a colleciton of IAnalogInSignal objects
    /// </summary>
    public interface IAnalogInSignals : ISignals
    {
        /// <summary>
        /// Gets the analog in signal with the specified index
        /// </summary>
        /// <param name="index">the index</param>
        /// <returns>the analog in signal</returns>
        new IAnalogInSignal this[Int32 index] { get; }
    }
}
