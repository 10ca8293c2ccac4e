/*
 * Declares a voltage channel: a span picked from offered spans, and one call that sets enabled,
 * name, units and colour. It also has a sensor chosen from a list filtered by requirement,
 * auto-range, and voltage inversion with a possibility flag.
 */
using Perception.Core;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWVoltageChannel : IPWChannel
   {
      double Span { get; set; }
      IReadOnlyList<double> AvailableSpans { get; }

      void SetSettings(bool enabled, string name, string units, Color color);

      string Sensor { get; set; }
      IReadOnlyList<Tuple<string/*Id*/, string/*Name*/>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);

      bool AutoRangeEnabled { get; set; }

      bool InvertVoltage { get; set; }
      bool InvertVoltagePossible { get; }
   }
}
