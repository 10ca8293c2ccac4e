using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Formula
{
    /// <summary>
    /// FormulaLink is a IPWFormulaInput which can be dynamically changed to point to different expression
    /// </summary>
    internal class FormulaLink : PropertyChanged, IPWFormulaInput
    {
        /// <summary>
        /// The name is returned unchanged as both expressions, so whatever it names is resolved
        /// where the formula is evaluated.
        /// </summary>
        private string _linkedName;
        private PWSignalType _signalType = default;

        public FormulaLink(string linkedName)
        {
            _linkedName = linkedName;
        }

        string IPWFormulaInput.RealTimeExpression => _linkedName;
        string IPWFormulaInput.PostProcessingExpression => _linkedName;
        PWSignalType IPWFormulaInput.SignalType { get => _signalType; set => _signalType = value; }
    }
}
