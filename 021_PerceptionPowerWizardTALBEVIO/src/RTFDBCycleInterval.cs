/*
 * Formula item calling the function named by RTCycleIntervalInfo.Name, with only its first input
 * inside the parentheses.
 */
using System.Text;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.StandardFunctions;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBCycleInterval: RTFDBFunction
    {
        public RTFDBCycleInterval(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
                        : base(RTCycleIntervalInfo.Name, parent, inputs)
        {

        }

        #region override methods

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }

        internal override string Expression
        {
            get
            {
                StringBuilder expression = new StringBuilder();

                expression.Append("@");
                expression.Append(FunctionName);
                expression.Append(" ( ");
                expression.Append(GetInputName(Inputs[0]));
                expression.Append(" )"); 

                return expression.ToString();
            }
        }
        #endregion
    }
}
