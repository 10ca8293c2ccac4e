using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for a digital speed channel
  /// </summary>
  public interface IPWDigitalSpeedChannel : IPWChannel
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

    #region Reference mark
    /// <summary>
    /// Gets or sets if the channel should use the reference pulse to calculate phi or not
    /// </summary>
    bool UseReferencePulse { get; set; }

    /// <summary>
    /// Gets or sets if the channel should invert the reference pulse or not
    /// </summary>
    bool InvertReferencePulse { get; set; }

    /// <summary>
    /// Gets or sets the phi offset in mechanical degree - is used with the reference pulse
    /// </summary>
    double ReferencePulseAngleOffset { get; set; }
    #endregion Reference mark

    #region Invert Speed

    /// <summary>
    /// Gets the A pulse event bit channel
    /// </summary>
    IPWEventBitChannel A_Pulse_Channel { get; }

    /// <summary>
    /// Gets the B pulse event bit channel
    /// </summary>
    IPWEventBitChannel B_Pulse_Channel { get; }

    /// <summary>
    /// Gets the Ref pulse event bit channel
    /// </summary>
    IPWEventBitChannel Ref_Pulse_Channel { get; }

    /// <summary>
    /// Gets or sets if the channel should invert speed in the output data
    /// </summary>
    bool InvertSpeed { get; set; }

    /// <summary>
    /// Gets if SetChannel(DigitalSpeedChannel) should be called.
    /// </summary>
    bool InvertSpeedPossible { get; }
    #endregion Invert Speed


    #region MinimumPulseWidth

    /// <summary>
    /// Gets or sets the minimum pulse width
    /// </summary>
    PWMinimumPulseWidth MinimumPulseWidth { get; set; }
    #endregion MinimumPulseWidth
  }

}
