/*
 * Configures a three-axis setpoint map. Each axis has a data provider, a fixed minimum and
 * maximum, and a flag for using them; there is also an iso-line interval and a switch for showing
 * points.
 */
using Perception.Core;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWSetpointMapSetup
   {
      IPWDataProvider XDataProvider { get; set; }
      IPWDataProvider YDataProvider { get; set; }
      IPWDataProvider ZDataProvider { get; set; }
      double FixedXMin { get; set; }
      double FixedXMax { get; set; }
      double FixedYMin { get; set; }
      double FixedYMax { get; set; }
      double FixedZMin { get; set; }
      double FixedZMax { get; set; }
      bool UseFixedXValues { get; set; }
      bool UseFixedYValues { get; set; }
      bool UseFixedZValues { get; set; }
      int IsoLineInterval { get; set; }
      bool ShowPoints { get; set; }
   }
}
