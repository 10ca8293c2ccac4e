using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a connector
    /// </summary>
    public interface IConnector
    {
        /// <summary>
        /// Obtain the channel by index
        /// </summary>
        /// <param name="index">the index of the channel</param>
        /// <returns>the channel</returns>
        IChannel GetChannel(int index);

        /// <summary>
        /// Obtain the analog in channel by index
        /// </summary>
        /// <param name="index">the index of the channel</param>
        /// <returns>the analog in channel</returns>
        IAnalogInChannel GetAnalogInChannel(int index);

        /// <summary>
        /// Obtain the CAN bus/CAN FD channel by index
        /// </summary>
        /// <param name="index">the index of the channel</param>
        /// <returns>the CAN bus/CAN FD channel</returns>
        ICanChannel GetCanChannel(int index);

        /// <summary>
        /// Gets the number of channel
        /// </summary>
        int ChannelCount { get; }

        /// <summary>
        /// Sets or gets the type of an optional connector
        /// or resets it to EAdditionalConnectorTypes.OFF
        /// </summary>
        EAdditionalConnectorTypes ActiveType { set; get; }

        /// <summary>
        /// Checks if this connector is an analog in connector
        /// </summary>
        /// <returns>true if it is an analog in connector</returns>
        bool isAnalogInConnector();
    }
}
