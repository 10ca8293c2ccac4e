/*
 * Wraps a Calculate button, a progress bar, an optional details button and a result panel into one
 * control. Button clicks are passed to the host as the OnCalculationRequest and OnShowDetails
 * events. The host reports progress through ProgressChanged, or steps the bar down with
 * CountDownTick, and then hands a Calculator to ShowResults, which passes it to the embedded
 * result panel. Display settings such as MaxDecimalDigitsDisplayed and CalculationType are
 * forwarded to that result panel, and Reset clears both the results and the progress.
 */
using System;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// This class contains the user control muCalculatePanel
    /// </summary>
    public partial class muCalculatePanel : UserControl
    {
        /// <summary>
        /// Backing field for ShowDetailsButton; UpdateUI reads it to set the details button's
        /// visibility.
        /// </summary>
        private bool _showDetailsButton = false;

        /// <summary>
        /// Event handler for calculation request
        /// </summary>
        public event EventHandler OnCalculationRequest;

        /// <summary>
        /// Event handler
        /// </summary>
        public event EventHandler OnShowDetails;

        /// <summary>
        /// This class contains the user control muCalculatePanel
        /// </summary>
        public muCalculatePanel()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the details button starts hidden, because the
            // field starts false, whatever the designer set.
            UpdateUI();
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Drops all subscribers when the control is disposed, so the disposed control no
            // longer holds references to their handlers.
            OnCalculationRequest = null;
            OnShowDetails = null;
        }

        #region Properties...

        /// <summary>
        /// The maximum number of digits displayed
        /// </summary>
        [System.ComponentModel.DefaultValue(5)]
        [System.ComponentModel.Description("The maximum number of digits displayed")]
        [System.ComponentModel.Category("Custom")]
        public int MaxDecimalDigitsDisplayed
        {
            // The value is not kept here; it lives only in the embedded result panel.
            get { return muResultPanel1.MaxDecimalDigitsDisplayed; }
            set { muResultPanel1.MaxDecimalDigitsDisplayed = value; }
        }

        /// <summary>
        /// Maximum value of the progress-bar
        /// </summary>
        [System.ComponentModel.DefaultValue(100)]
        [System.ComponentModel.Description("Maximum value of the progress-bar")]
        [System.ComponentModel.Category("Custom")]
        public int ProgressBarMaximum
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        /// <summary>
        /// Minimum value of the progress-bar
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Description("Minimum value of the progress-bar")]
        [System.ComponentModel.Category("Custom")]
        public int ProgressBarMinimum
        {
            get { return progressBar.Minimum; }
            set { progressBar.Minimum = value; }
        }

        private CalculationType _calculationType = CalculationType.DC;
        /// <summary>
        /// Calculation type DC, AC or mechanical
        /// </summary>
        [System.ComponentModel.DefaultValue(CalculationType.DC)]
        [System.ComponentModel.Description("Calculation type DC, AC or mechanical")]
        [System.ComponentModel.Category("Custom")]
        public CalculationType CalculationType
        {
            get { return _calculationType; }
            set
            {
                // A local copy is kept for the getter and also pushed to the result panel, so the
                // two stay in step.
                _calculationType = value;
                muResultPanel1.CalculationType = value;
            }
        }

        /// <summary>
        /// Show details button
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Show details button")]
        [System.ComponentModel.Category("Custom")]
        public bool ShowDetailsButton
        {
            get { return _showDetailsButton; }
            set
            {
                _showDetailsButton = value;
                // UpdateUI applies the stored field, and the next line sets the same visibility
                // again.
                UpdateUI();
                btnShowDetails.Visible = value;
            }
        }
        #endregion

        #region Public functions...
        /// <summary>
        /// Reset the results
        /// </summary>
        public void Reset()
        {
            muResultPanel1.Reset();
            // Clears the bar's text, then moves it to Minimum, which hides the bar and empties its
            // tooltip.
            progressBar.ResetText();
            ProgressBarVisualisation(progressBar.Minimum);
        }

        /// <summary>
        /// Get the calculation results
        /// </summary>
        /// <param name="calculator"></param>
        public void ShowResults(Calculator calculator)
        {
            // All formatting of the results is done by the result panel.
            muResultPanel1.ShowResults(calculator);
        }

        /// <summary>
        /// Event handler for the progress bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="prgbrValue"></param>
        public void ProgressChanged(object sender, int prgbrValue)
        {
            // The value must lie within ProgressBarMinimum..ProgressBarMaximum, or setting it
            // throws.
            ProgressBarVisualisation(prgbrValue);
        }

#region Event handlers...

        private void btnCalculate_Click(object sender, EventArgs e)
        {
            // Passes the button as sender. With no subscriber, the click does nothing.
            OnCalculationRequest?.Invoke(sender, e);
        }

        #endregion

        #endregion

        #region Private functions...

        private void UpdateUI()
        {
            btnShowDetails.Visible = _showDetailsButton;
        }

        /// <summary>
        /// Maps a bar value to visibility and tooltip. At Minimum the bar is hidden with no
        /// tooltip, at Maximum it shows the completion text, and between them it shows the raw
        /// value plus " %" (42 gives "42 %"). That text reads as a percentage only with the default
        /// 0..100 range. If Minimum equals Maximum, the first branch wins.
        /// </summary>
        public void ProgressBarVisualisation(int prgbrValue)
        {
            // ProgressBar throws ArgumentOutOfRangeException for a value outside Minimum..Maximum.
            progressBar.Value = prgbrValue;
            string strHelp = "";
            if (progressBar.Value == progressBar.Minimum)
            {
                strHelp = "";
            }
            else if (progressBar.Value == progressBar.Maximum)
            {
                strHelp = "Calculation successfully completed!";
            }
            else
            {
                strHelp = progressBar.Value.ToString("0.") + " %";
            }
            // The bar is visible exactly when the tooltip text is not empty, that is, whenever the
            // value is above Minimum.
            progressBar.Visible = (strHelp != "" ? true : false);
            toolTip1.SetToolTip(progressBar, strHelp);
        }

        /// <summary>
        /// Steps the bar down by Step and reports whether the step fit. With Step 1 and Minimum 0,
        /// a value of 1 becomes 0 (bar hidden) and returns true. The next call finds -1 &lt; 0,
        /// pins the bar to Minimum and returns false.
        /// </summary>
        public bool CountDownTick()
        {
            if ((progressBar.Value - progressBar.Step) >= progressBar.Minimum)
            {
                ProgressBarVisualisation(progressBar.Value - progressBar.Step);
                return true;
            }
            else
            {
                ProgressBarVisualisation(progressBar.Minimum);
                return false;
            }
        }

        private void btnShowDetails_Click(object sender, EventArgs e)
        {
            OnShowDetails?.Invoke(sender, e);
        }
        #endregion
    }
}
