using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// Passes raw text through unchanged as both expressions, so the text must already be a valid
    /// expression.
    /// </summary>
    public class FormulaStringInput : IPWChannelFormulaInput
    {
        private string _value;

        public FormulaStringInput(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Gets the real time expression.
        /// </summary>
        /// <value>
        /// The real time expression.
        /// </value>
        string IPWFormulaInput.RealTimeExpression => _value;

        /// <summary>
        /// Gets the post processing expression.
        /// </summary>
        /// <value>
        /// The post processing expression.
        /// </value>
        string IPWFormulaInput.PostProcessingExpression => _value;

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

        /// <summary>
        /// Span defaults to 10 and Invert to false until set.
        /// </summary>
        public double Span { get; set; } = 10;

        public bool Invert { get; set; }

    }
}
