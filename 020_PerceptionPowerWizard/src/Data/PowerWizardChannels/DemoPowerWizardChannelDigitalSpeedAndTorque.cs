/*
 * Demo channel for digital, pulse-based speed and torque, explicitly implementing both interfaces
 * over local fields and announcing each stored value through NotifyPropertyChanged. Span and
 * MinimumPulseWidth are kept per quantity, while Sensor shares one field across both interfaces.
 * The reference-pulse settings belong to speed, and the measuring time belongs to torque. The
 * pulse channel properties are fixed at null, SetSettings ignores its input and
 * GetAvailableSensors returns null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels {
   /// <summary>
   ///    <para>This class is only internal to support the demo data source and will never be shown to the user.</para>
   ///    <para>it does not provide actual implementations for most of the methods and only stores local values.</para>
   /// </summary>
   [ExcludeFromCodeCoverage]
   internal class DemoPowerWizardChannelDigitalSpeedAndTorque : DemoPowerWizardChannel, IPWDigitalSpeedChannel, IPWDigitalTorqueChannel
   {
      public DemoPowerWizardChannelDigitalSpeedAndTorque(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
         : base(owner, provider)
      { }

      /// <summary>
      /// Speed and torque hold separate pulse-width values, each starting at the enum's default
      /// value.
      /// </summary>
      private PWMinimumPulseWidth _speedMinimumPulseWidth;
      private PWMinimumPulseWidth _torqueMinimumPulseWidth;
      private bool _useReferencePulse;
      private bool _invertReferencePulse;
      /// <summary>
      /// Stored and returned as given, with no wrapping or range check on the angle.
      /// </summary>
      private double _referencePulseAngleOffset;
      private double _torqueSpan = 10;
      private double _speedSpan = 2;
      private List<double> _availableTorqueSpans = new List<double> { 10, 20, 100 };
      private List<double> _availableSpeedSpans = new List<double> { 10, 20, 100 };
      /// <summary>
      /// Offered through AvailableMeasuringTimes only; the MeasuringTime setter does not check
      /// against this list.
      /// </summary>
      private List<double> _availableMeasuringTimes = new List<double> { 0, 1, 5, 10, 50, 100 };
      /// <summary>
      /// Starts as NaN, which is not an entry of the list, so a caller reading before any set gets
      /// NaN and must not treat it as a listed choice.
      /// </summary>
      private double _measurementTime = double.NaN;
      private string _sensorName = string.Empty;

      double IPWDigitalSpeedChannel.Span
      {
         get { return _speedSpan; }
         set
         {
            _speedSpan = value;
            // nameof gives only "Span", so the speed and torque setters raise the same name.
            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.Span));
         }
      }

      double IPWDigitalTorqueChannel.Span
      {
         get { return _torqueSpan; }
         set
         {
            _torqueSpan = value;
            NotifyPropertyChanged(nameof(IPWDigitalTorqueChannel.Span));
         }
      }

      IReadOnlyList<double> IPWDigitalSpeedChannel.AvailableSpans => _availableSpeedSpans;

      IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableSpans => _availableTorqueSpans;

      void IPWDigitalSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      void IPWDigitalTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      /// <summary>
      /// Null rather than an empty list, for both quantities.
      /// </summary>
      IReadOnlyList<System.Tuple<string, string>> IPWDigitalSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         return null;
      }

      IReadOnlyList<System.Tuple<string, string>> IPWDigitalTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         return null;
      }

      string IPWDigitalSpeedChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            // A culture-aware, case-sensitive compare; an equal name skips the write and the
            // notification.
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            // Both Sensor properties read this field, so the change shows through the torque
            // interface too.
            _sensorName = value;

            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.Sensor));
         }
      }

      string IPWDigitalTorqueChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            _sensorName = value;

            NotifyPropertyChanged(nameof(IPWDigitalTorqueChannel.Sensor));
         }
      }

      /// <summary>
      /// These three reference-pulse properties exist only on the speed interface and raise their
      /// own names on change.
      /// </summary>
      bool IPWDigitalSpeedChannel.UseReferencePulse
      {
         get { return _useReferencePulse; }
         set
         {
            _useReferencePulse = value;
            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.UseReferencePulse));
         }
      }

      bool IPWDigitalSpeedChannel.InvertReferencePulse
      {
         get { return _invertReferencePulse; }
         set
         {
            _invertReferencePulse = value;
            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.InvertReferencePulse));
         }
      }

      double IPWDigitalSpeedChannel.ReferencePulseAngleOffset
      {
         get { return _referencePulseAngleOffset; }
         set
         {
            _referencePulseAngleOffset = value;
            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.ReferencePulseAngleOffset));
         }
      }

      /// <summary>
      /// Get-only and initialised to null, so every pulse channel reads null for the object's whole
      /// life.
      /// </summary>
      IPWEventBitChannel IPWDigitalSpeedChannel.A_Pulse_Channel { get; } = null;
      IPWEventBitChannel IPWDigitalSpeedChannel.B_Pulse_Channel { get; } = null;
      IPWEventBitChannel IPWDigitalSpeedChannel.Ref_Pulse_Channel { get; } = null;
      IPWEventBitChannel IPWDigitalTorqueChannel.Raw_Pulse_Channel { get; } = null;

      bool IPWDigitalSpeedChannel.InvertSpeed { get; set; }
      /// <summary>
      /// Never assigned, so both Possible flags read false; the Invert flags are plain
      /// auto-properties and raise no notification.
      /// </summary>
      bool IPWDigitalSpeedChannel.InvertSpeedPossible { get; }

      bool IPWDigitalTorqueChannel.InvertTorque { get; set; }
      bool IPWDigitalTorqueChannel.InvertTorquePossible { get; }

      PWMinimumPulseWidth IPWDigitalSpeedChannel.MinimumPulseWidth
      {
         get { return _speedMinimumPulseWidth; }
         set
         {
            _speedMinimumPulseWidth = value;
            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.MinimumPulseWidth));
         }
      }

      /// <summary>
      /// Independent of the speed value above, since it writes its own field.
      /// </summary>
      PWMinimumPulseWidth IPWDigitalTorqueChannel.MinimumPulseWidth
      {
         get { return _torqueMinimumPulseWidth; }
         set
         {
            _torqueMinimumPulseWidth = value;
            NotifyPropertyChanged(nameof(IPWDigitalTorqueChannel.MinimumPulseWidth));
         }
      }

      double IPWDigitalTorqueChannel.MeasuringTime
      {
         get { return _measurementTime; }
         set
         {
            _measurementTime = value;
            // Any double is accepted, NaN included, and the change is announced as
            // "MeasuringTime".
            NotifyPropertyChanged(nameof(IPWDigitalTorqueChannel.MeasuringTime));
         }
      }

      /// <summary>
      /// Returns the field's list instance each time, not a copy.
      /// </summary>
      IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableMeasuringTimes => _availableMeasuringTimes;
   }
}
