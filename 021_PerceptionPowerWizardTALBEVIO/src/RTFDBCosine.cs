/*
 * Formula item whose expression is "@", then RTCosFunctionInfo.Name, then the first input's name
 * in spaced parentheses. For example, input x gives "@name ( x )". Any further inputs are ignored.
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCosine: RTFDBDataProviderItem
    {
        public RTFDBCosine(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            :base( parent, inputs)
        {

        }

        #region Overrriden Functions

        internal override string Expression
        {
            get
            {
                return string.Format("@{0} ( {1} )",
                    RTCosFunctionInfo.Name,
                    GetInputName(Inputs[0]));
            }
        }

        #endregion
    }
}
