using Perception.PowerWizard.Interfaces;
using System.Globalization;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// FormulaNumericalInput implements IPWFormulaInput and contains a numerical value
    /// </summary>
    internal class FormulaNumericalInput : IPWFormulaInput, IPWUpdateValue
    {
        /// <summary>
        /// Stored as double even for int and long input; long values beyond 2^53 can lose
        /// precision, e.g. 9007199254740993 becomes 9007199254740992.
        /// </summary>
        private double _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaNumericalInput"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public FormulaNumericalInput(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaNumericalInput"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public FormulaNumericalInput(int value)
        {
            _value = value;
        }

        public FormulaNumericalInput(long value)
        {
            _value = value;
        }

        /// <summary>
        /// Gets the real time expression.
        /// </summary>
        /// <value>
        /// The real time expression.
        /// </value>
        string IPWFormulaInput.RealTimeExpression => _value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets the post processing expression.
        /// </summary>
        /// <value>
        /// The post processing expression.
        /// </value>
        string IPWFormulaInput.PostProcessingExpression => _value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets or sets the type of the signal.
        /// </summary>
        /// <value>
        /// The type of the signal.
        /// </value>
        PWSignalType IPWFormulaInput.SignalType
        {
            // This is not used on numerical inputs
            get;
            set;
        }

        /// <summary>
        /// Updates the input value with the specified value.
        /// We don't make this particularly usable to external code because we DON'T want to change the value that often
        /// It's really just for the internal Power Wizard code
        /// </summary>
        /// <param name="value">The value.</param>
        void IPWUpdateValue.Update(double value)
        {
            // Both expressions are built from this field each time they are read, so an update
            // shows in the next expression read.
            _value = value;
        }
    }
}
