using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Cycle detector that should be used for a user defined cycle detection
  /// </summary>
  public interface IPWCycleDetector : IPWCycleProvider, IPWConfigViaKeyValuePairs
  {
    /// <summary>
    /// Gets the channel used for detection
    /// </summary>
    IPWChannel Source { get; }

    /// <summary>
    /// Gets or sets the amount of cycles used for averaging the iteration time 
    /// </summary>
    /// <remarks>Between 2.0 and 50.0</remarks>
    double Cycles { get; set; }

    /// <summary>
    /// Gets or sets the trigger level in % of span (0-100%)
    /// </summary>
    double Level { get; set; }

    /// <summary>
    /// Gets or sets the hysteresis lookup configuration
    /// </summary>
    bool UseHysteresisDynamic { get; set; }

    /// <summary>
    /// Gets or sets the static hysteresis as value
    /// </summary>
    /// <remarks>Between 0.0 and Channel Span</remarks>
    double HysteresisStatic { get; set; }

    /// <summary>
    /// Gets or sets the hysteresis in % (0-100%) if <see cref="UseHysteresisDynamic"/> is set to true
    /// </summary>
    double HysteresisDynamic { get; set; }

    /// <summary>
    /// Gets or sets if the maximum fundamental frequency should be limited or not
    /// </summary>
    bool MaxFundamentalFreq_Enabled { get; set; }

    /// <summary>
    /// Gets or sets the maximum fundamental frequency
    /// </summary>
    /// <remarks>Required if <see cref="MaxFundamentalFreq_Enabled"/> is 'true'</remarks>
    double MaxFundamentalFreq { get; set; }

    /// <summary>
    /// Gets or sets if cycle cancellation should be enabled or not
    /// </summary>
    bool Timeout { get; set; }

    /// <summary>
    /// Re-hooks Analytic measurement point's channel to a corresponding channel of the given configuration setup
    /// </summary>
    /// <param name="channelConfig">Identifiers to use to match old analytic measurement point to its channel (see update method below).</param>
    void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);
  }
}
