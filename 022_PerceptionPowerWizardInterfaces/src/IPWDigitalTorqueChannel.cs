using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for a digital torque channel
  /// </summary>
  public interface IPWDigitalTorqueChannel : IPWChannel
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
    /// Set the basic channel settings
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

    #region Torque channels
    /// <summary>
    /// Gets the Raw pulse event bit channel
    /// </summary>
    IPWEventBitChannel Raw_Pulse_Channel { get; }

    /// <summary>
    /// Gets or sets if the channel should invert the torque in the output data
    /// </summary>
    bool InvertTorque { get; set; }

    /// <summary>
    /// Gets if SetChannel(DigitalTorqueChannel) should be called.
    /// </summary>
    bool InvertTorquePossible { get; }
    #endregion Torque channels

    #region MinimumPulseWidth

    /// <summary>
    /// Gets or sets the minimum pulse width
    /// </summary>
    PWMinimumPulseWidth MinimumPulseWidth { get; set; }
    #endregion MinimumPulseWidth

    #region MeasuringTime

    /// <summary>
    /// Gets or sets the measuring time
    /// </summary>
    double MeasuringTime { get; set; }

    /// <summary>
    /// Gets the available measuring times available for this channel
    /// </summary>
    IReadOnlyList<double> AvailableMeasuringTimes { get; }
    #endregion MeasuringTime
  }
}
