/*
 * Formula item calling the function named by RTPowerLossFunctionInfo.Name, with inputs in the base
 * function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBPowerLoss:RTFDBFunction
    {
        public RTFDBPowerLoss(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTPowerLossFunctionInfo.Name, parent, inputs)
        {

        }
    }
}
