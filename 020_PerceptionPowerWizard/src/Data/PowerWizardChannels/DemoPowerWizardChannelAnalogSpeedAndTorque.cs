/*
 * Demo channel combining analog speed and torque by explicitly implementing both interfaces over
 * local fields. Values are stored and announced through the base class's NotifyPropertyChanged
 * without touching hardware. AutoRangeEnabled and Sensor share one field between the two
 * interfaces, while each quantity keeps its own Span and span list. SetSettings ignores its input
 * and GetAvailableSensors returns null.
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
   internal class DemoPowerWizardChannelAnalogSpeedAndTorque : DemoPowerWizardChannel, IPWAnalogSpeedChannel, IPWAnalogTorqueChannel
   {
      public DemoPowerWizardChannelAnalogSpeedAndTorque(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
         : base(owner, provider)
      { }

      /// <summary>
      /// A single flag serves both interfaces, so enabling auto-range for speed also enables it for
      /// torque.
      /// </summary>
      private bool _autoRangeEnabled;       
      private double _torqueSpan = 10;
      /// <summary>
      /// The default of 2 is not an entry of the speed list, and the setter accepts any value
      /// without checking the list.
      /// </summary>
      private double _speedSpan = 2;
      /// <summary>
      /// Returned as the same instance on every AvailableSpans read.
      /// </summary>
      private List<double> _availableTorqueSpans = new List<double> { 10, 20, 100 };
      private List<double> _availableSpeedSpans = new List<double> { 10, 20, 100 };
      private string _sensorName = string.Empty;

      bool IPWAnalogSpeedChannel.AutoRangeEnabled
      {
         get { return _autoRangeEnabled; }
         set
         {
            _autoRangeEnabled = value;
            // nameof yields just "AutoRangeEnabled", so both setters raise an identical property
            // name.
            NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.AutoRangeEnabled));
         }
      }

      bool IPWAnalogTorqueChannel.AutoRangeEnabled
      {
         get { return _autoRangeEnabled; }
         set
         {
            _autoRangeEnabled = value;
            NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.AutoRangeEnabled));
         }
      }

      double IPWAnalogSpeedChannel.Span
      {
         get { return _speedSpan; }
         set
         {
            _speedSpan = value;
            NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.Span));
         }
      }

      double IPWAnalogTorqueChannel.Span
      {
         get { return _torqueSpan; }
         set
         {
            _torqueSpan = value;
            NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.Span));
         }
      }

      IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans => _availableSpeedSpans;

      IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans => _availableTorqueSpans;

      /// <summary>
      /// Empty: all arguments are discarded.
      /// </summary>
      void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      IReadOnlyList<System.Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         // Null, not an empty list; callers must test for it.
         return null;
      }

      IReadOnlyList<System.Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         return null;
      }

      string IPWAnalogSpeedChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            // A culture-aware, case-sensitive compare; an identical name leaves the field alone
            // and raises no notification.
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            // The shared field makes the new name visible through the torque interface as well.
            _sensorName = value;

            NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.Sensor));
         }
      }

      string IPWAnalogTorqueChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            _sensorName = value;

            NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.Sensor));
         }
      }

      /// <summary>
      /// Auto-properties with separate backing; they raise no notification, and the Possible flags,
      /// never assigned, always read false.
      /// </summary>
      bool IPWAnalogSpeedChannel.InvertSpeed { get; set; }
      bool IPWAnalogSpeedChannel.InvertSpeedPossible { get; }

      bool IPWAnalogTorqueChannel.InvertTorque { get; set; }
      bool IPWAnalogTorqueChannel.InvertTorquePossible { get; }
   }
}
