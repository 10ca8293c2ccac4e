/*
 * Formula item whose expression sums three pairwise products, for example "u1 * i1 + u2 * i2 + u3
 * * i3". Inputs are taken in pairs 0 and 1, 2 and 3, 4 and 5. At least six inputs are required,
 * and any beyond six are ignored.
 */
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    class RTFDBPower3Phase: RTFDBDataProviderItem
    {
        public RTFDBPower3Phase( GHSRTFDBFormulaFactory parent,IPWFormulaInput[] inputs)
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
                    this.GetInputName(Inputs[1]),
                    " + ",
                    this.GetInputName(Inputs[2]),
                    " * ",
                    this.GetInputName(Inputs[3]),
                    " + ",
                    this.GetInputName(Inputs[4]),
                    " * ",
                    this.GetInputName(Inputs[5])
                    );
            }
        }

        #endregion
    }
}
