using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// Wraps another input and replaces the part of its expression after the last '.' with a new
    /// name.
    /// </summary>
    public class FormulaReplaceNameStringInput : IPWChannelFormulaInput
    {
        private IPWFormulaInput _value;
        private string _replaceWith;

        public FormulaReplaceNameStringInput(IPWFormulaInput value, string replaceWith)
        {
            _value = value;
            _replaceWith = replaceWith;
        }

        /// <summary>
        /// "a.b.c" with "x" gives "a.b.x"; text with no dot, such as "a", gets the name added,
        /// giving "a.x". A null expression throws.
        /// </summary>
        private string ReplaceLastPart(string expression, string replaceWith)
        {
            int lastIdx = expression.LastIndexOf(".");
            if (lastIdx >= 0)
                return expression.Substring(0, lastIdx) + "." + replaceWith;
            else
                return expression + "." + replaceWith;
        }

        /// <summary>
        /// Gets the real time expression.
        /// </summary>
        /// <value>
        /// The real time expression.
        /// </value>
        string IPWFormulaInput.RealTimeExpression => ReplaceLastPart(_value.RealTimeExpression, _replaceWith);

        /// <summary>
        /// Gets the post processing expression.
        /// </summary>
        /// <value>
        /// The post processing expression.
        /// </value>
        string IPWFormulaInput.PostProcessingExpression => ReplaceLastPart(_value.PostProcessingExpression, _replaceWith);

        /// <summary>
        /// Gets or sets the type of the signal.
        /// </summary>
        /// <value>
        /// The type of the signal.
        /// </value>
        PWSignalType IPWFormulaInput.SignalType
        {
            get;
            set;
        }

        public double Span { get; set; } = 10;

        public bool Invert { get; set; }

    }
}
