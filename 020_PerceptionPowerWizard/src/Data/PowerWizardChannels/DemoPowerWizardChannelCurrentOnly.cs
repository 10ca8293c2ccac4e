/*
 * Demo channel measuring current only, implementing IPWCurrentChannel over local fields whose
 * setters store the value and raise NotifyPropertyChanged. SetSettings does nothing and
 * GetAvailableSensors gives null, so no sensor list can be offered.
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
   internal class DemoPowerWizardChannelCurrentOnly : DemoPowerWizardChannel, IPWCurrentChannel
   {
      /// <summary>
      /// Private parameterless constructor; it passes null owner and provider to the base class.
      /// </summary>
      private DemoPowerWizardChannelCurrentOnly() 
         : base(null, null)
      { }

      public DemoPowerWizardChannelCurrentOnly(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
         : base(owner, provider)
      { }

      /// <summary>
      /// Auto-range, span and sensor each keep their own field here, since only one interface is
      /// implemented.
      /// </summary>
      private bool _autoRangeEnabled;
      private double _currentSpan = 2;
      private string _sensorName = string.Empty;

      bool IPWCurrentChannel.AutoRangeEnabled
      {
         get { return _autoRangeEnabled; }
         set
         {
            _autoRangeEnabled = value;
            NotifyPropertyChanged(nameof(IPWCurrentChannel.AutoRangeEnabled));
         }
      }

      double IPWCurrentChannel.Span
      {
         get { return _currentSpan; }
         set
         {
            _currentSpan = value;
            // Stored as given, with no check against AvailableSpans.
            NotifyPropertyChanged(nameof(IPWCurrentChannel.Span));
         }
      }

      /// <summary>
      /// A new 16-value list, 0.01 to 1000 in 1-2-5 steps, is created on each read.
      /// </summary>
      IReadOnlyList<double> IPWCurrentChannel.AvailableSpans => new List<double> {0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000};

      void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
      {
      }

      IReadOnlyList<System.Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
      {
         // Returns null instead of an empty list.
         return null;
      }

      string IPWCurrentChannel.Sensor
      {
         get { return _sensorName; }
         set
         {
            // An equal string under culture-aware, case-sensitive comparison ends the setter with
            // no notification.
            if (string.Compare(_sensorName, value) == 0)
            {
               return;
            }

            _sensorName = value;

            NotifyPropertyChanged(nameof(IPWCurrentChannel.Sensor));
         }
      }

      bool IPWCurrentChannel.InvertCurrent { get; set; }

      /// <summary>
      /// Never assigned, so it always reads false.
      /// </summary>
      bool IPWCurrentChannel.InvertCurrentPossible { get; }
   }
}
