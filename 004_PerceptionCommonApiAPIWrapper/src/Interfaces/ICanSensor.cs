using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a CAN Bus/CAN FD Sensor
    /// </summary>
    public interface ICanSensor : ISensor
    {
        /// <summary>
        /// gets the start bit
        /// </summary>
        uint StartBit { get; }
        /// <summary>
        /// gets the signal lenght
        /// </summary>
        uint SignalLenght { get; }
        /// <summary>
        /// gets the raw value format
        /// </summary>
        ERawValueFormat RawValueFormat { get; }
        /// <summary>
        /// gets the bit sequence
        /// </summary>
        EBitSequence BitSequence { get; }
        /// <summary>
        /// gets the min value of the physical quantity to be measured
        /// </summary>
        double Min { get; }
        /// <summary>
        /// gets the max value of the physical quantity to be measured
        /// </summary>
        double Max { get; }
        /// <summary>
        /// Gets or sets the identifier of the Message Object
        /// (Can-ID)
        /// </summary>
        int Identifier { get; set; }
    }
}
