using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for a current channel
  /// </summary>
  public interface IPWCurrentChannel : IPWChannel
  {
    #region Span

    /// <summary>
    /// Gets or sets the span
    /// </summary>
    double Span { get; set; }

    /// <summary>
    /// Gets the available span values
    /// </summary>
    IReadOnlyList<double> AvailableSpans { get; }

    #endregion Span

    #region Enabling, color & naming

    /// <summary>
    /// Set the  basic channel settings
    /// </summary>
    /// <param name="enabled">Element that is enabled?</param>
    /// <param name="name">New name for the element</param>
    /// <param name="units">New units for the element</param>
    /// <param name="color">New color for the element</param>
    void SetSettings(bool enabled, string name, string units, Color color);

    #endregion Enabling, color & naming

    #region Sensors

    /// <summary>
    /// Gets or sets the sensors for the given channel
    /// </summary>
    /// <returns>Name of the sensor we need to select</returns>
    string Sensor { get; set; }

    /// <summary>
    /// Returns a list of available sensors for a given channel type
    /// </summary>
    /// <param name="sensorRequirement">Requirement for the sensor channel selection</param>
    /// <returns>IReadOnlyList (System.Tuple<Name, Group>)string</returns>
    IReadOnlyList<System.Tuple<string, string>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);

    #endregion Sensors

    #region Gain

    /// <summary>
    /// Gets or sets if the Autorange should be enabled or not.
    /// </summary>
    bool AutoRangeEnabled { get; set; }
    #endregion Gain


    /// <summary>
    /// Gets or sets if the channel should invert the current in the output data
    /// </summary>
    bool InvertCurrent { get; set; }

    /// <summary>
    /// Gets if SetChannel(CurrentChannel) should be called.
    /// </summary>
    bool InvertCurrentPossible { get; }
  }
}
