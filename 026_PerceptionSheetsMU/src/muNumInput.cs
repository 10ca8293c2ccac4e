using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// This class contains the BelvoDex user control muNumInput
    /// </summary>
    public partial class muNumInput : UserControl
    {
        #region Delegates...
        /// <summary>
        /// Used for OnGetDefaultValue event
        /// </summary>
        /// <param name="defaultValue">The default value</param>
        public delegate void GetDefaultValueEventHandler(ref double defaultValue);
        #endregion

        /// <summary>
        /// Constructor for muNumInput
        /// </summary>
        public muNumInput()
        {
            InitializeComponent();
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Clearing the events drops subscriber references. _toolTip is disposed here because
            // it is outside the components container.
            onValueChanged = null;
            onGetDefaultValue = null;
            _toolTip?.Dispose();
            _toolTip = null;
        }

        #region Properties...

        private ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Determines the ToolTip shown when the mouse hovers over this user control
        /// </summary>
        [Description("Determines the ToolTip shown when the mouse hovers over this user control")]
        [Category("Custom")]
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(this); }
            set
            {
                _toolTip.SetToolTip(this, value);
                foreach (var c in Controls)
                    _toolTip.SetToolTip((Control)c, value);
            }
        }

        /// <summary>
        /// The delay interval in milliseconds before the 'TypingFinished' event is fired
        /// </summary>
        [System.ComponentModel.DefaultValue(1000)]
        [System.ComponentModel.Description("The delay interval in milliseconds before the 'TypingFinished' event is fired")]
        [System.ComponentModel.Category("Custom")]
        public int Delay
        {
            get { return txtInputValue.Delay; }
            set { txtInputValue.Delay = value; }
        }

        private string _unit = "";
        /// <summary>
        /// The unit of the input value
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The unit of the input value")]
        [System.ComponentModel.Category("Custom")]
        public string Unit
        {
            get { return _unit; }
            set
            {
                // Only the unit label changes; the entered text is reformatted with the new unit
                // only when its text next changes.
                _unit = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Return the value in the "Text" variable
        /// </summary>
        public override string Text
        {
            get { return txtInputValue.Text; }
            set
            {
                // This setter does not validate, so _isValidValue and the colors keep their
                // previous state until UpdateTextField runs.
                txtInputValue.Text = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// The name of the input variable
        /// </summary>
        [System.ComponentModel.DefaultValue("Var1")]
        [System.ComponentModel.Description("The name of the input variable")]
        [System.ComponentModel.Category("Custom")]
        public string VariableName
        {
            get { return lblInputLabel.Text; }
            set { lblInputLabel.Text = value; }
        }

        /// <summary>
        /// The double value
        /// </summary>
        [System.ComponentModel.DefaultValue(double.NaN)]
        [System.ComponentModel.Description("The double value")]
        [System.ComponentModel.Category("Custom")]
        public double DoubleValue
        {
            // Blank or whitespace text gives NaN.
            get { return GetDoubleValue(); }
            set
            {
                // Passing double.MinValue clears the field. Any other value is formatted with
                // Signif and Unit and raises onValueChanged if the text changed.
                SetDoubleValue(value);
                UpdateUI();
            }
        }

        /// <summary>
        /// Passed by ref to onGetDefaultValue on click, so a handler's value replaces this field
        /// permanently.
        /// </summary>
        private double _defaultValue = double.NaN;
        /// <summary>
        /// The default value
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Description("The default value")]
        [System.ComponentModel.Category("Custom")]
        public double DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Used as the digit count when entries are formatted.
        /// </summary>
        private int _signif = 10;
        /// <summary>
        /// Significant number of digits
        /// </summary>
        [System.ComponentModel.DefaultValue(10)]
        [System.ComponentModel.Description("Significant number of digits")]
        [System.ComponentModel.Category("Custom")]
        public int Signif
        {
            get { return _signif; }
            set { _signif = value; }
        }

        private Color _colorInvalidNumericalEntry = Color.Salmon;
        /// <summary>
        /// When the entry can not be converted to a numerical value
        /// </summary>
        [System.ComponentModel.Description("When the entry can not be converted to a numerical value")]
        [System.ComponentModel.Category("Custom")]
        public Color ColorInvalidNumericalEntry
        {
            get { return _colorInvalidNumericalEntry; }
            set
            {
                _colorInvalidNumericalEntry = value;
                UpdateUI();
            }
        }

        private Color _colorUnacceptedEntry = Color.LightYellow;
        /// <summary>
        /// When the entry is not accepted by the application
        /// </summary>
        [System.ComponentModel.Description("When the entry is not accepted by the application")]
        [System.ComponentModel.Category("Custom")]
        public Color ColorUnacceptedEntry
        {
            get { return _colorUnacceptedEntry; }
            set
            {
                _colorUnacceptedEntry = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// An application-level flag, independent of numeric validity. It only affects colors when
        /// the text is non-empty and numeric.
        /// </summary>
        private bool _acceptedEntry = true;
        /// <summary>
        /// When the entry is not accepted by the application
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("When the entry is not accepted by the application")]
        [System.ComponentModel.Category("Custom")]
        public bool AcceptedEntry
        {
            get { return _acceptedEntry; }
            set
            {
                _acceptedEntry = value;
                UpdateUI();
            }
        }

        private Color _colorUnacceptedEntryLabel = Color.Red;
        /// <summary>
        /// The color of the label when the entry is not accepted by the application
        /// </summary>
        [System.ComponentModel.Description("The color of the label when the entry is not accepted by the application")]
        [System.ComponentModel.Category("Custom")]
        public Color ColorUnacceptedEntryLabel
        {
            get { return _colorUnacceptedEntryLabel; }
            set
            {
                _colorUnacceptedEntryLabel = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// When true, the label turns ColorUnacceptedEntryLabel for a blank entry or an unaccepted
        /// one.
        /// </summary>
        private bool _markMissingInformation = false;
        /// <summary>
        /// Mark the missing information
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Mark the missing information")]
        [System.ComponentModel.Category("Custom")]
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set
            {
                _markMissingInformation = value;
                UpdateUI();
            }
        }

        private bool _showUnits = true;
        /// <summary>
        /// Show the units
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Show the units")]
        [System.ComponentModel.Category("Custom")]
        public bool ShowUnits
        {
            get { return _showUnits; }
            set
            {
                _showUnits = value;
                UpdateUI();
            }
        }

        private bool _showLabel = true;
        /// <summary>
        /// Show the label
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Show the label")]
        [System.ComponentModel.Category("Custom")]
        public bool ShowLabel
        {
            get { return _showLabel; }
            set
            {
                _showLabel = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Left location in pixels of the output value
        /// </summary>
        [System.ComponentModel.DefaultValue(63)]
        [System.ComponentModel.Description("Left location in pixels of the output value")]
        [System.ComponentModel.Category("Custom")]
        public int Left_OutputValue
        {
            get { return txtInputValue.Left; }
            set
            {
                // UpdateUI moves the unit label to sit 4 px right of the box, e.g. Left 63 and
                // Width 90 put it at 157.
                txtInputValue.Left = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Width in pixels of the output value
        /// </summary>
        [System.ComponentModel.DefaultValue(90)]
        [System.ComponentModel.Description("Width in pixels of the output value")]
        [System.ComponentModel.Category("Custom")]
        public int Width_OutputValue
        {
            get { return txtInputValue.Width; }
            set
            {
                txtInputValue.Width = value;
                UpdateUI();
            }
        }
        #endregion

        #region Public functions...
        /// <summary>
        /// Clear the entered value
        /// </summary>
        public void Clear()
        {
            // Neither validates nor recolors; the previous state stays until the next update.
            txtInputValue.Text = "";
        }

        /// <summary>
        /// Check if the input value is valid
        /// </summary>
        public bool IsValidEntry
        {
            get
            {
                // Blank returns false here even though a blank entry is stored as valid. For
                // non-blank text this getter may reformat the text and raise onValueChanged.
                if (txtInputValue.Text.Trim() == "")
                    return false;
                UpdateTextField();
                return _isValidValue;
            }
        }
        #endregion
    }
}
