/*
 * Demo channel that stands for one channel measuring speed, torque, voltage and current at once,
 * by explicitly implementing all four channel interfaces over a single set of local fields. Values
 * are only stored and announced through the base class's NotifyPropertyChanged; no hardware is
 * touched. AutoRangeEnabled and Sensor share one backing field across all four interfaces, so a
 * write through any interface is seen by the other three. Each quantity keeps its own Span.
 * SetSettings does nothing, GetAvailableSensors gives null, and the invert flags are plain
 * auto-properties that raise no notification.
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
   internal class DemoPowerWizardChannelAnalogElectricalAndMechanical : DemoPowerWizardChannel, IPWAnalogSpeedChannel, IPWAnalogTorqueChannel, IPWVoltageChannel, IPWCurrentChannel
   {
      /// <summary>
      /// Hands owner and provider straight to the base class; this class keeps no reference of its
      /// own to them.
      /// </summary>
      public DemoPowerWizardChannelAnalogElectricalAndMechanical(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
         : base(owner, provider)
      { }

      /// <summary>
      /// One flag backs AutoRangeEnabled on all four interfaces, so turning auto-range on for speed
      /// also turns it on for torque, voltage and current.
      /// </summary>
      private bool _autoRangeEnabled;       
      /// <summary>
      /// Starting span per quantity; the Span setters later overwrite these without checking them
      /// against any AvailableSpans list.
      /// </summary>
      private double _voltSpan = 10;
      private double _currentSpan = 2;
      private double _torqueSpan = 10;
      private double _speedSpan = 2;
      /// <summary>
      /// The speed and torque lists are held in fields and returned as the same instance on every
      /// read, unlike the voltage and current lists, which are built anew on each read.
      /// </summary>
      private List<double> _availableTorqueSpans = new List<double> { 10, 20, 100 };
      private List<double> _availableSpeedSpans = new List<double> { 10, 20, 100 };
      /// <summary>
      /// Shared by all four Sensor properties and starts empty rather than null.
      /// </summary>
      private string _sensorName = string.Empty;

      bool IPWAnalogSpeedChannel.AutoRangeEnabled
      {
         get { return _autoRangeEnabled; }
         set
         {
            _autoRangeEnabled = value;
            // nameof keeps only the last identifier, so all four AutoRangeEnabled setters raise
            // the same name "AutoRangeEnabled", and a listener cannot tell which interface changed
            // it.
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

      bool IPWVoltageChannel.AutoRangeEnabled
      {
         get { return _autoRangeEnabled; }
         set
         {
            _autoRangeEnabled = value;
            NotifyPropertyChanged(nameof(IPWVoltageChannel.AutoRangeEnabled));
         }
      }

      bool IPWCurrentChannel.AutoRangeEnabled
      {
         get { return _autoRangeEnabled; }
         set
         {
            _autoRangeEnabled = value;
            NotifyPropertyChanged(nameof(IPWCurrentChannel.AutoRangeEnabled));
         }
      }

      double IPWAnalogSpeedChannel.Span
      {
         get { return _speedSpan; }
         set
         {
            _speedSpan = value;
            // The new span is stored and announced as given; a value missing from AvailableSpans,
            // such as 3, is kept unchanged.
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
      /// Intentionally empty: every argument is dropped, so nothing set here can be read back
      /// through another member.
      /// </summary>
      void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      double IPWVoltageChannel.Span
      {
         get { return _voltSpan; }
         set
         {
            _voltSpan = value;
            NotifyPropertyChanged(nameof(IPWVoltageChannel.Span));
         }
      }

      /// <summary>
      /// A fresh 16-entry list in 1-2-5 steps from 0.01 to 1000 is built on every read, so two
      /// reads never return the same instance.
      /// </summary>
      IReadOnlyList<double> IPWVoltageChannel.AvailableSpans => new List<double> {0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000};

      double IPWCurrentChannel.Span
      {
         get { return _currentSpan; }
         set
         {
            _currentSpan = value;
            NotifyPropertyChanged(nameof(IPWCurrentChannel.Span));
         }
      }

      IReadOnlyList<double> IPWCurrentChannel.AvailableSpans => new List<double> {0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000};

      void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      IReadOnlyList<System.Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         // Returns null rather than an empty list, so callers must check for null before
         // iterating.
         return null;
      }

      IReadOnlyList<System.Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         return null;
      }

      IReadOnlyList<System.Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         return null;
      }

      IReadOnlyList<System.Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         return null;
      }

      string IPWAnalogSpeedChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            // string.Compare is case-sensitive and culture-aware; an equal name returns early with
            // no notification, while a change of case, such as "a" to "A", counts as a change and
            // raises one.
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            // The write reaches all four Sensor properties, because they all read this one field.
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

      string IPWVoltageChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            _sensorName = value;

            NotifyPropertyChanged(nameof(IPWVoltageChannel.Sensor));
         }
      }

      string IPWCurrentChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            _sensorName = value;

            NotifyPropertyChanged(nameof(IPWCurrentChannel.Sensor));
         }
      }

      /// <summary>
      /// Each auto-property has its own hidden backing field, so the four invert flags stay
      /// independent, and setting them raises no notification.
      /// </summary>
      bool IPWAnalogSpeedChannel.InvertSpeed { get; set; }
      /// <summary>
      /// Get-only with no initializer and no constructor assignment, so this reads false for the
      /// object's whole life.
      /// </summary>
      bool IPWAnalogSpeedChannel.InvertSpeedPossible { get; }

      bool IPWAnalogTorqueChannel.InvertTorque { get; set; }
      bool IPWAnalogTorqueChannel.InvertTorquePossible { get; }

      bool IPWCurrentChannel.InvertCurrent { get; set; }
      bool IPWVoltageChannel.InvertVoltage { get; set; }

      bool IPWCurrentChannel.InvertCurrentPossible { get; }
      bool IPWVoltageChannel.InvertVoltagePossible { get; }
   }
}
