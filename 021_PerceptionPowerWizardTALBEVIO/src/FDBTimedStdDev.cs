/*
 * Formula item for the timed standard deviation function: hands that function's name, the factory
 * and the inputs to FDBFunction.
 */
using Perception.FormulaDatabase.StandardFunctions;
using Perception.PowerWizard.Interfaces;
using PWInterfaces = Perception.PowerWizard.Interfaces;


namespace Perception.PowerWizard.TALBEVIO
{
    class FDBTimedStdDev : FDBFunction
    {
        public FDBTimedStdDev(GHSFDBFormulaFactory parent, IPWFormulaInput[] inputs)
          : base(TimedStdDevFunctionInfo.Name, parent, inputs)
        {}
    }
}
