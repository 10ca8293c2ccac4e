using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Provides all information of a channel configuration plugin such as its (hardware
  /// provider dependent) channel composition and a method to (re-)create a configuration
  /// setup to contain the configuration settings of the plugin
  /// </summary>
  public interface IPWConfigSetupInfo
  {
    #region Methods

    /// <summary>
    /// Creates a new configuration setup for this system
    /// </summary>
    /// <param name="measurementMethod">Power measurement method the users wants to use</param>
    /// <returns>The new configuration setup</returns>
    IPWConfigSetup CreateSetup(IPWMeasurementMethod measurementMethod);

    #endregion Methods

    #region Properties

    /// <summary>
    /// Gets a values indicating whether this instance is valid and can be used
    /// </summary>
    bool Valid { get; }

    /// <summary>
    /// Gets the name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the provider this configuration info is based on
    /// </summary>
    IPWHardwareManager Parent { get; }

    /// <summary>
    /// Gets the channels provided by the provider
    /// </summary>
    /// <remarks>Only for internal use!</remarks>
    IReadOnlyList<IPWChannel> Channels { get; }

    /// <summary>
    /// Returns a list of all available and not used channels
    /// </summary>
    /// <param name="channelType">Return free channel of the given type</param>
    /// <remarks>Only for internal use!</remarks>
    IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType);

    /// <summary>
    /// Sets the current channel for the given phase
    /// </summary>
    /// <param name="channel">Channel to use</param>
    /// <param name="phase">Phase the channel is used for</param>
    bool SetChannel(IPWCurrentChannel channel, int phase);

    /// <summary>
    /// Sets the voltage channel for the given phase
    /// </summary>
    /// <param name="channel">Channel to use</param>
    /// <param name="phase">Phase the channel is used for</param>
    bool SetChannel(IPWVoltageChannel channel, int phase);

    /// <summary>
    /// Sets the digital speed channel for the given phase
    /// </summary>
    /// <param name="channel">Channel to use</param>
    /// <param name="phase">Phase the channel is used for</param>
    bool SetChannel(IPWDigitalSpeedChannel channel, int phase);

    /// <summary>
    /// Sets the digital torque channel for the given phase
    /// </summary>
    /// <param name="channel">Channel to use</param>
    /// <param name="phase">Phase the channel is used for</param>
    bool SetChannel(IPWDigitalTorqueChannel channel, int phase);

    /// <summary>
    /// Sets the analog speed channel for the given phase
    /// </summary>
    /// <param name="channel">Channel to use</param>
    /// <param name="phase">Phase the channel is used for</param>
    bool SetChannel(IPWAnalogSpeedChannel channel, int phase);

    /// <summary>
    /// Sets the analog torque channel for the given phase
    /// </summary>
    /// <param name="channel">Channel to use</param>
    /// <param name="phase">Phase the channel is used for</param>
    bool SetChannel(IPWAnalogTorqueChannel channel, int phase);

    /// <summary>
    /// Gets the requirements for channels defined by this hardware setup
    /// </summary>
    IPWConfigurationSetupRequirements Requirements { get; }

    /// <summary>
    /// Re-hooks Analytic measurement point's channel to a corresponding channel of this configuration setup
    /// </summary>
    /// <param name="channelConfig">Identifiers to use to match old analytic measurement point to its channel (see update method below).</param>
    void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);

    /// <summary>
    /// Gets the channel type of a given channel from the current type
    /// </summary>
    /// <param name="channel">Channel to use</param>
    /// <returns>Resulting channel type</returns>
    PWChannelType GetChannelType(IPWChannel channel);

    #endregion Properties
  }
}
