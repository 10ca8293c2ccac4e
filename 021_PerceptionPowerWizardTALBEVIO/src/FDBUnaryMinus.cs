/*
 * Formula item that negates one input: its expression is "- " followed by the name of the first
 * input.
 */
using PWInterfaces = Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
  class FDBUnaryMinus : FDBItem
  {
    public FDBUnaryMinus(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
      : base(parent, inputs)
    {}

    /// <summary>
    /// Only Inputs[0] is read, so the item needs at least one input.
    /// </summary>
    internal override string Expression => "- " + GetInputName(this.Inputs[0]);
  }
}
