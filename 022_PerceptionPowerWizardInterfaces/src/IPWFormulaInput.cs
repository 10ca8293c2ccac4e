/*
 * Describes a formula input by a real-time expression, a post-processing expression and a settable
 * PWSignalType.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWFormulaInput
   {
      string RealTimeExpression { get; }
      string PostProcessingExpression { get; }
      PWSignalType SignalType { get; set; }
   }
}
