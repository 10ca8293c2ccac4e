/*
 * Formula item whose expression is the product of its first two inputs, for example "u * i". At
 * least two inputs are required, and any extra inputs are ignored.
 */
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    class RTFDBPower1Phase: RTFDBDataProviderItem
    {
        public RTFDBPower1Phase(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {

        }

        #region Overrriden Functions

        internal override string Expression
        {
            get
            {
                return string.Concat(
                    this.GetInputName(Inputs[0]),
                    " * ",
                    this.GetInputName(Inputs[1])
                    );
            }
        }

        #endregion
    }
}
