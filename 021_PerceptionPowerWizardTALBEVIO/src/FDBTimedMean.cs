/*
 * Formula item for the timed mean function: hands that function's name, the factory and the inputs
 * to FDBFunction.
 */
using Perception.FormulaDatabase.StandardFunctions;
using Perception.PowerWizard.Interfaces;
using PWInterfaces = Perception.PowerWizard.Interfaces;


namespace Perception.PowerWizard.TALBEVIO
{
    class FDBTimedMean : FDBFunction
    {
        public FDBTimedMean(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
          : base(TimedMeanFunctionInfo.Name, parent, inputs)
        {}
    }
}
