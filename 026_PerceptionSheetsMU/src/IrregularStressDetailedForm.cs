/*
 * Dialog that totals the parasitic loads on a torque sensor. Each of the three entries holds a
 * limit, the highest absolute load, and that load as a percentage of its limit. The total is the
 * sum of the absolute percentages; it is shown in lblTotal and recomputed whenever an entry raises
 * OnValueChanged. SetLoad reads the entry's limit at the moment it runs, so the limit must be set
 * before the load for the percentage to use it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Dialog for the parasitic loads on a torque sensor: the longitudinal force, lateral force and
    /// bending moment that act at most, each against the sensor's limit. The irregular stress is
    /// the sum of the three loads in percent of their limits.
    /// </summary>
    internal class IrregularStressDetailedForm : Form
    {
        private ParasiticLoadEntry entryLongitudinal;
        private ParasiticLoadEntry entryLateral;
        private ParasiticLoadEntry entryBending;
        private Label lblTotal;
        private Button btnOK;
        private Button btnCancel;

        internal IrregularStressDetailedForm()
        {
            InitializeComponent();
            entryLongitudinal.OnValueChanged += Entry_OnValueChanged;
            entryLateral.OnValueChanged += Entry_OnValueChanged;
            entryBending.OnValueChanged += Entry_OnValueChanged;
            // Shows the total once at start, before any entry has raised OnValueChanged.
            UpdateTotal();
        }

        internal double LongitudinalForceLimit
        {
            get { return entryLongitudinal.LoadLimit; }
            set { entryLongitudinal.LoadLimit = value; }
        }

        internal double LateralForceLimit
        {
            get { return entryLateral.LoadLimit; }
            set { entryLateral.LoadLimit = value; }
        }

        internal double BendingTorqueLimit
        {
            get { return entryBending.LoadLimit; }
            set { entryBending.LoadLimit = value; }
        }

        internal double LongitudinalMax
        {
            get { return entryLongitudinal.MaxLoadAbs; }
            set { SetLoad(entryLongitudinal, value); }
        }

        internal double LateralMax
        {
            get { return entryLateral.MaxLoadAbs; }
            set { SetLoad(entryLateral, value); }
        }

        internal double BendingMax
        {
            get { return entryBending.MaxLoadAbs; }
            set { SetLoad(entryBending, value); }
        }

        /// <summary>
        /// The three loads in percent of their limits, added. A load without a known limit adds
        /// nothing.
        /// </summary>
        internal double TotalErrorPercentage
        {
            // Example: 50 of 1000 N, -20 of 400 N and 5 of 100 Nm give 5 + 5 + 5 = 15 %.
            get { return Percentage(entryLongitudinal) + Percentage(entryLateral) + Percentage(entryBending); }
        }

        private static double Percentage(ParasiticLoadEntry entry)
        {
            double value = entry.MaxLoadRel;
            // NaN counts as 0 and the sign is dropped, so loads of opposite sign add rather than
            // cancel.
            return double.IsNaN(value) ? 0 : Math.Abs(value);
        }

        private static void SetLoad(ParasiticLoadEntry entry, double value)
        {
            entry.MaxLoadAbs = value;
            // A zero limit gives 0 % instead of dividing by zero, which for doubles would give
            // infinity or NaN. Example: 200 N against a 1000 N limit gives 200 * 100 / 1000 = 20
            // %.
            entry.MaxLoadRel = entry.LoadLimit != 0 ? value * 100 / entry.LoadLimit : 0;
        }

        private void Entry_OnValueChanged(object sender, EventArgs e)
        {
            UpdateTotal();
        }

        private void UpdateTotal()
        {
            if (lblTotal != null)
                lblTotal.Text = string.Format("Irregular stress: {0} %", MUHelper.ConvertDouble2String(TotalErrorPercentage, 4));
        }

        private static ParasiticLoadEntry CreateEntry(string name, string label, string units, int top)
        {
            ParasiticLoadEntry entry = new ParasiticLoadEntry();
            entry.Name = name;
            entry.Label = label;
            entry.Units = units;
            entry.Location = new Point(12, top);
            entry.Size = new Size(477, 29);
            return entry;
        }

        private void InitializeComponent()
        {
            this.entryLongitudinal = CreateEntry("entryLongitudinal", "Longitudinal force", "N", 12);
            this.entryLateral = CreateEntry("entryLateral", "Lateral force", "N", 47);
            this.entryBending = CreateEntry("entryBending", "Bending moment", "Nm", 82);
            this.lblTotal = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblTotal.Location = new Point(18, 122);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new Size(300, 20);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(333, 150);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(414, 150);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(501, 185);
            this.Controls.Add(this.entryLongitudinal);
            this.Controls.Add(this.entryLateral);
            this.Controls.Add(this.entryBending);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IrregularStressDetailedForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Irregular Stress";
            this.ResumeLayout(false);
        }
    }
}
