namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a Can Bus/Can FD Channel
    /// </summary>
    public interface ICanChannel : IChannel
    {
        /// <summary>
        /// Gets or sets the CanSensor
        /// </summary>
        ICanSensor CanSensor { get; set; }
        /// <summary>
        /// Gets or sets the enabled state for the CanChannel in DAQ (has to be set for all channels)
        /// </summary>
        bool IsActivated { get; set; }
    }
}
