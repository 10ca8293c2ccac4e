using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a channel
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// Gets the signals
        /// </summary>
        ISignals Signals { get; }

        /// <summary>
        /// Gets the count of signals
        /// </summary>
        int SignalCount { get; }

        /// <summary>
        /// Gets whether the channel is synchronous
        /// </summary>
        bool IsSynchronous { get; }

        /// <summary>
        /// Gets whether a channel is activated for daq
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets or sets the channel name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the TEDSUsageMode of the channel
        /// </summary>
        ETedsUsageMode TEDSUsageMode { get; set; }

        /// <summary>
        /// Gets the Scaling Unit of the channel
        /// </summary>
        string Unit { get; }
    }
}
