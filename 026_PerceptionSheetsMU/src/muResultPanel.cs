/*
 * Groups four result displays for power, its range, and its absolute and relative uncertainty,
 * filled from a Calculator. Reset sets all four to NaN, shown as dashes, and replaces their
 * tooltips with descriptions naming the calculation type. ShowResults writes the calculator's
 * values and appends the unrounded value and a timestamp to each tooltip. Appending skips only
 * exact repeats, so tooltips grow with every ShowResults call until the next Reset replaces them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public class muResultPanel : UserControl
    {
        /// <summary>
        /// Read only by Reset, so changing CalculationType leaves the tooltips unchanged until
        /// Reset runs.
        /// </summary>
        private CalculationType _calculationType = CalculationType.DC;

        private IContainer components;
        private muResultOutput murP;
        private muResultOutput murPRange;
        private muResultOutput murUncertaintyAbsolute;
        private muResultOutput murUncertaintyRelative;

        public muResultPanel()
        {
            InitializeComponent();
        }

        [DefaultValue(5),
        Description("The maximum number of digits displayed"),
        Category("Custom")]
        public int MaxDecimalDigitsDisplayed
        {
            // Sets all four displays; the getter reports murP's value only.
            set
            {
                murP.MaxDecimalDigitsDisplayed = value;
                murPRange.MaxDecimalDigitsDisplayed = value;
                murUncertaintyAbsolute.MaxDecimalDigitsDisplayed = value;
                murUncertaintyRelative.MaxDecimalDigitsDisplayed = value;
            }
            get
            {
                return murP.MaxDecimalDigitsDisplayed;
            }
        }

        public CalculationType CalculationType
        {
            get { return _calculationType; }
            set { _calculationType = value; }
        }

        /// <summary>
        /// Reset the results
        /// </summary>
        public void Reset()
        {
            var calcType = MUHelper.GetCalculationTypeAsString(_calculationType);

            murP.RawValue = double.NaN;
            murP.SetToolTipText(calcType + " Power", false);

            murPRange.RawValue = double.NaN;
            murPRange.SetToolTipText(calcType + " Power Range", false);

            murUncertaintyAbsolute.RawValue = double.NaN;
            murUncertaintyAbsolute.SetToolTipText("Absolute MU of " + calcType + " Power", false);

            murUncertaintyRelative.RawValue = double.NaN;
            murUncertaintyRelative.SetToolTipText("Relative MU of " + calcType + " Power", false);
        }
        /// <summary>
        /// Show the results
        /// </summary>
        public void ShowResults(Calculator calculator)
        {
            // A missing calculator is treated as "no result" and clears every display.
            if (calculator == null)
            {
                Reset();
                return;
            }

            // The current time in the current culture's general format. It makes each appended
            // tooltip line distinct, so the duplicate check in AddToolTipText rarely suppresses
            // it.
            var xtraTT = Environment.NewLine + "Calculated at " + DateTime.Now.ToString("G") + ".";

            murP.RawValue = calculator.P;
            // RawValue must be set first, because UnRoundedValue is derived from it.
            var tt = Environment.NewLine + murP.UnRoundedValue + xtraTT;
            murP.AddToolTipText(tt);

            murPRange.RawValue = calculator.P_Range;
            var ttRange = Environment.NewLine + murPRange.UnRoundedValue + xtraTT;
            murPRange.AddToolTipText(ttRange);

            murUncertaintyAbsolute.RawValue = calculator.P_Uncertainty_Abs;
            var ttU_abs = Environment.NewLine + murUncertaintyAbsolute.UnRoundedValue + xtraTT;
            murUncertaintyAbsolute.AddToolTipText(ttU_abs);

            // The calculator gives a fraction, shown here as a percentage: 0.0123 becomes 1.23,
            // with the "%" unit set in InitializeComponent.
            murUncertaintyRelative.RawValue = calculator.P_Uncertainty_Rel * 100.0;
            var ttU_rel = Environment.NewLine + murUncertaintyRelative.UnRoundedValue + xtraTT;
            murUncertaintyRelative.AddToolTipText(ttU_rel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.murUncertaintyRelative = new muResultOutput();
            this.murUncertaintyAbsolute = new muResultOutput();
            this.murPRange = new muResultOutput();
            this.murP = new muResultOutput();
            this.SuspendLayout();
            // 
            // murUncertaintyRelative
            // 
            this.murUncertaintyRelative.IsUncertaintyValue = true;
            this.murUncertaintyRelative.Location = new Point(3, 81);
            this.murUncertaintyRelative.Name = "murUncertaintyRelative";
            this.murUncertaintyRelative.RawValue = double.NaN;
            this.murUncertaintyRelative.Size = new Size(299, 20);
            this.murUncertaintyRelative.TabIndex = 3;
            this.murUncertaintyRelative.ToolTip = "";
            this.murUncertaintyRelative.Unit = "%";
            this.murUncertaintyRelative.VariableName = "Uncertainty w (relative):";
            this.murUncertaintyRelative.Width_OutputValue = 90;
            // 
            // murUncertaintyAbsolute
            // 
            this.murUncertaintyAbsolute.IsUncertaintyValue = true;
            this.murUncertaintyAbsolute.Location = new Point(3, 55);
            this.murUncertaintyAbsolute.Name = "murUncertaintyAbsolute";
            this.murUncertaintyAbsolute.RawValue = double.NaN;
            this.murUncertaintyAbsolute.Size = new Size(299, 20);
            this.murUncertaintyAbsolute.TabIndex = 2;
            this.murUncertaintyAbsolute.ToolTip = "";
            this.murUncertaintyAbsolute.Unit = "W";
            this.murUncertaintyAbsolute.VariableName = "Uncertainty u (absolute):";
            this.murUncertaintyAbsolute.Width_OutputValue = 90;
            // 
            // murPRange
            // 
            this.murPRange.Location = new Point(3, 29);
            this.murPRange.Name = "murPRange";
            this.murPRange.RawValue = double.NaN;
            this.murPRange.Size = new Size(299, 20);
            this.murPRange.TabIndex = 1;
            this.murPRange.ToolTip = "";
            this.murPRange.Unit = "W";
            this.murPRange.VariableName = "Range of P:";
            this.murPRange.Width_OutputValue = 90;
            // 
            // murP
            // 
            this.murP.Location = new Point(3, 3);
            this.murP.Name = "murP";
            this.murP.RawValue = double.NaN;
            this.murP.Size = new Size(299, 20);
            this.murP.TabIndex = 0;
            this.murP.ToolTip = "";
            this.murP.Unit = "W";
            this.murP.VariableName = "P:";
            this.murP.Width_OutputValue = 90;
            // 
            // muResultPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.murUncertaintyRelative);
            this.Controls.Add(this.murUncertaintyAbsolute);
            this.Controls.Add(this.murPRange);
            this.Controls.Add(this.murP);
            this.Name = "muResultPanel";
            this.Size = new Size(308, 107);
            this.ResumeLayout(false);
        }
    }
}
