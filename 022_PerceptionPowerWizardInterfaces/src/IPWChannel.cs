using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Common interface for all specialized channel elements. This interface allows to
  /// deal with generic channel objects, independent of their type.
  /// </summary>
  public interface IPWChannel
  {
    #region Basic Properties of  a Channel

    /// <summary>
    /// Gets the default name of this channeltype (non-localized English, treat as an internal identifier)
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the name the user chose for this channel 
    /// </summary>
    string UserName { get; }

    /// <summary>
    /// Gets the description text of this channeltype (non-localized English, subject to update)
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Gets the unique identification object for this channel object 
    /// </summary>
    IPWChannelID Identification { get; }

    /// <summary>
    /// Set all settings of this channel to defaults Called when this class is used for the first time and new mandatory settings were added or was cregted with IPWConfigSetupInfo.CreateChannel.
    ///                                              A channel is not automatically reset to defaults in all other cases and it is recommended that its clients use the approptiate property (e.g. 'Selected' for data routing) to determine if defaults should be set.
    /// </summary>
    void SetDefaultSettings();

    /// <summary>
    /// Indicates whether a channel supports some kind of capability and the supported value is greater or equal than the required value.
    /// </summary>
    /// <param name="capability">The capability that should be checked</param>
    /// <param name="requiredValue">The minimum required value</param>
    /// <returns>Returns true if the channel fullfils all the requirements. Otherwise false.</returns>
    bool SupportsCapability(PWCapsInt capability, int requiredValue);

    /// <summary>
    /// Indicates whether a channel supports some kind of capability and the supported value is greater or equal than the required value.
    /// </summary>
    /// <param name="capability">The capability that should be checked</param>
    /// <param name="requiredValue">The minimum required value</param>
    /// <returns>Returns true if the channel fullfils all the requirements. Otherwise false.</returns>
    bool SupportsCapability(PWCapsDouble capability, double requiredValue);

    /// <summary>
    /// Indicates whether a channel supports some kind of capability and the supported value is greater or equal than the required value.
    /// </summary>
    /// <param name="capability">The capability that should be checked</param>
    /// <param name="requiredValue">The minimum required value</param>
    /// <returns>Returns true if the channel fullfils all the requirements. Otherwise false.</returns>
    bool SupportsCapability(PWCapsBool capability, bool requiredValue);

    /// <summary>
    /// Indicates whether the current channel can used as replacement for an other given channel
    /// </summary>
    /// <param name="other">Channel that should be replaced</param>
    /// <returns>Returns true if the channel can be replaced</returns>
    bool CanCombineWith(IPWChannel other);

    /// <summary>
    /// Indicates whether the current channel is the logical combination of the current and the other channel
    /// </summary>
    /// <param name="other">Other channel to test</param>
    /// <returns>Returns true if the current channel is the logical combination</returns>
    bool IsLogicalCombinationWith(IPWChannel other);

    /// <summary>
    /// Gets the reference to the containing configuration setup of this channel The containing
    /// channelgroup WILL NOT BE SET until this setup has been validated for success (which in most cases means: after opening or
    /// re-applying the setup) using
    ///  IPWConfigSetup.ResolveChannelGroups(HardwareManager hwmgr)
    ///  or after this setup has been returned by an
    ///  IPWConfigSetupInfo.CreateSetup(...) or ConfigSetupDialogs
    /// </summary>
    IPWConfigSetup Setup { get; set; }

    /// <summary>
    /// Gets the reference to the hardware provider of this channel 
    /// </summary>
    IPWHardwareProvider Provider { get; }
    #endregion

    #region Sensors

    /// <summary>
    /// Gets the sensor for the channel
    /// </summary>
    string Sensor { get; }

    /// <summary>
    /// Returns a list of available sensors for a given channel type
    /// </summary>            
    /// <param name="channelType">Type of the channel</param>
    /// <param name="sensorRequirement">Requirement for the sensor channel selection</param>
    /// <returns>IReadOnlyList (System.Tuple<Name, Group>)string</returns>
    IReadOnlyList<System.Tuple<string, string>> GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement);
    #endregion

    #region Units

    /// <summary>
    /// Gets the unit for the channel
    /// </summary>
    string Units { get; }

    #endregion

    #region Filters

    /// <summary>
    /// Gets or sets the filter type
    /// </summary>
    PWFilterTypes FilterType { get; set; }

    /// <summary>
    /// Gets or sets the filter frequency
    /// </summary>
    double FilterFrequency { get; set; }

    /// <summary>
    /// Returns a list of available filter types
    /// </summary>
    IReadOnlyList<PWFilterTypes> AvailableFilterTypes { get; }

    /// <summary>
    /// Returns a list of available filter types
    /// </summary>
    IReadOnlyList<double> AvailableFilterFrequencies { get; }
    #endregion Filters

    #region Span values for digital channels (speed/torque) or analog speed channel
    /// <summary>
    /// Highest possible value of a channels span
    /// </summary>
    double HighestSpan { get; }

    /// <summary>
    /// Lowest possible value of a channels span
    /// </summary>
    double LowestSpan { get; }

    /// <summary>
    /// Span of a digital channel is only possible if both its channels are registered, check with this method.
    /// </summary>
    bool InUse { get; }
    #endregion
    /// <summary>
    /// Get the mainframe name this channel is called with
    /// </summary>
    string MainframeName { get; }

    /// <summary>
    /// Gets the reference to the channel grup data used for this channel 
    /// </summary>
    /// <remarks>The property shall only be called after some event like start measurement when the formulas where created and valid channel group exist</remarks>
    /// <example>Property 'ChannelGroupForFormulaCreation' of IPWMainMeterSetup : IPWSetup</example>
    IPWChannelGroup ChannelGroup { get; }
  }
}
