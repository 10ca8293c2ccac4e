namespace Perception
{
    using System;
    using System.Windows.Forms;

    using Core.Conversion;

    using Common.Helpers;

    using Properties;


    /// <summary>
    /// Script configuration dialog
    /// </summary>
    public partial class ChannelSpanConfigurationDialog : Form
    {
        #region Members

        /// <summary>Gets or sets the names of the available channels.</summary>
        private string[] _availableChannelNames;

        /// <summary>Gets or sets information if the recorder name of the channel should be visible.</summary>
        private bool _showRecorderName;

        /// <summary>Gets or sets information if the main frame name of the channel should be visible.</summary>
        private bool _showMainframeName;
        #endregion

        #region Constructor

        /// <summary>
        /// Standard constructor for this class.
        /// </summary>
        /// <param name="actionName">
        /// The name of the perform action.
        /// </param>
        public ChannelSpanConfigurationDialog(string actionName)
        {
            InitializeComponent();
            // Colors
            lblActionDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            lblActionDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);

            // This is null when there are no recorders or no channels. The button is then
            // disabled, so UpdateSelection never receives null, which it could not copy.
            _availableChannelNames = ChannelSpanHelper.GetChannelNames();
            if (_availableChannelNames == null)
            {
               btnChannelSelection.Enabled = false;
               return;
            }
            btnChannelSelection.Enabled = true;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the value of the Span.
        /// </summary>
        /// <value>
        /// The Span value.
        /// </value>
        public double Span
        {
            get { return GetSpanValue(); }
            // The unit argument is empty, so the text box holds only the number, which
            // GetSpanValue parses back.
            set { txtSpan.Text = FloatingPoint.ConvertDoubleToString(value, 2, ""); }
        }

        /// <summary>
        /// Gets or sets the channel names.
        /// </summary>
        /// <value>
        /// The channel names.
        /// </value>
        public string Channels
        {
            get { return txtChannels.Text; }
            set { txtChannels.Text = value; }
        }

        /// <summary>
        /// Gets or sets information if the recorder name will be show.
        /// </summary>
        /// <value>
        /// True if the recorder name will be show, otherwise False.
        /// </value>
        public bool ShowRecorderName
        {
            // These flags are only held here, to seed the selection dialog and to be read back by
            // the caller.
            get { return _showRecorderName; }
            set { _showRecorderName = value; }
        }

        /// <summary>
        /// Gets or sets information if the main frame name will be shown.
        /// </summary>
        /// <value>
        /// True if the main frame name will be shown, otherwise False.
        /// </value>
        public bool ShowMainframeName
        {
            get { return _showMainframeName; }
            set { _showMainframeName = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get the entered span-value as double.
        /// </summary>
        /// <returns>
        /// The converted span value.
        /// </returns>
        private double GetSpanValue()
        {
            // Empty text and a NaN parse result both give 0.0, so Span never returns NaN.
            if (string.IsNullOrEmpty(txtSpan.Text))
            {
                return 0.0;
            }
            double spanValue = FloatingPoint.ConvertStringToDouble(txtSpan.Text);
            if (double.IsNaN(spanValue))
            {
                spanValue = 0.0;
            }
            return spanValue;
        }

        /// <summary>
        /// Channel selection button was clicked.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Data of the event.
        /// </param>
        private void btnChannelSelection_Click(object sender, EventArgs e)
        {
            using (var dialog = new ChannelSpanChannelSelectionDialog())
            {
                // The flags are set before UpdateSelection, so their change handlers in the child
                // dialog skip reading the still-empty list.
                dialog.ShowRecorderName = _showRecorderName;
                dialog.ShowMainframeName = _showMainframeName;
                dialog.UpdateSelection(_availableChannelNames, Channels);
                // Channels and the flags change only on OK; cancelling leaves this dialog as it
                // was.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Channels = dialog.GetSelectedChannels();
                    _showRecorderName = dialog.ShowRecorderName;
                    _showMainframeName = dialog.ShowMainframeName;
                }
            }
        }
        #endregion

    }
}
