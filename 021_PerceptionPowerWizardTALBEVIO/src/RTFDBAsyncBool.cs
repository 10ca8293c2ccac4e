/*
 * Formula item whose expression calls the function named by RTToAsyncBooleanFunctionInfo.Name,
 * using the base function format.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBAsyncBool: RTFDBFunction
    {
        public RTFDBAsyncBool(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
			         : base(RTToAsyncBooleanFunctionInfo.Name, parent, inputs)
		{

		}
    }
}
