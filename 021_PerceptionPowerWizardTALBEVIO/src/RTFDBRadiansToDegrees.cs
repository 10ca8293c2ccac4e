/*
 * Formula item wrapping its first input in the function named by
 * RTRadiansToDegreesFunctionInfo.Name. Unlike the cosine item, there is no space before the
 * opening parenthesis, so input x gives "@name( x )".
 */
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBRadiansToDegrees: RTFDBDataProviderItem
    {
        public RTFDBRadiansToDegrees(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {

        }

        #region Overrriden Functions

        internal override string Expression
        {
            get
            {
                return string.Format("@{0}( {1} )",
                    RTRadiansToDegreesFunctionInfo.Name,
                    GetInputName(Inputs[0]));
            }
        }

        #endregion
    }
}
