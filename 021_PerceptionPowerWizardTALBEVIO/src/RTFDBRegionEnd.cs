/*
 * Closing marker item whose expression is "#endregion " followed by the first input's real-time
 * expression. It derives from RTFDBItem rather than the data provider base and leaves the ID
 * unchanged.
 */
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    class RTFDBRegionEnd: RTFDBItem
    {
        public RTFDBRegionEnd(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            :base( parent, inputs)
        {
        }

        #region Overrriden Functions

        internal override string Expression
        {
            get
            {
                return string.Concat("#endregion ", Inputs[0].RealTimeExpression);
            }
        }

        protected override void UpdateID()
        {
            // do nothing;
        }

        #endregion
    }
}
