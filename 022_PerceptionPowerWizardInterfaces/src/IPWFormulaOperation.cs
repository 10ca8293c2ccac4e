/*
 * Describes one formula operation: a settable name, units, colour, scaling factor, storage switch
 * and group name, plus its array of IPWFormulaInput inputs.
 */
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWFormulaOperation
   {
      string Name { get; set; }
      string Units { get; set; }
      Color Color { get; set; }
      double ScalingFactor { get; set; }
      bool StorageEnabled { get; set; }
      string GroupName { get; set; }

      IPWFormulaInput[] Inputs { get; }
   }
}
