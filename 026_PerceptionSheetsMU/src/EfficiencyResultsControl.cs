/*
 * Displays one efficiency calculation: a title naming the energy conversion, an arrow for the
 * direction of flow, and five value rows. ShowResults copies the calculator's input and output
 * power unchanged and scales the efficiency and both uncertainties from fractions to percent. A
 * null calculator, or a call to Reset, puts NaN in every row. Setting EfficiencyType or
 * EnergyFlowDirection redraws the title or the arrow at once, and the constructor calls both
 * updates so the defaults show before any property is set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// The results of one efficiency pair: input and output power, the efficiency and its absolute
    /// and relative uncertainty (all three in percent), with an arrow for the energy flow.
    /// </summary>
    public class EfficiencyResultsControl : UserControl
    {
        /// <summary>
        /// These initial values match the DefaultValue attributes on the EfficiencyType and
        /// EnergyFlowDirection properties.
        /// </summary>
        private EfficiencyType _efficiencyType = EfficiencyType.DCinACout;
        private EnergyFlow _energyFlowDirection = EnergyFlow.Unknown;

        private Label lblTitle;
        private PictureBox picEnergyFlow;
        private muResultOutput murP1;
        private muResultOutput murP2;
        private muResultOutput murEfficiency;
        private muResultOutput murUncertaintyAbsolute;
        private muResultOutput murUncertaintyRelative;

        public EfficiencyResultsControl()
        {
            // InitializeComponent must run first, because UpdateTitle and UpdateEnergyFlow write
            // to lblTitle and picEnergyFlow, which it creates.
            InitializeComponent();
            UpdateTitle();
            UpdateEnergyFlow();
        }

        [Category("Custom")]
        [Description("The efficiency pair shown")]
        [DefaultValue(EfficiencyType.DCinACout)]
        public EfficiencyType EfficiencyType
        {
            get { return _efficiencyType; }
            set
            {
                _efficiencyType = value;
                UpdateTitle();
            }
        }

        [Category("Custom")]
        [Description("The direction of the energy flow shown by the arrow")]
        [DefaultValue(EnergyFlow.Unknown)]
        public EnergyFlow EnergyFlowDirection
        {
            get { return _energyFlowDirection; }
            set
            {
                _energyFlowDirection = value;
                UpdateEnergyFlow();
            }
        }

        public void Reset()
        {
            // Reset puts NaN in all five rows, the same value CreateOutput gives each row at
            // start.
            murP1.RawValue = double.NaN;
            murP2.RawValue = double.NaN;
            murEfficiency.RawValue = double.NaN;
            murUncertaintyAbsolute.RawValue = double.NaN;
            murUncertaintyRelative.RawValue = double.NaN;
        }

        /// <summary>
        /// Shows the calculator's last results; the efficiency and its uncertainties are fractions
        /// and are shown in percent.
        /// </summary>
        public void ShowResults(EfficiencyCalculator calculator)
        {
            if (calculator == null)
            {
                Reset();
                return;
            }
            murP1.RawValue = calculator.Pin;
            murP2.RawValue = calculator.Pout;
            // The efficiency is a fraction, so 0.953 is shown as 95.3. The two uncertainty rows
            // are scaled the same way.
            murEfficiency.RawValue = 100.0 * calculator.Efficiency;
            murUncertaintyAbsolute.RawValue = 100.0 * calculator.Efficiency_Uncertainty_Abs;
            murUncertaintyRelative.RawValue = 100.0 * calculator.Efficiency_Uncertainty_Rel;
            // Sets the property rather than the field, so the arrow image is updated.
            EnergyFlowDirection = calculator.EnergyFlowDirection;
        }

        private void UpdateTitle()
        {
            // The title is the input kind, an arrow (U+2192), then the output kind.
            switch (_efficiencyType)
            {
                case EfficiencyType.ACinMechanicalOut:
                    lblTitle.Text = Resources.IDS_AC + " \u2192 " + Resources.IDS_Mechanical;
                    break;
                case EfficiencyType.DCinMechanicalOut:
                    lblTitle.Text = Resources.IDS_DC + " \u2192 " + Resources.IDS_Mechanical;
                    break;
                // DCinACout, and any value not listed above, gives the DC to AC title; DCinACout
                // is also the default type.
                default:
                    lblTitle.Text = Resources.IDS_DC + " \u2192 " + Resources.IDS_AC;
                    break;
            }
        }

        private void UpdateEnergyFlow()
        {
            switch (_energyFlowDirection)
            {
                case EnergyFlow.Left:
                    picEnergyFlow.Image = Resources.energy_arrow_left;
                    break;
                case EnergyFlow.Right:
                // Equal shows the same right arrow as Right. Only Left points the other way, and
                // Unknown or any other value shows the unknown-direction image.
                case EnergyFlow.Equal:
                    picEnergyFlow.Image = Resources.energy_arrow_right;
                    break;
                default:
                    picEnergyFlow.Image = Resources.energy_arrow_unk;
                    break;
            }
        }

        /// <summary>
        /// Every row gets the same size and value-column width, and only top differs. The rows in
        /// InitializeComponent sit 26 pixels apart: 56, 82, 108, 134 and 160.
        /// </summary>
        private static muResultOutput CreateOutput(string name, string variableName, string unit, bool isUncertainty, int top)
        {
            muResultOutput output = new muResultOutput();
            output.Name = name;
            output.VariableName = variableName;
            output.Unit = unit;
            output.IsUncertaintyValue = isUncertainty;
            output.RawValue = double.NaN;
            output.Location = new Point(3, top);
            output.Size = new Size(299, 20);
            output.Width_OutputValue = 90;
            return output;
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.picEnergyFlow = new PictureBox();
            this.murP1 = CreateOutput("murP1", "P1 (input):", "W", false, 56);
            this.murP2 = CreateOutput("murP2", "P2 (output):", "W", false, 82);
            this.murEfficiency = CreateOutput("murEfficiency", "Efficiency \u03B7:", "%", false, 108);
            this.murUncertaintyAbsolute = CreateOutput("murUncertaintyAbsolute", "Uncertainty u (absolute):", "%", true, 134);
            this.murUncertaintyRelative = CreateOutput("murUncertaintyRelative", "Uncertainty w (relative):", "%", true, 160);
            this.SuspendLayout();
            this.lblTitle.Font = new Font(this.Font, FontStyle.Bold);
            this.lblTitle.Location = new Point(3, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(200, 20);
            this.picEnergyFlow.Location = new Point(3, 26);
            this.picEnergyFlow.Name = "picEnergyFlow";
            this.picEnergyFlow.Size = new Size(299, 24);
            this.picEnergyFlow.SizeMode = PictureBoxSizeMode.CenterImage;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picEnergyFlow);
            this.Controls.Add(this.murP1);
            this.Controls.Add(this.murP2);
            this.Controls.Add(this.murEfficiency);
            this.Controls.Add(this.murUncertaintyAbsolute);
            this.Controls.Add(this.murUncertaintyRelative);
            this.Name = "EfficiencyResultsControl";
            this.Size = new Size(331, 190);
            this.ResumeLayout(false);
        }
    }
}
