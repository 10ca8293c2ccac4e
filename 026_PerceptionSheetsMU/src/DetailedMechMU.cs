/*
 * Shows a fixed dialog of torque, speed and mechanical power results, each as value, range,
 * absolute uncertainty and relative uncertainty in percent, closed by its Cancel-bound Close
 * button. The constructor builds the controls, applies one shared decimal limit to all twelve
 * outputs, and then copies each input array into its column.
 */
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public partial class DetailedMechMU : Form
    {
        /// <summary>
        /// Each array must hold at least four entries, in the order value, range, absolute
        /// uncertainty, and relative uncertainty as a fraction. A shorter array throws
        /// IndexOutOfRangeException and a null one throws NullReferenceException.
        /// </summary>
        public DetailedMechMU(double[] Torque, double[] Speed, double[] Power)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the output controls are only created there,
            // and it runs before any RawValue is assigned.
            SetMaxDecimalDigits();

            muResultTorqueValue.RawValue = Torque[0];
            // The tooltip joins the double's ToString with the unit and no space, so 12.5 gives
            // "12.5Nm".
            muResultTorqueValue.ToolTip = Torque[0].ToString() + muResultTorqueValue.Unit;

            muResultTorqueRange.RawValue = Torque[1];
            muResultTorqueRange.ToolTip = Torque[1].ToString() + muResultTorqueRange.Unit;

            muResultTorqueUncAbs.RawValue = Torque[2];
            muResultTorqueUncAbs.ToolTip = Torque[2].ToString() + muResultTorqueUncAbs.Unit;

            // A fraction of 0.02 becomes 2. The tooltip is built from RawValue, so it reads "2%"
            // rather than the raw fraction.
            muResultTorqueUncRel.RawValue = 100 * Torque[3]; // relative uncertainty expressed as percentage
            muResultTorqueUncRel.ToolTip = muResultTorqueUncRel.RawValue.ToString() + muResultTorqueUncRel.Unit;


            muResultSpeedValue.RawValue = Speed[0];
            muResultSpeedValue.ToolTip = Speed[0].ToString() + muResultSpeedValue.Unit;

            muResultSpeedRange.RawValue = Speed[1];
            muResultSpeedRange.ToolTip = Speed[1].ToString() + muResultSpeedRange.Unit;

            muResultSpeedUncAbs.RawValue = Speed[2];
            muResultSpeedUncAbs.ToolTip = Speed[2].ToString() + muResultSpeedUncAbs.Unit;

            muResultSpeedUncRel.RawValue = 100 * Speed[3]; // relative uncertainty expressed as percentage
            muResultSpeedUncRel.ToolTip = muResultSpeedUncRel.RawValue.ToString() + muResultSpeedUncRel.Unit;


            muResultPowerValue.RawValue = Power[0];
            muResultPowerValue.ToolTip = Power[0].ToString() + muResultPowerValue.Unit;

            muResultPowerRange.RawValue = Power[1];
            muResultPowerRange.ToolTip = Power[1].ToString() + muResultPowerRange.Unit;

            muResultPowerUncAbs.RawValue = Power[2];
            muResultPowerUncAbs.ToolTip = Power[2].ToString() + muResultPowerUncAbs.Unit;

            muResultPowerUncRel.RawValue = 100 * Power[3]; // relative uncertainty expressed as percentage
            muResultPowerUncRel.ToolTip = muResultPowerUncRel.RawValue.ToString() + muResultPowerUncRel.Unit;
            
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this limit is already 5 when
        /// SetMaxDecimalDigits copies it.
        /// </summary>
        private int MaxDecimalDigitsDisplayed = 5;

        /// <summary>
        /// Copies the one limit to all twelve outputs, so changing the field alters every column
        /// alike.
        /// </summary>
        private void SetMaxDecimalDigits()
        {
            muResultTorqueValue.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultTorqueRange.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultTorqueUncAbs.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultTorqueUncRel.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;

            muResultSpeedValue.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultSpeedRange.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultSpeedUncAbs.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultSpeedUncRel.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            
            muResultPowerValue.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultPowerRange.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultPowerUncAbs.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;
            muResultPowerUncRel.MaxDecimalDigitsDisplayed = MaxDecimalDigitsDisplayed;

        }
    }
}
