/*
 * Base for formula items that call a named function. The expression is "@", the name, then the
 * input names in parentheses separated by " ; ".
 */
using System.Text;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBFunction: RTFDBDataProviderItem
    {
        public RTFDBFunction(string functionName, GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            :base(parent, inputs)
        {
            this.FunctionName = functionName;
        }

        #region Overrriden Functions

        /// <summary>
        /// Set only by the constructor; each subclass here passes a name taken from a function info
        /// class.
        /// </summary>
        internal string FunctionName { get; private set; }

        internal override string Expression
        {
            get
            {
                StringBuilder expression = new StringBuilder();
                expression.Append("@");
                expression.Append(FunctionName);
                expression.Append(" ( ");
                // Inputs[0] is read unconditionally, so at least one input is required. For
                // example, a name F with inputs a and b gives "@F ( a ; b )".
                expression.Append(GetInputName(Inputs[0]));
                for (int i = 1; i < Inputs.Length; i++)
                {
                    expression.Append(" ; ");
                    expression.Append(GetInputName(Inputs[i]));
                }

                expression.Append(" )");

                return expression.ToString();
            }
        }

        #endregion
    }
}
