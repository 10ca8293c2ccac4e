/*
 * Formula item whose expression is the fixed constant reference "System.Constants.Pi". Its inputs
 * are never read by the expression.
 */
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    class RTFDBPi: RTFDBDataProviderItem
    {
        public RTFDBPi(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {

        }

        #region Overrriden Functions

        internal override string Expression
        {
            get
            {
                return "System.Constants.Pi";
            }
        }

        #endregion
    }
}
