using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// A complete configuration setup containing all configuration settings as
  /// applied by the user in a PWConfigSetup plugin dialog. The object will contain
  /// all channels with their user defined settings that are to be serialized together
  /// inside the PoWi setup. After re-loading with IPWSetup.Open(...), these settings
  /// will be applied to new instances of the configuration setup object.
  /// </summary>
  public interface IPWConfigSetup : IPWConfigViaKeyValuePairs
  {
    #region Properties

    /// <summary>
    /// Get the IPWConfigSetupInfo object that created this setup
    /// </summary>
    IPWConfigSetupInfo ConfigSetupInfo { get; }

    /// <summary>
    /// Removed all channels from the setup
    /// </summary>
    void Cleanup();

    /// <summary>
    /// Returns all channels with IPWChannel.Selected == true.
    /// To select, call IPWChannel.SetEnabled(true/false).
    /// To get all channels of a channel config setup, like all unselected ones too, call IPWConfigSetupInfo.GetChannels
    /// </summary>
    /// <param name="channelType">Type of the channel to return</param>
    /// <returns>Returns the channels with IPWChannel.Selected == true</returns>
    IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType);

    /// <summary>
    /// Returns all channels with IPWChannel.Selected == true.
    /// To select, call IPWChannel.SetEnabled(true/false).
    /// To get all channels of a channel config setup, call IPWConfigSetupInfo.GetChannels
    /// </summary>
    /// <param name="channelType">Type of the channel to return</param>
    /// <param name="include_if_null">Will add a null or empty element if no channel is selected otherwise the returnd list is empty</param>
    /// <returns>Returns the channels with IPWChannel.Selected == true</returns>
    IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType, bool include_if_null);

    /// <summary>
    /// Returns all channels wit IPWChannel.Selected == true.
    /// To select, call IPWChannel.SetEnabled(true/false).
    /// To get all channels of a channel config setup, call IPWConfigSetupInfo.GetChannelFormulaInputs
    /// </summary>
    /// <param name="channelType">Type of the channel to return</param>
    /// <returns>Returns the channels with IPWChannel.Selected == true</returns>
    IReadOnlyList<IPWFormulaInput> GetChannelFormulaInputs(PWChannelType channelType);

    /// <summary>
    /// Gets the converter database for this setup
    /// </summary>
    /// <param name="rtfdb"></param>
    /// <returns></returns>
    IPWFormulaDatabase GetDatabase(bool rtfdb);

    /// <summary>
    /// Gets a value indicating whether this instance is valid and can be used for calculation
    /// </summary>
    bool Valid { get; }

    /// <summary>
    /// List of used optional formulas
    /// </summary>
    ReadOnlyObservableCollection<PWOptionalFormulas> OptionalFormulas { get; }

    #endregion Properties
  }
}
