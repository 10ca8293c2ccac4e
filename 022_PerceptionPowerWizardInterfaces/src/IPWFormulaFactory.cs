/*
 * Creates formula operations by PWFormulas type from any number of inputs, reports per type
 * whether it is supported, and exposes IsRTFDB.
 */
using Perception.Core;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWFormulaFactory
   {
      bool OperationSupported(PWFormulas type);
      IPWFormulaOperation CreateOperation(PWFormulas type, params IPWFormulaInput[] inputs);
      bool IsRTFDB { get; }
   }
}
