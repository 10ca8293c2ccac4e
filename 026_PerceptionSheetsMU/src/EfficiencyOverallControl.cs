/*
 * Computes and shows three efficiencies, DC to AC, AC to mechanical and DC to mechanical, each
 * held by a calculator paired with one results panel. The reset methods clear the two
 * calculator-panel pairs whose path involves the named quantity, and ShowEfficiencyResults runs
 * all three calculators and hands each one to its panel. The panels are recentred horizontally on
 * load, on resize and when the right border changes.
 */
using System;
using System.Windows.Forms;
using Perception;

namespace Perception.Sheets.MU
{
    public partial class EfficiencyOverallControl : UserControl
    {
        #region Fields
        private EfficiencyCalculatorAC_Mech _calculatorAC_Mech;
        private EfficiencyCalculatorDC_Mech _calculatorDC_Mech;
        private EfficiencyCalculatorDC_AC _calculatorDC_AC;
        #endregion

        #region Properties
        /// <summary>
        /// Returns the instance built in the constructor, which is the same one the reset and show
        /// methods act on.
        /// </summary>
        public EfficiencyCalculatorAC_Mech CalculatorAC_Mech
        {
            get { return _calculatorAC_Mech; }
        }
        public EfficiencyCalculatorDC_Mech CalculatorDC_Mech
        {
            get { return _calculatorDC_Mech; }
        }
        public EfficiencyCalculatorDC_AC CalculatorDC_AC
        {
            get { return _calculatorDC_AC; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clears DC to AC and AC to mechanical, the two paths that include AC, and leaves DC to
        /// mechanical as it was.
        /// </summary>
        public void ResetEfficiencyResultsAC()
        {
            _calculatorDC_AC.Reset();
            _calculatorAC_Mech.Reset();

            eff_DC_AC.Reset();
            eff_AC_MECH.Reset();
        }

        public void ResetEfficiencyResultsDC()
        {
            _calculatorDC_AC.Reset();
            _calculatorDC_Mech.Reset();

            eff_DC_AC.Reset();
            eff_DC_MECH.Reset();
        }

        /// <summary>
        /// Clears the two paths that end in mechanical power, while DC to AC keeps its results.
        /// </summary>
        public void ResetEfficiencyResultsMECH()
        {
            _calculatorAC_Mech.Reset();
            _calculatorDC_Mech.Reset();

            eff_AC_MECH.Reset();
            eff_DC_MECH.Reset();
        }

        public void ShowEfficiencyResults()
        {
            // For each calculator, SetParams comes before Execute, and the panel reads the results
            // only after Execute has run.
            CalculatorAC_Mech.SetParams();
            CalculatorAC_Mech.Execute();
            eff_AC_MECH.ShowResults(CalculatorAC_Mech);

            CalculatorDC_Mech.SetParams();
            CalculatorDC_Mech.Execute();
            eff_DC_MECH.ShowResults(CalculatorDC_Mech);

            CalculatorDC_AC.SetParams();
            CalculatorDC_AC.Execute();
            eff_DC_AC.ShowResults(CalculatorDC_AC);
        }
        #endregion      

        #region Constructor
        public EfficiencyOverallControl()
        {
            InitializeComponent();
            // Each calculator is created once here and never replaced, so its state lasts as long
            // as the control.
            _calculatorAC_Mech = new EfficiencyCalculatorAC_Mech();
            _calculatorDC_Mech = new EfficiencyCalculatorDC_Mech();
            _calculatorDC_AC = new EfficiencyCalculatorDC_AC();
        }
        #endregion

        #region Layout
        /// <summary>
        /// Guards UpdateUI against re-entry, so a Resize raised while the panels are being moved
        /// cannot start a nested layout pass.
        /// </summary>
        private bool _updateUIBusy = false;
        private int _rightBorderSize = 10;
        public int RightBorderSize
        {
            get { return _rightBorderSize; }
            // Setting the border repositions the panels at once rather than waiting for the next
            // resize.
            set { _rightBorderSize = value; UpdateUI(); }
        }

        private void UpdateUI()
        {
            if(_updateUIBusy) { return; }
            try
            {
                _updateUIBusy = true;
                // Width 843 and border 10 give w = 208. Panels 331 wide are then placed at Left
                // 43, 459 and 251. A narrow control gives negative Left values.
                int w = (this.Width - _rightBorderSize) / 4;

                //Horizontal positioning
                int l_ResultOutpu0 = w;
                int l_ResultOutput2 = 3 * w;
                // Midpoint of the other two centres (about 2 w), so DC to mechanical sits
                // between them. Only Left changes, and Top keeps the designer value.
                int l_ResultOutpu1 = (l_ResultOutput2 + l_ResultOutpu0) / 2;

                // Integer halving of the 331-pixel width gives 165, so each panel sits half a
                // pixel left of its true centre.
                eff_DC_AC.Left = l_ResultOutpu0 - eff_DC_AC.Width / 2;
                eff_AC_MECH.Left = l_ResultOutput2 - eff_AC_MECH.Width / 2;
                eff_DC_MECH.Left = l_ResultOutpu1 - eff_DC_MECH.Width / 2;

            }
            finally { _updateUIBusy = false; }
        }
        private void EfficiencyOverallControl_Resize(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Load positions the panels once before any resize, because the designer locations do not
        /// follow the computed layout.
        /// </summary>
        private void EfficiencyOverallControl_Load(object sender, EventArgs e)
        {
            UpdateUI();
        }
        #endregion



    }
}
