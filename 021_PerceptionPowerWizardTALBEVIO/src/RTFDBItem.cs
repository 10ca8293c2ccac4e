using System.Drawing;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    /// <summary>
    /// Base of every operation of the real-time formula database: its inputs, its name and group,
    /// units, colour, storage and scaling, and its expression as a real-time formula line. An
    /// operation used as the input of another is named there by the name of its formula line, or,
    /// when it has none, given as its own expression in brackets.
    /// </summary>
    internal abstract class RTFDBItem : PropertyChanged, IPWFormulaOperation, IPWFormulaInput
    {
        private string _name;
        private string _groupName;
        private string _units;
        private double _scalingFactor = 1.0;
        private Color _color = Color.Black;
        private bool _storageEnabled;

        public RTFDBItem(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
        {
            Parent = parent;
            Inputs = inputs ?? new IPWFormulaInput[0];
        }

        public override string ToString()
        {
            return "RTFDBItem " + Name + ": " + Expression;
        }

        #region Expression

        internal abstract string Expression { get; }

        internal string GetInputName(IPWFormulaInput input)
        {
            IPWFormulaOperation operation = input as IPWFormulaOperation;
            if (operation != null)
            {
                // A deployed operation is named as its formula line is, which may have made the
                // name valid for the table.
                string deployedName = (operation as RTFDBDataProviderItem)?.Formula?.Name;
                if (!string.IsNullOrEmpty(deployedName))
                    return deployedName;
                if (!string.IsNullOrEmpty(operation.Name))
                    return operation.Name;
                return "( " + input.RealTimeExpression + " )";
            }
            return input?.RealTimeExpression;
        }

        /// <summary>
        /// Keeps an identifier built from name and group in step; called when either changes.
        /// </summary>
        protected virtual void UpdateID()
        {
        }

        #endregion

        #region Properties

        internal GHSRTFDBFormulaFactory Parent { get; private set; }

        internal IPWFormulaInput[] Inputs { get; private set; }

        /// <summary>
        /// The name of the formula line the operation is deployed to.
        /// </summary>
        internal string FormulaName => Name;

        internal string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                UpdateID();
                NotifyPropertyChanged(nameof(Name));
            }
        }

        internal string GroupName
        {
            get { return _groupName; }
            set
            {
                if (_groupName == value)
                    return;
                _groupName = value;
                UpdateID();
                NotifyPropertyChanged(nameof(GroupName));
            }
        }

        internal virtual string Units
        {
            get { return _units; }
            set { _units = value; }
        }

        internal virtual double ScalingFactor
        {
            get { return _scalingFactor; }
            set { _scalingFactor = value; }
        }

        internal PWSignalType SignalType { get; set; }

        #endregion

        #region IPWFormulaOperation

        string IPWFormulaOperation.Name { get => Name; set => Name = value; }
        string IPWFormulaOperation.Units { get => Units; set => Units = value; }
        Color IPWFormulaOperation.Color { get => _color; set => _color = value; }
        double IPWFormulaOperation.ScalingFactor { get => ScalingFactor; set => ScalingFactor = value; }
        bool IPWFormulaOperation.StorageEnabled { get => _storageEnabled; set => _storageEnabled = value; }
        string IPWFormulaOperation.GroupName { get => GroupName; set => GroupName = value; }
        IPWFormulaInput[] IPWFormulaOperation.Inputs => Inputs;

        #endregion

        #region IPWFormulaInput

        string IPWFormulaInput.RealTimeExpression => Expression;
        string IPWFormulaInput.PostProcessingExpression => string.Empty;
        PWSignalType IPWFormulaInput.SignalType { get => SignalType; set => SignalType = value; }

        #endregion
    }
}
