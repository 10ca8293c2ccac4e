/*
 * Collects a DC power measurement setup (acquisition card, voltage and current methods, ranges,
 * current sensor, burden resistor, ambient temperatures, bandwidth and the operating voltage and
 * current) and hands it to an ACDCCalculator. Control events feed Set_U_in and Set_I_in, which
 * turn the entries into range values kept in private fields, and Reset_DC_MU clears stale results
 * after each change. DoCalculations copies those fields into the calculator and runs it. The
 * calculator's settings and input events are answered by validation methods that report the first
 * problem and tint its group box until a timer restores the colour. Without a ParentControl the
 * card list stays empty and startup is skipped, and Settings.Default carries bandwidth,
 * temperatures and range modes between SetPersistentEntries and UnRegister.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Perception.Core.Conversion;
using Perception.Interfaces;
using Perception.Sheets.MU.Properties;
using Perception.UserKeys;

namespace Perception.Sheets.MU
{
    public class DCPowerControl : UserControl
    {
        /// <summary>
        /// Set from outside through ParentControl. It supplies the recorder list, the DC pool
        /// variables and the result display, and several methods return early or skip work while it
        /// is null.
        /// </summary>
        private MU_CalculationsControl _parentControl;
        /// <summary>
        /// Created once in the constructor and kept for the life of the control. Its events are
        /// hooked in the constructor and unhooked on dispose.
        /// </summary>
        private ACDCCalculator _calculator;
        #region Members
        /// <summary>
        /// Reads the operating voltage live from its input control, so it is NaN whenever the entry
        /// is cleared.
        /// </summary>
        private double U_DC
        {
            get { return numDCUin.DoubleValue; }
        }
        /// <summary>
        /// Reads the operating current live from its input control. It is the primary current,
        /// before any CT factor or burden resistor is applied.
        /// </summary>
        private double I_DC
        {
            get { return numDCIin.DoubleValue; }
        }
        private bool _markMissingInformation;
        #endregion
        #region Properties
        /// <summary>
        /// Setting this pushes the same flag to every input control listed here, so each one marks
        /// itself when its entry is missing. A new input needs its own line here.
        /// </summary>
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set
            {
                _markMissingInformation = value;
                temperatureControl1.MarkMissingInformation = value;
                muSel_DCCard.MarkMissingInformation = value;
                muSel_DCVoltageMethode.MarkMissingInformation = value;
                muSel_DCCurrentMethode.MarkMissingInformation = value;
                muSel_DC_CT.MarkMissingInformation = value;
                rangeVoltage.MarkMissingInformation = value;
                rangeCurrent.MarkMissingInformation = value;
                numDCUin.MarkMissingInformation = value;
                numDCIin.MarkMissingInformation = value;
                numDCTimeCT1.MarkMissingInformation = value;
                muSel_HBR.MarkMissingInformation = value;
				muSel_VoltageProbe.MarkMissingInformation = value;
            }
        }
        /// <summary>
        /// Forwards straight to the temperature control. This control keeps no copy of the unit.
        /// </summary>
        public TemperatureUnits TemperatureUnits
        {
            get { return temperatureControl1.TemperatureUnits; }
            set { temperatureControl1.TemperatureUnits = value; }
        }
        public ACDCCalculator Calculator
        {
            get { return _calculator; }
        }
        #endregion

        /// <summary>
        /// True until the Load event has run Main_Load to the end. While it is set, the bandwidth
        /// and temperature handlers ignore changes, so restoring persisted values does not trigger
        /// resets.
        /// </summary>
        private bool _busyInitiating = true;
        /// <summary>
        /// Passed to the calculate panel in the constructor as the number of decimal digits it
        /// displays.
        /// </summary>
        private int _maxDecimalDigitsDisplayed = 5;
        /// <summary>
        /// Voltage range found by the last Set_U_in or LoadTestData. Set_U_in sets it to 0 when the
        /// voltage entry is invalid.
        /// </summary>
        private double _U_DC_Range = 100.0;
        /// <summary>
        /// Primary current range, meaning the card range scaled back through the CT factor and
        /// burden resistor. It is 0 whenever Set_I_in finds no usable range for the selected
        /// recorder model.
        /// </summary>
        private double _I_DC_Range = 1.0;
        /// <summary>
        /// Range chosen on the card's own current input, as returned by UpdateRange in Set_I_in.
        /// </summary>
        private double _I_DC_RangeCard = 1.0;
        /// <summary>
        /// Shunt or burden value passed to the calculator. Set_I_in sets it again on every pass.
        /// </summary>
        private double _I_DC_Amplifier_Shunt = 0.33;
        /// <summary>
        /// Current factor of the selected CT sensor. It is 1.0 when no sensor is selected, so
        /// dividing by it leaves the current unchanged.
        /// </summary>
        private double _DC_factor_I_CT = 1.0;
        /// <summary>
        /// Measurement bandwidth in Hz, mirrored from muFc. UnRegister saves it only when it is not
        /// NaN.
        /// </summary>
        private double _fc = 500000.0;

        /// <summary>
        /// Starts the calculator with both frequency inputs at 0.0. Hooking runs after the
        /// calculator exists, because HookToCalculator returns at once on a null calculator.
        /// </summary>
        public DCPowerControl()
        {
            InitializeComponent();
            _calculator = new ACDCCalculator();
            _calculator.F = 0.0;
            _calculator.Fi = 0.0;
            muCalculatePanel1.MaxDecimalDigitsDisplayed = _maxDecimalDigitsDisplayed;
            HookToCalculator();
            this.Disposed += new EventHandler(OnDisposed);
        }
        /// <summary>
        /// Runs when the control is disposed. Removing the handlers keeps the calculator from
        /// holding references back into this control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookFromCalculator();
        }

        /// <summary>
        /// DesignMode alone is false in constructors and nested controls, so the LicenseManager
        /// usage mode is also checked to catch designer hosting.
        /// </summary>
        private bool IsInDesignMode
        {
            get
            {
                if (this.DesignMode)
                    return true;
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                    return true;
                return false;
            }
        }

        public MU_CalculationsControl ParentControl
        {
            set { _parentControl = value; }
            get { return _parentControl; }
        }

        /// <summary>
        /// Handler for the Load event. Only this overload clears _busyInitiating, so direct calls
        /// to the parameterless Main_Load leave the flag as it is.
        /// </summary>
        public void Main_Load(object sender, EventArgs e)
        {
            if (IsInDesignMode )
                return;

            Main_Load();
            _busyInitiating = false;
        }

        /// <summary>
        /// Order matters here. The card, method and persisted entries are set first, then the
        /// sensor lists are filled, then everything is reset to its start values.
        /// </summary>
        public void Main_Load()
        {
            if (IsInDesignMode)
                return;

            InitCardSelection();
            DC_Load();
            DC_StartUpAndReset();
        }

        public void SetTemperatureUnits(TemperatureUnits tempUnits)
        {
            temperatureControl1.TemperatureUnits = tempUnits;
        }

        /// <summary>
        /// Clears the inputs and refills the sensor, burden resistor and voltage probe selectors.
        /// It changes no range or card selection.
        /// </summary>
        private void DC_Load()
        {
            numDCUin.Clear();
            numDCIin.Clear();
            muSel_HBR.Clear(true);
            muSel_HBR.Reset();
            //
            LEMS lems = new LEMS();
            BELROFENSensors belrofenSensors = new BELROFENSensors();
            muSel_DC_CT.Clear(true);
            // The sensor list holds the LEMS sensors first and the BELROFENSensors second, after
            // the cleared list.
            for (int i = 0; i < lems.Sensors.Count; i++)
            {
                LEM sensor = lems.Sensors[i];
                muSel_DC_CT.AddItem(sensor, false);
            }
            for (int i = 0; i < belrofenSensors.Sensors.Count; i++)
            {
                BELROFENSensor sensor = belrofenSensors.Sensors[i];
                muSel_DC_CT.AddItem(sensor, false);
            }
            //
            muSel_VoltageProbe.Clear(true);
            muSel_VoltageProbe.AddItem("HVD10", false);
            muSel_VoltageProbe.AddItem("HVD50R", false);
        }

        /// <summary>
        /// Returns the calculator's last power value, its range and its absolute and relative
        /// uncertainty. Every out value is NaN and the result is false only when no calculator
        /// exists.
        /// </summary>
        internal bool GetPowerResults(out double P, out double PRange, out double u, out double w)
        {
            if (_calculator == null)
            {
                P = Double.NaN;
                PRange = Double.NaN;
                u = Double.NaN;
                w = Double.NaN;
                return false;
            }
            P = _calculator.P;
            PRange = _calculator.P_Range;
            u = _calculator.P_Uncertainty_Abs;
            w = _calculator.P_Uncertainty_Rel;
            return true;
        }

        /// <summary>
        /// Resetting the card and voltage method selectors raises their OnReset handlers, which
        /// refill them with the recorders and the card-only method. The persisted entries are
        /// applied afterwards.
        /// </summary>
        private void InitCardSelection()
        {
            muSel_DCCard.Reset();
            muSel_DCVoltageMethode.Reset();
            SetPersistentEntries();
        }

        /// <summary>
        /// A NaN in the saved bandwidth falls back to 500000 Hz. The stored range modes are
        /// integers converted back through Int2RangeSelection, the reverse of the cast in
        /// UnRegister.
        /// </summary>
        private void SetPersistentEntries()
        {
            if (Double.IsNaN(Settings.Default.DC_Fc))
                muFc.DoubleValue = 500000.0;
            else
                muFc.DoubleValue = Settings.Default.DC_Fc;
            _fc = muFc.DoubleValue;
            temperatureControl1.SetTemperaturesCelsius(Settings.Default.DC_T_From, Settings.Default.DC_T_To);
            muVoltageRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Settings.Default.DC_VoltageRange_Selelction);
            muCurrentRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Settings.Default.DC_CurrentRange_Selelction);
        }

        /// <summary>
        /// The new bandwidth is copied into _fc so that UnRegister can persist it. Earlier results
        /// are discarded because they no longer match the bandwidth.
        /// </summary>
        private void muFc_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating)
                return;
            _fc = muFc.DoubleValue;
            Reset_DC_MU();
        }
        private void temperatureControl1_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating )
                return;
            Reset_DC_MU();
        }

        /// <summary>
        /// Puts the panel back to its starting state. Both operating values become NaN with
        /// defaults of 800 V and 100 A, every selector returns to index 0 (the placeholder), and
        /// the CT selector is hidden until a current method containing CT is chosen.
        /// </summary>
        private void DC_StartUpAndReset()
        {
            if (_parentControl == null)
                return;
            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.DC);
            //
            rangeVoltage.Selectable = muVoltageRangeSelection.Selectable;
            rangeCurrent.Selectable = muCurrentRangeSelection.Selectable;
            //
            muSel_DC_CT.Visible = false;
            numDCUin.DoubleValue = Double.NaN;
            numDCUin.DefaultValue = 800.0;
            numDCIin.DoubleValue = Double.NaN;
            numDCIin.DefaultValue = 100.0;
            numDCTimeCT1.DefaultValue = 12.0;
            numDCTimeCT1.Text = "";
            muSel_DCCard.Reset();
            muSel_DCVoltageMethode.Reset();
            muSel_DCCurrentMethode.Reset();
            rangeVoltage.SelectedIndex = 0;
            rangeCurrent.SelectedIndex = 0;
            muSel_DC_CT.SelectedIndex = 0;
            muSel_HBR.SelectedIndex = 0;
            //
            Reset_DC_MU();
        }

        private void Reset1_DC_MU()
        {
            _parentControl?.DataSourceMan?.ResetPoolVariables(CalculationType.DC);
            _parentControl?.ResetEfficiencyResults(CalculationType.DC);
            muCalculatePanel1.Reset();
            
        }

        private bool _resetBusy = false;
        /// <summary>
        /// The _resetBusy flag makes a nested call return at once. This matters when a reset step
        /// leads back here, for example through the calculator's OnResetOutputs handler, and the
        /// finally block clears the flag even if a step throws.
        /// </summary>
        private void Reset_DC_MU()
        {
            if (_resetBusy)
                return;
            try
            {
                _resetBusy = true;
                _calculator.Reset(false);
                _parentControl?.DataSourceMan?.ResetPoolVariables(CalculationType.DC);
                _parentControl?.ResetEfficiencyResults(CalculationType.DC);
                muCalculatePanel1.Reset();
            }
            finally
            {
                _resetBusy = false;
            }
        }

        private bool _isBusy_DCCard_SelectedItemChanged = false;

        /// <summary>
        /// The guard flag stops recursion, since this handler changes muSel_DCCard.SelectedItem
        /// itself. When InitRanges reports that no recorder is selected, the sensor lists and
        /// inputs are rebuilt, and the operating values and card selection typed before the rebuild
        /// are put back.
        /// </summary>
        private void muSel_DCCard_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_isBusy_DCCard_SelectedItemChanged)
                return;
            _isBusy_DCCard_SelectedItemChanged = true;
            try
            {
                if (InitRanges())
                {
                    object selectedItem = muSel_DCCard.SelectedItem;
                    double numDCUinValue = numDCUin.DoubleValue;
                    double numDCIinValue = numDCIin.DoubleValue;
                    DC_Load();
                    DC_StartUpAndReset();
                    numDCUin.DoubleValue = numDCUinValue;
                    numDCIin.DoubleValue = numDCIinValue;
                    muSel_DCCard.SelectedItem = selectedItem;
                }
                Reset_DC_MU();
            }
            finally
            {
                _isBusy_DCCard_SelectedItemChanged = false;
            }
        }

        /// <summary>
        /// Writes the current bandwidth, temperature interval in Celsius and both range modes into
        /// Settings.Default and saves them. SetPersistentEntries reads these back on the next load.
        /// </summary>
        internal void UnRegister()
        {
            if (!double.IsNaN(_fc))
                Settings.Default.DC_Fc = _fc;
            double tempFrom, tempTo;
            temperatureControl1.GetTemperaturesCelsius(out tempFrom, out tempTo);
            Settings.Default.DC_T_From = tempFrom;
            Settings.Default.DC_T_To = tempTo;
            Settings.Default.DC_VoltageRange_Selelction = (int)muVoltageRangeSelection.Selection;
            Settings.Default.DC_CurrentRange_Selelction = (int)muCurrentRangeSelection.Selection;
            Settings.Default.Save();
        }

        /// <summary>
        /// Builds the method, voltage range and current range lists from the selected recorder.
        /// Each list starts with the cbxHelper.SELECT placeholder, which is why every check
        /// elsewhere treats index 0 as nothing chosen. A combo box is refilled only when its
        /// contents differ, so the user's selection survives when the recorder offers the same
        /// list. Returns true when no GENRecorder is selected, and then each list holds only the
        /// placeholder.
        /// </summary>
        private bool InitRanges()
        {
            bool inconsistence = false;
            string unitI = "";
            string unitU = "";
            List<object> lstV = new List<object>();
            lstV.Add(cbxHelper.SELECT);
            List<object> lstI = new List<object>();
            lstI.Add(cbxHelper.SELECT);
            List<object> lstM = new List<object>();
            lstM.Add(cbxHelper.SELECT);
            GENRecorder selectedRecorder = SelectedGENRecorder;
            if (selectedRecorder != null)
            {
                unitU = selectedRecorder.VoltageRange.Unit;
                for (int i = 0; i < selectedRecorder.VoltageRange.Values.Length; i++)
                {
                    RangeValue rr = new RangeValue(selectedRecorder.VoltageRange.Values[i], selectedRecorder.VoltageRange.Unit);
                    lstV.Add(rr);
                }
                unitI = selectedRecorder.CurrentRange.Unit;
                for (int i = 0; i < selectedRecorder.CurrentRange.Values.Length; i++)
                {
                    RangeValue rr = new RangeValue(selectedRecorder.CurrentRange.Values[i], selectedRecorder.CurrentRange.Unit);
                    lstI.Add(rr);
                }
                // curent methode
                lstM.AddRange(selectedRecorder.CurrentMethodes);
            }
            else
            {
                inconsistence = true;
            }
            // range methodes
            if (!cbxHelper.CompareComboBoxItemsWithList(muSel_DCCurrentMethode, lstM))
            {
                muSel_DCCurrentMethode.Clear(false);
                muSel_DCCurrentMethode.AddRange(lstM.ToArray());
                muSel_DCCurrentMethode.SelectedIndex = 0;
            }
            //
            rangeVoltage.Units = unitU;
            // Replacing the voltage ranges also sends the voltage method back to the placeholder,
            // so the method has to be chosen again for the new card.
            if (!cbxHelper.CompareComboBoxItemsWithList(rangeVoltage, lstV))
            {
                rangeVoltage.Items.Clear();
                rangeVoltage.Items.AddRange(lstV.ToArray());
                rangeVoltage.SelectedIndex = 0;
                muSel_DCVoltageMethode.SelectedIndex = 0;
            }
            //
            rangeCurrent.Units = unitI;
            if (!cbxHelper.CompareComboBoxItemsWithList(rangeCurrent, lstI))
            {
                rangeCurrent.Items.Clear();
                rangeCurrent.Items.AddRange(lstI.ToArray());
                rangeCurrent.SelectedIndex = 0;
            }
            return inconsistence;
        }

        /// <summary>
        /// Switching between automatic and manual range selection changes whether the user may pick
        /// a range. The voltage range is then worked out again for the new mode.
        /// </summary>
        private void SelectVoltageRange_CheckedChanged(object sender, EventArgs e)
        {
            rangeVoltage.Selectable = muVoltageRangeSelection.Selectable;
            Set_U_in();
        }

        private void SelectCurrentRange_CheckedChanged(object sender, EventArgs e)
        {
            rangeCurrent.Selectable = muCurrentRangeSelection.Selectable;
            Set_I_in();
        }

        /// <summary>
        /// Results are cleared first and the probe selector is shown only for methods whose text
        /// contains "Probe". The range is updated only if a range or a valid voltage already
        /// exists, so an empty form stays empty.
        /// </summary>
        private void muSel_DCVoltageMethode_SelectedItemChanged(object sender, EventArgs e)
        {
            Reset_DC_MU();
            if (muSel_DCVoltageMethode.SelectedItem == null)
                return;
            muSel_VoltageProbe.Visible = (muSel_DCVoltageMethode.SelectedItem.ToString().Contains("Probe"));

            bool useProbe = false;
            if (muSel_DCVoltageMethode.SelectedItem.ToString().Contains("Probe"))
            {
                DialogResult dr = MessageBox.Show("This option is not implemented yet.", "Warning", MessageBoxButtons.AbortRetryIgnore,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Ignore)
                    useProbe = true;
                else
                {
                    if (dr == DialogResult.Retry)
                        MessageBox.Show("An error occurred.", "Error", MessageBoxButtons.OK,
                            MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    muSel_DCVoltageMethode.SelectedIndex = 0;
                }
            }

            muSel_VoltageProbe.Visible = (useProbe && muSel_DCVoltageMethode.SelectedItem.ToString().Contains("Probe"));

            if (rangeVoltage.SelectedIndex > 0 || numDCUin.IsValidEntry)
                Set_U_in();
        }

        /// <summary>
        /// Each show or hide of the probe selector resets it, so a hidden probe never keeps a
        /// selection.
        /// </summary>
        private void muSel_VoltageProbe_VisibleChanged(object sender, EventArgs e)
        {
            muSel_VoltageProbe.Reset();
        }

        /// <summary>
        /// The probe settings box is shown only for a real probe, not for the placeholder at index
        /// 0.
        /// </summary>
        private void muSel_VoltageProbe_SelectedItemChanged(object sender, EventArgs e)
        {
            grpBx_DC_ProbeSettings.Visible = (muSel_VoltageProbe.SelectedIndex > 0);
            //
            if (rangeVoltage.SelectedIndex > 0 || !double.IsNaN(numDCUin.DoubleValue))
                Set_U_in();
            Reset_DC_MU();
        }

        /// <summary>
        /// Null when nothing is selected or the selection is not a BurdenResistor, including the
        /// placeholder.
        /// </summary>
        private BurdenResistor SelectedBurdenResistor
        {
            get
            {
                return muSel_HBR.SelectedItem as BurdenResistor;
            }
        }

        /// <summary>
        /// Null when the card selection is the placeholder or anything other than a GENRecorder.
        /// Most range and validation logic treats null as no card chosen.
        /// </summary>
        private GENRecorder SelectedGENRecorder
        {
            get
            {
                if (muSel_DCCard.SelectedItem is GENRecorder)
                    return muSel_DCCard.SelectedItem as GENRecorder;
                return null;
            }
        }

        /// <summary>
        /// RecorderModel.Unknown stands for no recorder, so checks against a specific model fail on
        /// their own.
        /// </summary>
        private RecorderModel SelectedRecorderModel
        {
            get
            {
                if (SelectedGENRecorder != null)
                    return SelectedGENRecorder.RecorderModel;
                return RecorderModel.Unknown;
            }
        }

        /// <summary>
        /// The setter picks the first item whose recorder Name, or ToString for other items, equals
        /// the value. When nothing matches it falls back to index 0, the placeholder.
        /// </summary>
        private string SelectedRecorderName
        {
            set
            {
                for (int index = 0; index < muSel_DCCard.ItemsCount; index++)
                {
                    GENRecorder hr = null;
                    if (muSel_DCCard.GetItem(index) is GENRecorder)
                    {
                        hr = muSel_DCCard.GetItem(index) as GENRecorder;
                        if (hr == null)
                            break;
                        if (hr.Name == value)
                        {
                            muSel_DCCard.SelectedIndex = index;
                            return;
                        }
                    }
                    else
                    {
                        string name = muSel_DCCard.GetItem(index).ToString();
                        if (name == value)
                        {
                            muSel_DCCard.SelectedIndex = index;
                            return;
                        }
                    }
                }
                //
                muSel_DCCard.SelectedIndex = 0;
            }
            get
            {
                if (SelectedGENRecorder != null)
                    return SelectedGENRecorder.Name;
                else
                    return muSel_DCCard.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// The CT selector appears when the method text contains "CT". The burden resistor selector
        /// appears only when the text contains "HBR" and the card is a GN610 model. Their
        /// VisibleChanged handlers then reset the selection to index 0.
        /// </summary>
        private void muSel_DCCurrentMethode_SelectedItemChanged(object sender, EventArgs e)
        {
            Reset_DC_MU();

            if (muSel_DCCurrentMethode == null || muSel_DC_CT == null)
                return;
            if (muSel_DCCurrentMethode.SelectedItem == null)
                return;
            //
            muSel_DC_CT.Visible = muSel_DCCurrentMethode.SelectedItem.ToString().Contains("CT");
            bool showHBRGrpBx = muSel_DCCurrentMethode.SelectedItem.ToString().Contains("HBR") && SelectedRecorderModel == RecorderModel.GN610;
            muSel_HBR.Visible = showHBRGrpBx;
            //
            if (rangeCurrent.SelectedIndex > 0 || numDCIin.IsValidEntry)
                Set_I_in();
        }

        /// <summary>
        /// The burden factor and current range are updated only if a range or valid current already
        /// exists. Results are cleared in every case.
        /// </summary>
        private void muSel_HBR_SelectedItemChanged(object sender, EventArgs e)
        {
            if (rangeCurrent.SelectedIndex > 0 || numDCIin.IsValidEntry)
            {
                SetBurdenFactor();
                Set_I_in();
            }
            Reset_DC_MU();
        }

        /// <summary>
        /// Maximum DC current of the selected sensor. 0 means no sensor is selected, and
        /// IsCurrentChannelOK skips its limit check.
        /// </summary>
        private double _CT_RangeMax_DC = 0;

        /// <summary>
        /// Takes the current factor and DC maximum from any BaseVoltageCurrentSensor. Any other
        /// selection resets the factor to 1.0 and the maximum to 0. The calibration time panel is
        /// shown only when a sensor is chosen and the CT selector is visible.
        /// </summary>
        private void muSel_DC_CT_SelectedItemChanged(object sender, EventArgs e)
        {
            Reset_DC_MU();

            bool ctIsUsed = false;
            _CT_RangeMax_DC = 0;
            if (muSel_DC_CT.SelectedItem is BaseVoltageCurrentSensor)
            {
                BaseVoltageCurrentSensor lem = muSel_DC_CT.SelectedItem as BaseVoltageCurrentSensor;
                _DC_factor_I_CT = lem.CurrentFactor;
                _CT_RangeMax_DC = lem.RangeMax_DC;
                rangeCurrent.SelectedSensor = lem;
                ctIsUsed = true;
            }
            else
            {
                rangeCurrent.SelectedSensor = null;
                _DC_factor_I_CT = 1.0;
            }
            rangeCurrent.FactorCT = _DC_factor_I_CT;
            SetBurdenFactor();

            DC_CT_ElapsedTime(ctIsUsed && muSel_DC_CT.Visible);
            if (rangeCurrent.SelectedIndex > 0 || numDCIin.IsValidEntry)
                Set_I_in();
        }

        /// <summary>
        /// The burden factor stays 1.0 unless the card is a GN610 model with a resistor selected.
        /// In that case the resistor's Resistance becomes the factor.
        /// </summary>
        private void SetBurdenFactor()
        {
            rangeCurrent.FactorBurden = 1.0;
            if (SelectedRecorderModel == RecorderModel.GN610)
            {
                BurdenResistor r = SelectedBurdenResistor;
                if (r != null)
                {
                    rangeCurrent.FactorBurden = r.Resistance;
                }
            }
        }

        /// <summary>
        /// Shows or hides the CT calibration time entry and clears it each time, so a stale month
        /// count never carries over to a newly chosen sensor.
        /// </summary>
        private void DC_CT_ElapsedTime(bool ShowGrpBx)
        {
            pnl_CT_Information.Visible = ShowGrpBx;
            numDCTimeCT1.Enabled = ShowGrpBx;
            numDCTimeCT1.DefaultValue = 12.0;
            numDCTimeCT1.Text = "";
        }

        /// <summary>
        /// When the text is empty it is filled with the control's current Value, so the user starts
        /// editing from a number.
        /// </summary>
        private void num_Enter(object sender, EventArgs e)
        {
            NumericUpDown upDown = sender as NumericUpDown;
            if (upDown.Text == "")
                upDown.Text = upDown.Value.ToString();
        }

        /// <summary>
        /// Suggests the middle voltage range of the selected recorder as the default. With 7 range
        /// values, index 7 / 2 = 3 is used. Without a recorder, the default passed in is kept.
        /// </summary>
        private void numDCUin_onGetDefaultValue(ref double defaultValue)
        {
            if (SelectedGENRecorder != null)
            {
                int range = SelectedGENRecorder.VoltageRange.Values.Length / 2;
                if (range >= 0)
                    defaultValue = SelectedGENRecorder.VoltageRange.Values[range];
            }
        }

        private void numDCUin_onValueChanged(object sender, EventArgs e)
        {
            Set_U_in();
        }

        /// <summary>
        /// An invalid voltage or a card index below 0 sends the range back to the placeholder and
        /// zeroes the range. In manual mode the range the user picked is passed to UpdateRange in
        /// place of the operating voltage, and in automatic mode the voltage itself is passed.
        /// </summary>
        private void Set_U_in()
        {
            if (!numDCUin.IsValidEntry || muSel_DCCard.SelectedIndex < 0)
            {
                rangeVoltage.SelectedIndex = 0;
                _U_DC_Range = 0;
                return;
            }
            double value = U_DC;
            if (muVoltageRangeSelection.Selection != rangeSelection.Automatically)
                value = rangeVoltage.GetValue();
            int range = -1;
            _U_DC_Range = rangeVoltage.UpdateRange(muVoltageRangeSelection.Selection, value, ref range);
            //
            Reset_DC_MU();
        }

        private void numDCIin_onValueChanged(object sender, EventArgs e)
        {
            Set_I_in();
        }

        /// <summary>
        /// Uses the middle current range of the recorder, multiplied by the CT factor, to give a
        /// primary current default. For example, with a factor of 1000 and a middle range of 2, the
        /// default is 2000.
        /// </summary>
        private void numDCIin_onGetDefaultValue(ref double defaultValue)
        {
            if (SelectedGENRecorder != null)
            {
                int range = SelectedGENRecorder.CurrentRange.Values.Length / 2;
                if (range >= 0)
                    defaultValue = _DC_factor_I_CT * SelectedGENRecorder.CurrentRange.Values[range];
                else
                    defaultValue = _DC_factor_I_CT * 0.5;
            }
        }

        /// <summary>
        /// Scales the operating current down to the card input and lets UpdateRange pick the card
        /// range, then scales that range back to a primary range. Example for GN610: I_DC = 100, CT
        /// factor 1000 and a 10 Ω resistor give 100 / 1000 * 10 = 1.0 at the card. If UpdateRange
        /// returns 2, then _I_DC_Range = 2 * 1000 / 10 = 200.
        /// </summary>
        private void Set_I_in()
        {
            Reset_DC_MU();
            if (!numDCIin.IsValidEntry || muSel_DCCard.SelectedIndex < 0)
            {
                rangeCurrent.SelectedIndex = 0;
                _I_DC_RangeCard = 0.0;
                _I_DC_Range = 0.0;
                return;
            }
            // Reset on every call so that a value left from an earlier GN310 or GN610 pass never
            // carries over. A GN610 without a selected burden resistor uses 1.0 instead.
            _I_DC_Amplifier_Shunt = 0.33;
            GENRecorder rec = SelectedGENRecorder;
            if (rec != null)
            {
                double value = I_DC / _DC_factor_I_CT;
                if (rec.RecorderModel == RecorderModel.GN610)
                {
                    BurdenResistor br = SelectedBurdenResistor;
                    if (br != null)
                        _I_DC_Amplifier_Shunt = br.Resistance;
                    else
                        _I_DC_Amplifier_Shunt = 1.0;
                    value = value * _I_DC_Amplifier_Shunt;
                }
                if (muCurrentRangeSelection.Selection != rangeSelection.Automatically) 
                    value = rangeCurrent.GetValue();
                int range = -1;
                _I_DC_RangeCard = rangeCurrent.UpdateRange(muCurrentRangeSelection.Selection, value, ref range);
                // For GN310 the burden step is skipped, and the shunt factor belonging to the
                // chosen range index is used. Range index 2 reads CurrentShuntFactors[1].
                if (SelectedRecorderModel == RecorderModel.GN310)
                {
                    // The shunt factor is read at range - 1, so range must be at least 1 and at
                    // most the array length. Otherwise the GN310 range falls back to 0.
                    if (rec.CurrentShuntFactors != null && range > 0 && range <= rec.CurrentShuntFactors.Length)
                    {
                        _I_DC_Range = _I_DC_RangeCard * _DC_factor_I_CT;
                        _I_DC_Amplifier_Shunt = rec.CurrentShuntFactors[range - 1];
                    }
                    else
                        _I_DC_Range = 0.0;
                }
                else if (SelectedRecorderModel == RecorderModel.GN610)
                {
                    // For GN610 the primary range is valid only while a burden resistor entry is
                    // selected. Any other model leaves the primary range at 0.
                    if (muSel_HBR.SelectedItem != null)
                    {
                        _I_DC_Range = _I_DC_RangeCard * _DC_factor_I_CT / _I_DC_Amplifier_Shunt;
                    }
                    else 
                        _I_DC_Range = 0.0;
                }
                else
                    _I_DC_Range = 0.0;
            }
        }

        /// <summary>
        /// Checks both operating values for a valid entry and then for zero, keeping only the first
        /// message. Any failure tints the input group, which the highlight timer later restores.
        /// </summary>
        private bool DC_InputSignalsComplete(ref string msg, ref string title)
        {
            bool error = false;
            if (!numDCUin.IsValidEntry)
            {
                error = true;
                msg = Resources.IDS_DC_VoltageInputSignalIncorrect;
            }
            if (!numDCIin.IsValidEntry)
            {
                if (!error)
                    msg = Resources.IDS_DC_CurrentInputSignalIncorrect;
                error = true;
            }
            if (numDCUin.DoubleValue == 0.0)
            {
                if (!error)
                    msg = Resources.IDS_DC_InputVoltageCanNotBeZero;
                error = true;
            }
            if (numDCIin.DoubleValue == 0.0)
            {
                if (!error)
                    msg = Resources.IDS_DC_InputCurrentCanNotBeZero;
                error = true;
            }
            //
            if (error)
                grpBx_DC_InputSignals.BackColor = Color.LightYellow;

            return !error;
        }

        /// <summary>
        /// A card index of 0 or less means the placeholder or nothing is selected. The temperature
        /// entry is checked only while that control is visible and enabled.
        /// </summary>
        private bool IsUsedHardwareComplete(ref string msg, ref string title)
        {
            bool error = false;
            // Used Hardware
            if (muSel_DCCard.SelectedIndex <= 0)
            {
                msg = Resources.IDS_NoCardSelected;
                grpBx_DC_UsedHardware.BackColor = Color.LightYellow;
                error = true;
            }
            // Temperatures
            if (temperatureControl1.Visible && temperatureControl1.Enabled && !temperatureControl1.IsValidEntry)
            {
                if (!error)
                    msg = Resources.IDS_IncorrectTemperatureEntry;
                error = true;
            }
            return !error;
        }

        /// <summary>
        /// Besides the selections, the chosen voltage range must not be below the operating
        /// voltage. Example: a 100 V range with 800 V entered fails, and the message shows both
        /// values with two decimals.
        /// </summary>
        private bool IsVoltageChannelOK(ref string msg, ref string title)
        {
            // Voltage Channel
            bool error = false;
            if (muSel_DCVoltageMethode.SelectedIndex <= 0)
            {
                msg = Resources.IDS_DC_VoltageInputNoMethodSelected;
                error = true;
            }
            if (rangeVoltage.SelectedIndex <= 0)
            {
                if (!error)
                    msg = Resources.IDS_DC_VoltageInputNoAppropriateRangeSelected;
                error = true;
            }
            if (muSel_VoltageProbe.Visible && muSel_VoltageProbe.SelectedIndex <= 0)
            {
                if (!error)
                    msg = "Voltage probe has not been selected.";
                error = true;
            }
            // range compared with measured value
            double value = rangeVoltage.GetValue();
            if (value < U_DC)
            {
                if (!error)
                {
                    string xx = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(value, 2, "V").Trim();
                    string uu = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(U_DC, 2, "V").Trim();
                    msg = string.Format(Resources.IDS_DC_VoltageRangeTooSmall, xx, uu);
                }
                error = true;
            }
            //
            if (error)
                grpBx_DC_Voltage.BackColor = Color.LightYellow;

            return !error;
        }

        /// <summary>
        /// Works the card range back to a primary current range in the same way as Set_I_in. The
        /// range is multiplied by the CT factor when the CT selector is visible and divided by the
        /// resistance when a burden resistor is visible and selected. Example: card range 2, factor
        /// 1000 and 10 Ω give 200 A, which must be at least I_DC.
        /// </summary>
        private bool IsCurrentChannelOK(ref string msg, ref string title)
        {
            // Current Channel
            bool error = false;
            if (muSel_DCCurrentMethode.SelectedIndex <= 0)
            {
                msg = Resources.IDS_DC_CurrentInputNoMethodSelected;
                error = true;
            }
            if (rangeCurrent.SelectedIndex <= 0)
            {
                if (!error)
                    msg = Resources.IDS_DC_CurrentInputNoAppropriateRangeSelected;
                error = true;
            }
            if (muSel_HBR.Visible && muSel_HBR.SelectedIndex <= 0)
            {
                if (!error)
                    msg = Resources.IDS_DC_BurdenResistorHasNotBeenSelected;
                error = true;
            }
            if (muSel_DC_CT.Visible && muSel_DC_CT.SelectedIndex <= 0)
            {
                if (!error)
                    msg = Resources.IDS_DC_CurrentNoCTHasBeenSelected;
                error = true;
            }
            // range compared with measured value
            double card_range = rangeCurrent.GetValue();
            if (SelectedGENRecorder != null)
            {
                double curr_range = card_range;
                if (muSel_DC_CT.Visible)
                    curr_range *= _DC_factor_I_CT;
                if (muSel_HBR.Visible)
                {
                    BurdenResistor hbr = SelectedBurdenResistor;
                    if (hbr != null)
                    {
                        curr_range /= hbr.Resistance;
                        // Dissipation in the burden resistor is the card-side current squared
                        // times its resistance. Example: 100 A through a factor of 1000 gives 0.1
                        // A, and 0.1² * 10 Ω = 0.1 W, which is compared with ContinuousPower.
                        double factor = I_DC / _DC_factor_I_CT;
                        double power = factor * factor * hbr.Resistance;
                        if (power > hbr.ContinuousPower)
                        {
                            if (!error)
                                msg = string.Format(Resources.IDS_DC_IncorrectPower, power, hbr.ContinuousPower, hbr.Name);
                            error = true;
                        }
                    }
                }
                if (curr_range < I_DC)
                {
                    if (!error)
                    {
                        // Equal values mean no CT or resistor changed the range, so the shorter
                        // message with only the card range is used.
                        if (card_range == curr_range)
                        {
                            msg = string.Format(Resources.IDS_DC_CurrentRangeTooSmall, card_range, I_DC);
                        }
                        else
                        {
                            msg = string.Format(Resources.IDS_DC_CurrentRangeTooSmall2, card_range, curr_range, I_DC);
                        }
                    }
                    error = true;
                }
                if (_CT_RangeMax_DC != 0 && I_DC > _CT_RangeMax_DC)
                {
                    string xx = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(_CT_RangeMax_DC, 2, "A").Trim();
                    string uu = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(I_DC, 2, "A").Trim();
                    msg = string.Format(Resources.IDS_DC_CurrentRangeExceededMaximumRangeSensor, uu, xx);
                    error = true;
                }
            }
            //
            if (error)
                grpBx_DC_Current.BackColor = Color.LightYellow;

            return !error;
        }

        private bool IsProbeSettingsOK(ref string msg, ref string title)
        {
            int numberOfErrors = 0;

            if (numberOfErrors != 0)
                grpBx_DC_ProbeSettings.BackColor = Color.LightYellow;

            return (numberOfErrors == 0);
        }

        /// <summary>
        /// The calibration time is required only while the CT information panel is both visible and
        /// enabled.
        /// </summary>
        private bool IsElapsedTimesOK(ref string msg, ref string title)
        {
            if (!this.pnl_CT_Information.Visible)
                return true;
            if (!this.pnl_CT_Information.Enabled)
                return true;
            bool error = false;
            if (!numDCTimeCT1.IsValidEntry)
            {
                msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT");
                error = true;
            }
            if (error)
                pnl_CT_Information.BackColor = Color.LightYellow;
            return !error;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure. Only that group gets
        /// its message and tint, and title is always set to the DC settings caption.
        /// </summary>
        private bool DC_SettingsComplete(ref string msg, ref string title)
        {
            // Check Correct entries
            title = Resources.IDS_DC_CheckDCSettings;
            // 
            // Used Hardware
            if (!IsUsedHardwareComplete(ref msg, ref title))
                return false;
            // 
            // Voltage Channel
            if (!IsVoltageChannelOK(ref msg, ref title))
                return false;

            // 
            // Current Channel
            if (!IsCurrentChannelOK(ref msg, ref title))
                return false;
            //
            // Probe settings
            if (!IsProbeSettingsOK(ref msg, ref title))
                return false;
            // 
            // CT Information
            if (!IsElapsedTimesOK(ref msg, ref title))
                return false;
            //
            return true;
        }

        /// <summary>
        /// Started when a calculation finishes with an error. After its 3000 ms interval it stops
        /// itself and returns every group that a check may have tinted to the normal control
        /// colour.
        /// </summary>
        private void timer_DCHighlightGroupBox_Tick(object sender, EventArgs e)
        {
            timer_DCHighlightGroupBox.Stop();
            grpBx_DC_InputSignals.BackColor = SystemColors.Control;
            grpBx_DC_ProbeSettings.BackColor = SystemColors.Control;
            grpBx_DC_Voltage.BackColor = SystemColors.Control;
            grpBx_DC_Current.BackColor = SystemColors.Control;
            pnl_CT_Information.BackColor = SystemColors.Control;
            grpBx_DC_UsedHardware.BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Keeps ticking until the panel's CountDownTick reports that the countdown is over, then
        /// stops.
        /// </summary>
        private void timer_DC_ProcessErrorCountDown_Tick(object sender, EventArgs e)
        {
            if (!muCalculatePanel1.CountDownTick())
                timer_DC_ProcessErrorCountDown.Stop();
        }

        /// <summary>
        /// Started after results are shown, with a 5000 ms interval. While the error countdown
        /// timer still runs it only waits, and otherwise it returns the progress bar to its minimum
        /// and stops.
        /// </summary>
        private void timer_DC_ProcessDone_Tick(object sender, EventArgs e)
        {
            if (timer_DC_ProcessErrorCountDown.Enabled)
            {
                return;
            }
            muCalculatePanel1.ProgressBarVisualisation(muCalculatePanel1.ProgressBarMinimum);
            timer_DC_ProcessDone.Stop();
        }

        /// <summary>
        /// Restores a setup from key-value test data read through MUHelper, switching both range
        /// modes to manual first. Missing ambient values fall back to 20 and 30, and a missing
        /// bandwidth falls back to 500000 Hz. It returns false early when a required CT name,
        /// resistor name or operating value is missing, leaving the fields set so far in place.
        /// </summary>
        public bool LoadTestData(string testData)
        {
            // Card
            SelectedRecorderName = MUHelper.GetStringValue("Card", testData);
            muSel_DCCard.Focus();
            //
            //
            muVoltageRangeSelection.Selection = rangeSelection.Manually;
            muVoltageRangeSelection.Focus();
            muCurrentRangeSelection.Selection = rangeSelection.Manually;
            muCurrentRangeSelection.Focus();
            //
            // Temperatures
            string units = MUHelper.GetStringValue("Ambient Units", testData);
            // Unit names are matched without regard to case, and any unknown or missing unit falls
            // back to Celsius.
            if (units.Equals("Celsius", StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;
            else if (units.Equals("Fahrenheit", StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
            else if (units.Equals("Kelvin", StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = TemperatureUnits.Kelvin;
            else
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;
            double tempLow = MUHelper.GetDoubleValue("Ambient Low", testData, 1.0);
            if (Double.IsNaN(tempLow))
                temperatureControl1.TemperatureFrom = 20.0;
            else
                temperatureControl1.TemperatureFrom = tempLow;
            double tempHigh = MUHelper.GetDoubleValue("Ambient High", testData, 1.0);
            if (Double.IsNaN(tempHigh))
                temperatureControl1.TemperatureTo = 30.0;
            else
                temperatureControl1.TemperatureTo = tempHigh;
            // Voltage Channel
            string method = MUHelper.GetStringValue("Voltage Method", testData);
            if (string.IsNullOrEmpty(method))
                muSel_DCVoltageMethode.SelectedIndex = muSel_DCVoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
            else
                muSel_DCVoltageMethode.SelectedIndex = muSel_DCVoltageMethode.IndexOf(method);
            muVoltageRangeSelection.Selection = muVoltageRangeSelection.String2RangeSelection(MUHelper.GetStringValue("VoltageRangeSelection", testData));
            double rangeU = U_DC;
            if (muVoltageRangeSelection.Selection != rangeSelection.Automatically)
            {
                double u = MUHelper.GetDoubleValue("VoltageRange", testData, 1.0);
                if (!Double.IsNaN(u))
                    rangeU = u;
            }
            int range = -1;
            _U_DC_Range = rangeVoltage.UpdateRange(muVoltageRangeSelection.Selection, rangeU, ref range);
            //
            // Current Channel
            string method2 = MUHelper.GetStringValue(MUHelper.TXT_CURRENT_METHODE, testData);
            if (string.IsNullOrEmpty(method2))
                muSel_DCCurrentMethode.SelectedIndex = muSel_DCCurrentMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
            else
            {
                muSel_DCCurrentMethode.SelectedIndex = muSel_DCCurrentMethode.IndexOf(method2);
                // If the stored method text is not in the list but names Card, HBR and CT, the
                // exact list spelling of that combination is tried instead.
                if (muSel_DCCurrentMethode.SelectedIndex == -1)
                {
                    if (method2.Contains("Card") && method2.Contains("HBR") && method2.Contains("CT"))
                    {
                        method2 = "Card&HBR & CT";
                        muSel_DCCurrentMethode.SelectedIndex = muSel_DCCurrentMethode.IndexOf(method2);
                    }
                }
            }
            if (method2.Contains("CT"))
            {
                string ct1 = MUHelper.GetStringValue("CT", testData);
                if (string.IsNullOrEmpty(ct1))
                    return false;
                cbxHelper.SetBaseSensorIndex(muSel_DC_CT, ct1);
                //
                // Elapsed Times
                double ts1 = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT1", testData, 1.0);
                if (!Double.IsNaN(ts1))
                    numDCTimeCT1.DoubleValue = ts1;
            }
            if (method2.Contains("HBR"))
            {
                string hbr = MUHelper.GetStringValue("HBR", testData);
                if (string.IsNullOrEmpty(hbr))
                    return false;
                cbxHelper.SetBaseSensorIndex(muSel_HBR, hbr);
            }
            muCurrentRangeSelection.Selection = muCurrentRangeSelection.String2RangeSelection(MUHelper.GetStringValue("CurrentRangeSelection", testData));
            double rangeI = I_DC;
            if (muCurrentRangeSelection.Selection != rangeSelection.Automatically)
            {
                double c = MUHelper.GetDoubleValue("CurrentRange", testData, 1.0);
                if (!Double.IsNaN(c))
                    rangeI = c;
            }
            range = -1;
            _I_DC_Range = rangeCurrent.UpdateRange(muCurrentRangeSelection.Selection, rangeI, ref range);
            //
            // Input Signals
            double a = MUHelper.GetDoubleValue("U_in", testData, 1.0);
            if (Double.IsNaN(a))
                return false;
            numDCUin.DoubleValue = a;
            numDCUin.Focus();
            double b = MUHelper.GetDoubleValue("I_in", testData, 1.0);
            if (Double.IsNaN(b))
                return false;
            numDCIin.DoubleValue = b;
            numDCIin.Focus();
            //
            double valueFc = MUHelper.GetDoubleValue("fc", testData, 1.0);
            if (Double.IsNaN(valueFc)) valueFc = 500000;
            muFc.DoubleValue = valueFc;
            _fc = valueFc;
            return true;
        }

        /// <summary>
        /// The sender's text, with any &amp; removed, picks the sample, so a menu caption such as
        /// "&amp;DC" matches "DC". Only "All" and "DC" fill in a sample setup, and any other text
        /// only clears results.
        /// </summary>
        public void DoLoadSample(object sender)
        {
            string s = sender.ToString();
            Reset_DC_MU();

            if (s.Contains("&"))
                s = s.Replace("&", "");
            if (s == "All" || s == "DC")
            {
                SelectedRecorderName = "GN310B";
                muSel_DCCard.Focus();

                muVoltageRangeSelection.Selection = rangeSelection.Automatically;
                muVoltageRangeSelection.Focus();
                muCurrentRangeSelection.Selection = rangeSelection.Automatically;
                muCurrentRangeSelection.Focus();
                muSel_DCVoltageMethode.SelectedIndex = muSel_DCVoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
                muSel_DCVoltageMethode.Focus();
                muSel_DCCurrentMethode.SelectedIndex = muSel_DCCurrentMethode.IndexOf(MUHelper.TXT_CARD_AND_CT);
                muSel_DCCurrentMethode.Focus();

                cbxHelper.SetBaseSensorIndex(muSel_DC_CT, "CTS200ID");

                temperatureControl1.SetTemperaturesCelsius(20.0, 35.0);
                numDCTimeCT1.DefaultValue = 12.0;
                numDCTimeCT1.DoubleValue = 12.0;
                numDCUin.DoubleValue = 800;
                numDCIin.DoubleValue = 100;
            }
        }

        private void grpBx_DC_ProbeSettings_VisibleChanged(object sender, EventArgs e)
        {
            grpBx_DC_ProbeSettings.Enabled = !grpBx_DC_ProbeSettings.Visible;
        }

        /// <summary>
        /// Whenever the CT selector is shown or hidden its selection returns to the placeholder, so
        /// a hidden sensor cannot remain selected.
        /// </summary>
        private void muSel_DC_CT_VisibleChanged(object sender, EventArgs e)
        {
            muSel_DC_CT.SelectedIndex = 0;
        }

        /// <summary>
        /// Same rule as for the CT selector: showing or hiding the burden resistor selector drops
        /// its selection.
        /// </summary>
        private void muSel_HBR_VisibleChanged(object sender, EventArgs e)
        {
            muSel_HBR.SelectedIndex = 0;
        }


        #region Calculations

        /// <summary>
        /// Set_U_in and Set_I_in run first, so the range fields match the current entries before
        /// they are copied into the calculator. Throws if ParentControl was never assigned. Results
        /// are shown only when Execute returns true.
        /// </summary>
        public bool DoCalculations()
        {
            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.DC);
            Set_U_in();
            Set_I_in();
            //
            _calculator.Uin = U_DC;
            _calculator.U_Range = _U_DC_Range;
            _calculator.Iin = I_DC;
            _calculator.I_Range = _I_DC_Range;

            _calculator.SelectedRecorderModel = SelectedRecorderModel;
            _calculator.I_Amplifier_Shunt = _I_DC_Amplifier_Shunt;
            _calculator.I_RangeCard = _I_DC_RangeCard;
            _calculator.TimeInMonths_CT1 = numDCTimeCT1.DoubleValue;
            _calculator.Fc = muFc.DoubleValue;
            _calculator.Temperature_Max_K = temperatureControl1.TemperatureToK;
            _calculator.Temperature_Min_K = temperatureControl1.TemperatureFromK;

            // The sensor is looked up by its display name, first in LEMS and then in
            // BELROFENSensors. If neither knows the name, no sensor is passed.
            if (muSel_DC_CT.Enabled)
            {
                LEMS lems = new LEMS();
                LEM lem = lems.GetLEMByName(muSel_DC_CT.SelectedItem.ToString());
                if (lem == null)
                {
                    BELROFENSensors belrofenSensors = new BELROFENSensors();
                    BELROFENSensor belrofenSensor = belrofenSensors.GetBELROFENSensorByName(muSel_DC_CT.SelectedItem.ToString());
                    if (belrofenSensor != null)
                    {
                        _calculator.CurrentSensor = belrofenSensor;
                    }
                    else
                    {
                        _calculator.CurrentSensor = null;
                    }
                }
                else
                {
                    _calculator.CurrentSensor = lem;
                }
            }
            else
            {
                _calculator.CurrentSensor = null;
            }

            if (muSel_HBR.Enabled)
                _calculator.BurdenResistor = SelectedBurdenResistor;
            else
                _calculator.BurdenResistor = null;

            if (_calculator.Execute())
            {
                ShowResults(_calculator);
                return true;
            }
            return false;
        }

        #region Show Results

        /// <summary>
        /// Results go to both the parent and the local panel, and the done timer later returns the
        /// progress bar to its start.
        /// </summary>
        private void ShowResults(Calculator calculator)
        {
            _parentControl.ShowResults(CalculationType.DC, calculator);
            muCalculatePanel1.ShowResults(calculator);
            timer_DC_ProcessDone.Start();
        }

        #endregion

        #endregion

        #region Handling Calculator Events

        /// <summary>
        /// Unhooking first means a repeated call never adds the same handler twice.
        /// </summary>
        private void HookToCalculator()
        {
            if (_calculator == null)
                return;
            UnhookFromCalculator();
            _calculator.OnResetOutputs += Calculator_OnResetOutputs;
            _calculator.onProgressChanged += Calculator_onProgressChanged;
            _calculator.onCalculationFinished += Calculator_onCalculationFinished;
            _calculator.onInputSignalsComplete += Calculator_onInputSignalsComplete;
            _calculator.onSettingsComplete += Calculator_onSettingsComplete;
        }

        /// <summary>
        /// Exceptions while removing handlers are swallowed, so disposal goes on regardless.
        /// </summary>
        private void UnhookFromCalculator()
        {
            if (_calculator == null)
                return;
            try
            {
                _calculator.OnResetOutputs -= Calculator_OnResetOutputs;
                _calculator.onProgressChanged -= Calculator_onProgressChanged;
                _calculator.onCalculationFinished -= Calculator_onCalculationFinished;
                _calculator.onInputSignalsComplete -= Calculator_onInputSignalsComplete;
                _calculator.onSettingsComplete -= Calculator_onSettingsComplete;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Answers the calculator's settings check. error is the inverse of DC_SettingsComplete,
        /// which also fills in msg and title.
        /// </summary>
        private void Calculator_onSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            error = !DC_SettingsComplete(ref msg, ref title);
        }

        /// <summary>
        /// Sets the input values title before the check, because DC_InputSignalsComplete fills in
        /// only the message.
        /// </summary>
        private void Calculator_onInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            title = Resources.IDS_DC_CheckInputValues;
            error = !DC_InputSignalsComplete(ref msg, ref title);
        }

        /// <summary>
        /// On error it shows the message, then starts the highlight timer to clear the tints and
        /// the countdown timer for the panel.
        /// </summary>
        private void Calculator_onCalculationFinished(object sender, bool error, string msg, string title)
        {
            if (error)
            {
                MessageBox.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                timer_DCHighlightGroupBox.Start();
                timer_DC_ProcessErrorCountDown.Start();
            }
        }

        private void Calculator_onProgressChanged(object sender, int prgbrValue)
        {
            muCalculatePanel1.ProgressBarVisualisation(prgbrValue);
        }

        private void Calculator_OnResetOutputs(object sender, EventArgs e)
        {
            Reset_DC_MU();
        }

        #endregion

        private void muCalculatePanel1_OnCalculationRequest(object sender, EventArgs e)
        {
            DoCalculations();
        }
        //
        #region Reset comboboxes
        //
        private void muSel_DCVoltageMethode_OnReset(object sender, EventArgs e)
        {
            muSel_DCVoltageMethode.AddItem(MUHelper.TXT_ONLY_CARD, true);
        }

        /// <summary>
        /// Adds every recorder the parent knows. Nothing is added while no parent or recorder list
        /// is available.
        /// </summary>
        private void muSel_DCCard_OnReset(object sender, EventArgs e)
        {
            List<GENRecorder> recs = ParentControl?.Recorders?.Recs;
            if (recs == null)
                return;
            for (int i = 0; i < recs.Count; i++)
            {
                this.muSel_DCCard.AddItem(recs[i], true);
            }
        }

        /// <summary>
        /// Refills the burden resistor list from a new BurdenResistors catalogue on each reset.
        /// </summary>
        private void muSel_HBR_OnReset(object sender, EventArgs e)
        {
            BurdenResistors brs = new BurdenResistors();
            for (int i = 0; i < brs.Resistors.Count; i++)
                muSel_HBR.AddItem(brs.Resistors[i], false);
        }


        #endregion

        private void rangeVoltage_OnValueChanged(object sender, EventArgs e)
        {
            Reset_DC_MU();
        }

        /// <summary>
        /// A new current range changes the primary range and shunt values, so they are computed
        /// again after the results are cleared.
        /// </summary>
        private void rangeCurrent_OnValueChanged(object sender, EventArgs e)
        {
            Reset_DC_MU();
            Set_I_in();
        }

        private void numDCTimeCT1_onValueChanged(object sender, EventArgs e)
        {
            Reset_DC_MU();
        }

        #region Component Designer generated code

        /// <summary>
        /// Container that owns the timers, tooltip and delay text box, so that Dispose releases
        /// them together.
        /// </summary>
        private IContainer components;
        private Label lbl_DC_Power;
        private GroupBox grpBx_DC_UsedHardware;
        private GroupBox grpBx_DC_Voltage;
        private GroupBox grpBx_DC_Current;
        private GroupBox grpBx_DC_ProbeSettings;
        private GroupBox grpBx_DC_InputSignals;
        private ToolTip toolTip1;
        /// <summary>
        /// Clears the yellow tint from the group boxes 3000 ms after a failed calculation.
        /// </summary>
        private Timer timer_DCHighlightGroupBox;
        /// <summary>
        /// Drives the error countdown in the calculate panel.
        /// </summary>
        private Timer timer_DC_ProcessErrorCountDown;
        /// <summary>
        /// Resets the progress bar 5000 ms after results are shown.
        /// </summary>
        private Timer timer_DC_ProcessDone;
        private TemperatureControl temperatureControl1;
        /// <summary>
        /// Range control for the current channel. Its CT and burden factors are set from code so it
        /// can show primary and card ranges.
        /// </summary>
        private muRangeControl rangeCurrent;
        private muRangeControl rangeVoltage;
        private TableLayoutPanel tableLayoutPanel1;
        private muCalculatePanel muCalculatePanel1;
        /// <summary>
        /// Operating voltage entry. The U_DC property reads it directly.
        /// </summary>
        private muNumInput numDCUin;
        /// <summary>
        /// Operating current entry. The I_DC property reads it directly.
        /// </summary>
        private muNumInput numDCIin;
        /// <summary>
        /// Card selector. Its items are the parent's GENRecorder objects plus the placeholder.
        /// </summary>
        private muSelectionInput muSel_DCCard;
        private muSelectionInput muSel_DCVoltageMethode;
        private muSelectionInput muSel_DCCurrentMethode;
        private muSelectionInput muSel_DC_CT;
        private muSelectionInput muSel_HBR;
        private muSelectionInput muSel_VoltageProbe;
        /// <summary>
        /// Bandwidth entry in Hz. Its value is mirrored into _fc.
        /// </summary>
        private muNumInput muFc;
        private Panel pnl_CT_Information;
        private Label label1;
        private muNumInput numDCTimeCT1;
        private TypeDelayTextBox typeDelayTextBox1;
        private muRangeSelection muVoltageRangeSelection;
        private muRangeSelection muCurrentRangeSelection;

        /// <summary>
        /// Disposes the component container along with the control. Handlers are removed from the
        /// calculator separately through the Disposed event.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires each control event to its handler. The operating defaults
        /// set here are replaced at startup by DC_StartUpAndReset.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.lbl_DC_Power = new Label();
            this.grpBx_DC_UsedHardware = new GroupBox();
            this.muFc = new muNumInput();
            this.muSel_DCCard = new muSelectionInput();
            this.grpBx_DC_Voltage = new GroupBox();
            this.muVoltageRangeSelection = new muRangeSelection();
            this.muSel_VoltageProbe = new muSelectionInput();
            this.muSel_DCVoltageMethode = new muSelectionInput();
            this.grpBx_DC_ProbeSettings = new GroupBox();
            this.rangeVoltage = new muRangeControl();
            this.grpBx_DC_Current = new GroupBox();
            this.muCurrentRangeSelection = new muRangeSelection();
            this.pnl_CT_Information = new Panel();
            this.label1 = new Label();
            this.numDCTimeCT1 = new muNumInput();
            this.typeDelayTextBox1 = new TypeDelayTextBox(this.components);
            this.muSel_HBR = new muSelectionInput();
            this.muSel_DC_CT = new muSelectionInput();
            this.muSel_DCCurrentMethode = new muSelectionInput();
            this.rangeCurrent = new muRangeControl();
            this.grpBx_DC_InputSignals = new GroupBox();
            this.numDCIin = new muNumInput();
            this.numDCUin = new muNumInput();
            this.toolTip1 = new ToolTip(this.components);
            this.timer_DCHighlightGroupBox = new Timer(this.components);
            this.timer_DC_ProcessErrorCountDown = new Timer(this.components);
            this.timer_DC_ProcessDone = new Timer(this.components);
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.muCalculatePanel1 = new muCalculatePanel();
            this.temperatureControl1 = new TemperatureControl();
            this.grpBx_DC_UsedHardware.SuspendLayout();
            this.grpBx_DC_Voltage.SuspendLayout();
            this.grpBx_DC_Current.SuspendLayout();
            this.pnl_CT_Information.SuspendLayout();
            this.numDCTimeCT1.SuspendLayout();
            this.grpBx_DC_InputSignals.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbl_DC_Power
            // 
            this.lbl_DC_Power.BackColor = Color.Transparent;
            this.lbl_DC_Power.Dock = DockStyle.Top;
            this.lbl_DC_Power.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbl_DC_Power.Location = new Point(0, 0);
            this.lbl_DC_Power.Margin = new Padding(0);
            this.lbl_DC_Power.Name = "lbl_DC_Power";
            this.lbl_DC_Power.Size = new Size(559, 22);
            this.lbl_DC_Power.TabIndex = 0;
            this.lbl_DC_Power.Text = "DC Power";
            this.lbl_DC_Power.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // grpBx_DC_UsedHardware
            // 
            this.grpBx_DC_UsedHardware.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.grpBx_DC_UsedHardware.Controls.Add(this.muFc);
            this.grpBx_DC_UsedHardware.Controls.Add(this.muSel_DCCard);
            this.grpBx_DC_UsedHardware.Location = new Point(7, 25);
            this.grpBx_DC_UsedHardware.Name = "grpBx_DC_UsedHardware";
            this.grpBx_DC_UsedHardware.Size = new Size(544, 101);
            this.grpBx_DC_UsedHardware.TabIndex = 1;
            this.grpBx_DC_UsedHardware.TabStop = false;
            this.grpBx_DC_UsedHardware.Text = "Used Acquisition Card";
            // 
            // muFc
            // 
            this.muFc.ColorInvalidNumericalEntry = Color.Salmon;
            this.muFc.ColorUnacceptedEntry = Color.LightYellow;
            this.muFc.ColorUnacceptedEntryLabel = Color.Red;
            this.muFc.DefaultValue = 500000D;
            this.muFc.Delay = 1800;
            this.muFc.DoubleValue = 500000D;
            this.muFc.Left_OutputValue = 129;
            this.muFc.Location = new Point(6, 73);
            this.muFc.Name = "muFc";
            this.muFc.Size = new Size(233, 20);
            this.muFc.TabIndex = 1;
            this.muFc.ToolTip = "Enter the cutoff frequency of the used card, use 500kHz in case of a wide-band filter";
            this.toolTip1.SetToolTip(this.muFc, "The cutt-off frequency of the used filter");
            this.muFc.Unit = "Hz";
            this.muFc.VariableName = "Measurement bandwidth:";
            this.muFc.Width_OutputValue = 40;
            this.muFc.onValueChanged += new EventHandler(this.muFc_onValueChanged);
            // 
            // muSel_DCCard
            // 
            this.muSel_DCCard.DisplayMember = "Name";
            this.muSel_DCCard.EnableQuestionmarkButton = false;
            this.muSel_DCCard.Location = new Point(8, 19);
            this.muSel_DCCard.Name = "muSel_DCCard";
            this.muSel_DCCard.SelectedIndex = -1;
            this.muSel_DCCard.SelectedItem = null;
            this.muSel_DCCard.Size = new Size(189, 21);
            this.muSel_DCCard.TabIndex = 0;
            this.muSel_DCCard.ToolTip = "Select the type of acquisition card";
            this.toolTip1.SetToolTip(this.muSel_DCCard, "Select the used hardware card");
            this.muSel_DCCard.VariableName = "&Card:";
            this.muSel_DCCard.SelectedItemChanged += new EventHandler(this.muSel_DCCard_SelectedItemChanged);
            this.muSel_DCCard.OnReset += new EventHandler(this.muSel_DCCard_OnReset);
            // 
            // grpBx_DC_Voltage
            // 
            this.grpBx_DC_Voltage.Controls.Add(this.muVoltageRangeSelection);
            this.grpBx_DC_Voltage.Controls.Add(this.muSel_VoltageProbe);
            this.grpBx_DC_Voltage.Controls.Add(this.muSel_DCVoltageMethode);
            this.grpBx_DC_Voltage.Controls.Add(this.grpBx_DC_ProbeSettings);
            this.grpBx_DC_Voltage.Controls.Add(this.rangeVoltage);
            this.grpBx_DC_Voltage.Dock = DockStyle.Fill;
            this.grpBx_DC_Voltage.Location = new Point(3, 3);
            this.grpBx_DC_Voltage.Name = "grpBx_DC_Voltage";
            this.grpBx_DC_Voltage.Size = new Size(269, 313);
            this.grpBx_DC_Voltage.TabIndex = 0;
            this.grpBx_DC_Voltage.TabStop = false;
            this.grpBx_DC_Voltage.Text = "Voltage";
            // 
            // muVoltageRangeSelection
            // 
            this.muVoltageRangeSelection.Location = new Point(7, 46);
            this.muVoltageRangeSelection.Name = "muVoltageRangeSelection";
            this.muVoltageRangeSelection.RadioLeftPosition = 64;
            this.muVoltageRangeSelection.Size = new Size(167, 39);
            this.muVoltageRangeSelection.TabIndex = 1;
            this.muVoltageRangeSelection.SelectionChanged += new EventHandler(this.SelectVoltageRange_CheckedChanged);
            // 
            // muSel_VoltageProbe
            // 
            this.muSel_VoltageProbe.EnableQuestionmarkButton = false;
            this.muSel_VoltageProbe.Location = new Point(7, 138);
            this.muSel_VoltageProbe.Name = "muSel_VoltageProbe";
            this.muSel_VoltageProbe.SelectedIndex = -1;
            this.muSel_VoltageProbe.SelectedItem = null;
            this.muSel_VoltageProbe.Size = new Size(189, 21);
            this.muSel_VoltageProbe.TabIndex = 3;
            this.muSel_VoltageProbe.ToolTip = "Select the DC voltage probe";
            this.muSel_VoltageProbe.VariableName = "&Probe:";
            this.muSel_VoltageProbe.SelectedItemChanged += new EventHandler(this.muSel_VoltageProbe_SelectedItemChanged);
            this.muSel_VoltageProbe.VisibleChanged += new EventHandler(this.muSel_VoltageProbe_VisibleChanged);
            // 
            // muSel_DCVoltageMethode
            // 
            this.muSel_DCVoltageMethode.EnableQuestionmarkButton = false;
            this.muSel_DCVoltageMethode.Location = new Point(7, 19);
            this.muSel_DCVoltageMethode.Name = "muSel_DCVoltageMethode";
            this.muSel_DCVoltageMethode.SelectedIndex = -1;
            this.muSel_DCVoltageMethode.SelectedItem = null;
            this.muSel_DCVoltageMethode.ShowQuestionmarkButton = false;
            this.muSel_DCVoltageMethode.Size = new Size(189, 21);
            this.muSel_DCVoltageMethode.TabIndex = 0;
            this.muSel_DCVoltageMethode.ToolTip = "Select the method used to measure the DC voltage input";
            this.muSel_DCVoltageMethode.VariableName = "&Method:";
            this.muSel_DCVoltageMethode.SelectedItemChanged += new EventHandler(this.muSel_DCVoltageMethode_SelectedItemChanged);
            this.muSel_DCVoltageMethode.OnReset += new EventHandler(this.muSel_DCVoltageMethode_OnReset);
            // 
            // grpBx_DC_ProbeSettings
            // 
            this.grpBx_DC_ProbeSettings.Location = new Point(79, 196);
            this.grpBx_DC_ProbeSettings.Name = "grpBx_DC_ProbeSettings";
            this.grpBx_DC_ProbeSettings.Size = new Size(112, 64);
            this.grpBx_DC_ProbeSettings.TabIndex = 4;
            this.grpBx_DC_ProbeSettings.TabStop = false;
            this.grpBx_DC_ProbeSettings.Text = "Probe settings";
            this.grpBx_DC_ProbeSettings.VisibleChanged += new EventHandler(this.grpBx_DC_ProbeSettings_VisibleChanged);
            // 
            // rangeVoltage
            // 
            this.rangeVoltage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rangeVoltage.FactorBurden = 1D;
            this.rangeVoltage.FactorCT = 1D;
            this.rangeVoltage.Left_OutputValue = 65;
            this.rangeVoltage.Location = new Point(7, 90);
            this.rangeVoltage.Margin = new Padding(0);
            this.rangeVoltage.MinimumSize = new Size(174, 0);
            this.rangeVoltage.Name = "rangeVoltage";
            this.rangeVoltage.RangeForeColor = Color.Red;
            this.rangeVoltage.SelectedIndex = -1;
            this.rangeVoltage.SelectedItem = null;
            this.rangeVoltage.Size = new Size(255, 43);
            this.rangeVoltage.TabIndex = 2;
            this.rangeVoltage.ToolTip = "The used range of the DC voltage channel";
            this.rangeVoltage.ToolTipPrimary = "The range at the input of the devider";
            this.rangeVoltage.ToolTipSecondary = "The range at the input of the card";
            this.rangeVoltage.Units = "";
            this.rangeVoltage.Width_OutputValue = 103;
            this.rangeVoltage.OnValueChanged += new EventHandler(this.rangeVoltage_OnValueChanged);
            // 
            // grpBx_DC_Current
            // 
            this.grpBx_DC_Current.Controls.Add(this.muCurrentRangeSelection);
            this.grpBx_DC_Current.Controls.Add(this.pnl_CT_Information);
            this.grpBx_DC_Current.Controls.Add(this.muSel_HBR);
            this.grpBx_DC_Current.Controls.Add(this.muSel_DC_CT);
            this.grpBx_DC_Current.Controls.Add(this.muSel_DCCurrentMethode);
            this.grpBx_DC_Current.Controls.Add(this.rangeCurrent);
            this.grpBx_DC_Current.Dock = DockStyle.Fill;
            this.grpBx_DC_Current.Location = new Point(278, 3);
            this.grpBx_DC_Current.Name = "grpBx_DC_Current";
            this.grpBx_DC_Current.Size = new Size(269, 313);
            this.grpBx_DC_Current.TabIndex = 1;
            this.grpBx_DC_Current.TabStop = false;
            this.grpBx_DC_Current.Text = "Current";
            // 
            // muCurrentRangeSelection
            // 
            this.muCurrentRangeSelection.Location = new Point(7, 46);
            this.muCurrentRangeSelection.Name = "muCurrentRangeSelection";
            this.muCurrentRangeSelection.RadioLeftPosition = 64;
            this.muCurrentRangeSelection.Size = new Size(167, 39);
            this.muCurrentRangeSelection.TabIndex = 1;
            this.muCurrentRangeSelection.SelectionChanged += new EventHandler(this.SelectCurrentRange_CheckedChanged);
            // 
            // pnl_CT_Information
            // 
            this.pnl_CT_Information.Controls.Add(this.label1);
            this.pnl_CT_Information.Controls.Add(this.numDCTimeCT1);
            this.pnl_CT_Information.Location = new Point(7, 196);
            this.pnl_CT_Information.Name = "pnl_CT_Information";
            this.pnl_CT_Information.Size = new Size(188, 88);
            this.pnl_CT_Information.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(165, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Elapsed time since last calibration";
            // 
            // numDCTimeCT1
            // 
            this.numDCTimeCT1.ColorInvalidNumericalEntry = Color.Salmon;
            this.numDCTimeCT1.ColorUnacceptedEntry = Color.LightYellow;
            this.numDCTimeCT1.ColorUnacceptedEntryLabel = Color.Red;
            this.numDCTimeCT1.Controls.Add(this.typeDelayTextBox1);
            this.numDCTimeCT1.DefaultValue = 12D;
            this.numDCTimeCT1.Delay = 1800;
            this.numDCTimeCT1.Left_OutputValue = 30;
            this.numDCTimeCT1.Location = new Point(60, 32);
            this.numDCTimeCT1.Name = "numDCTimeCT1";
            this.numDCTimeCT1.Size = new Size(107, 20);
            this.numDCTimeCT1.TabIndex = 1;
            this.numDCTimeCT1.ToolTip = "Enter the number of months elapsed since the last calibration for the CT used at the first phase";
            this.numDCTimeCT1.Unit = "Months";
            this.numDCTimeCT1.VariableName = "CT:";
            this.numDCTimeCT1.Width_OutputValue = 25;
            this.numDCTimeCT1.onValueChanged += new EventHandler(this.numDCTimeCT1_onValueChanged);
            // 
            // typeDelayTextBox1
            // 
            this.typeDelayTextBox1.Delay = 800;
            this.typeDelayTextBox1.Location = new Point(30, 0);
            this.typeDelayTextBox1.Name = "typeDelayTextBox1";
            this.typeDelayTextBox1.Size = new Size(25, 20);
            this.typeDelayTextBox1.TabIndex = 0;
            this.typeDelayTextBox1.TextAlign = HorizontalAlignment.Right;
            // 
            // muSel_HBR
            // 
            this.muSel_HBR.EnableQuestionmarkButton = false;
            this.muSel_HBR.Location = new Point(7, 138);
            this.muSel_HBR.Name = "muSel_HBR";
            this.muSel_HBR.SelectedIndex = -1;
            this.muSel_HBR.SelectedItem = null;
            this.muSel_HBR.Size = new Size(189, 21);
            this.muSel_HBR.TabIndex = 3;
            this.muSel_HBR.ToolTip = "Select the DC current burden resistor";
            this.muSel_HBR.VariableName = "&HBR:";
            this.muSel_HBR.SelectedItemChanged += new EventHandler(this.muSel_HBR_SelectedItemChanged);
            this.muSel_HBR.OnReset += new EventHandler(this.muSel_HBR_OnReset);
            this.muSel_HBR.VisibleChanged += new EventHandler(this.muSel_HBR_VisibleChanged);
            // 
            // muSel_DC_CT
            // 
            this.muSel_DC_CT.EnableQuestionmarkButton = false;
            this.muSel_DC_CT.Location = new Point(7, 165);
            this.muSel_DC_CT.Name = "muSel_DC_CT";
            this.muSel_DC_CT.SelectedIndex = -1;
            this.muSel_DC_CT.SelectedItem = null;
            this.muSel_DC_CT.Size = new Size(189, 21);
            this.muSel_DC_CT.TabIndex = 4;
            this.muSel_DC_CT.ToolTip = "Select the DC current CT (current transducer)";
            this.muSel_DC_CT.VariableName = "&CT:";
            this.muSel_DC_CT.SelectedItemChanged += new EventHandler(this.muSel_DC_CT_SelectedItemChanged);
            this.muSel_DC_CT.VisibleChanged += new EventHandler(this.muSel_DC_CT_VisibleChanged);
            // 
            // muSel_DCCurrentMethode
            // 
            this.muSel_DCCurrentMethode.EnableQuestionmarkButton = false;
            this.muSel_DCCurrentMethode.Location = new Point(7, 19);
            this.muSel_DCCurrentMethode.Name = "muSel_DCCurrentMethode";
            this.muSel_DCCurrentMethode.SelectedIndex = -1;
            this.muSel_DCCurrentMethode.SelectedItem = null;
            this.muSel_DCCurrentMethode.ShowQuestionmarkButton = false;
            this.muSel_DCCurrentMethode.Size = new Size(189, 21);
            this.muSel_DCCurrentMethode.TabIndex = 0;
            this.muSel_DCCurrentMethode.ToolTip = "Select the method used to measure the DC current input";
            this.muSel_DCCurrentMethode.VariableName = "&Method:";
            this.muSel_DCCurrentMethode.SelectedItemChanged += new EventHandler(this.muSel_DCCurrentMethode_SelectedItemChanged);
            // 
            // rangeCurrent
            // 
            this.rangeCurrent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rangeCurrent.FactorBurden = 1D;
            this.rangeCurrent.FactorCT = 1D;
            this.rangeCurrent.Left_OutputValue = 64;
            this.rangeCurrent.Location = new Point(7, 90);
            this.rangeCurrent.Margin = new Padding(0);
            this.rangeCurrent.MinimumSize = new Size(174, 0);
            this.rangeCurrent.Name = "rangeCurrent";
            this.rangeCurrent.RangeForeColor = Color.Red;
            this.rangeCurrent.SelectedIndex = -1;
            this.rangeCurrent.SelectedItem = null;
            this.rangeCurrent.Size = new Size(255, 43);
            this.rangeCurrent.TabIndex = 2;
            this.rangeCurrent.ToolTip = "The used range of the DC current channel";
            this.rangeCurrent.ToolTipPrimary = "The primary range resulting from a combination of selected sensors";
            this.rangeCurrent.ToolTipSecondary = "The range at the input of the card";
            this.rangeCurrent.Units = "";
            this.rangeCurrent.Width_OutputValue = 103;
            this.rangeCurrent.OnValueChanged += new EventHandler(this.rangeCurrent_OnValueChanged);
            // 
            // grpBx_DC_InputSignals
            // 
            this.grpBx_DC_InputSignals.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.grpBx_DC_InputSignals.Controls.Add(this.numDCIin);
            this.grpBx_DC_InputSignals.Controls.Add(this.numDCUin);
            this.grpBx_DC_InputSignals.Location = new Point(7, 489);
            this.grpBx_DC_InputSignals.Name = "grpBx_DC_InputSignals";
            this.grpBx_DC_InputSignals.Size = new Size(544, 160);
            this.grpBx_DC_InputSignals.TabIndex = 4;
            this.grpBx_DC_InputSignals.TabStop = false;
            this.grpBx_DC_InputSignals.Text = "Input Signals";
            // 
            // numDCIin
            // 
            this.numDCIin.ColorInvalidNumericalEntry = Color.Salmon;
            this.numDCIin.ColorUnacceptedEntry = Color.LightYellow;
            this.numDCIin.ColorUnacceptedEntryLabel = Color.Red;
            this.numDCIin.DefaultValue = 180D;
            this.numDCIin.Delay = 1800;
            this.numDCIin.Location = new Point(6, 45);
            this.numDCIin.Name = "numDCIin";
            this.numDCIin.Size = new Size(160, 20);
            this.numDCIin.TabIndex = 1;
            this.numDCIin.ToolTip = "Enter the value of the DC operating current";
            this.toolTip1.SetToolTip(this.numDCIin, "The input current level");
            this.numDCIin.Unit = "A";
            this.numDCIin.VariableName = "I_in:";
            this.numDCIin.Width_OutputValue = 70;
            this.numDCIin.onValueChanged += new EventHandler(this.numDCIin_onValueChanged);
            this.numDCIin.onGetDefaultValue += new muNumInput.GetDefaultValueEventHandler(this.numDCIin_onGetDefaultValue);
            // 
            // numDCUin
            // 
            this.numDCUin.ColorInvalidNumericalEntry = Color.Salmon;
            this.numDCUin.ColorUnacceptedEntry = Color.LightYellow;
            this.numDCUin.ColorUnacceptedEntryLabel = Color.Red;
            this.numDCUin.DefaultValue = 400D;
            this.numDCUin.Delay = 1800;
            this.numDCUin.Location = new Point(6, 19);
            this.numDCUin.Name = "numDCUin";
            this.numDCUin.Size = new Size(160, 20);
            this.numDCUin.TabIndex = 0;
            this.numDCUin.ToolTip = "Enter the value of the DC operating voltage";
            this.toolTip1.SetToolTip(this.numDCUin, "The input voltage level");
            this.numDCUin.Unit = "V";
            this.numDCUin.VariableName = "U_in:";
            this.numDCUin.Width_OutputValue = 70;
            this.numDCUin.onValueChanged += new EventHandler(this.numDCUin_onValueChanged);
            this.numDCUin.onGetDefaultValue += new muNumInput.GetDefaultValueEventHandler(this.numDCUin_onGetDefaultValue);
            // 
            // timer_DCHighlightGroupBox
            // 
            this.timer_DCHighlightGroupBox.Interval = 3000;
            this.timer_DCHighlightGroupBox.Tick += new EventHandler(this.timer_DCHighlightGroupBox_Tick);
            // 
            // timer_DC_ProcessErrorCountDown
            // 
            this.timer_DC_ProcessErrorCountDown.Tick += new EventHandler(this.timer_DC_ProcessErrorCountDown_Tick);
            // 
            // timer_DC_ProcessDone
            // 
            this.timer_DC_ProcessDone.Interval = 5000;
            this.timer_DC_ProcessDone.Tick += new EventHandler(this.timer_DC_ProcessDone_Tick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpBx_DC_Voltage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpBx_DC_Current, 1, 0);
            this.tableLayoutPanel1.Location = new Point(4, 132);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 71.47335F));
            this.tableLayoutPanel1.Size = new Size(550, 319);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // muCalculatePanel1
            // 
            this.muCalculatePanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.muCalculatePanel1.Location = new Point(7, 655);
            this.muCalculatePanel1.Name = "muCalculatePanel1";
            this.muCalculatePanel1.Size = new Size(544, 208);
            this.muCalculatePanel1.TabIndex = 5;
            this.muCalculatePanel1.OnCalculationRequest += new EventHandler(this.muCalculatePanel1_OnCalculationRequest);
            // 
            // temperatureControl1
            // 
            this.temperatureControl1.LabelEntry = "Ambient:";
            this.temperatureControl1.Location = new Point(9, 457);
            this.temperatureControl1.MaximumTemperatureValue = 200D;
            this.temperatureControl1.MinimumTemperaturValue = -273.15D;
            this.temperatureControl1.Name = "temperatureControl1";
            this.temperatureControl1.Size = new Size(194, 27);
            this.temperatureControl1.TabIndex = 3;
            this.temperatureControl1.TemperatureForeColor = SystemColors.ControlText;
            this.temperatureControl1.TemperatureFrom = 20D;
            this.temperatureControl1.TemperatureTo = 30D;
            this.temperatureControl1.ToolTip = "Enter the ambient temperature interval";
            this.temperatureControl1.onValueChanged += new EventHandler(this.temperatureControl1_onValueChanged);
            // 
            // DCPowerControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.muCalculatePanel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.temperatureControl1);
            this.Controls.Add(this.grpBx_DC_InputSignals);
            this.Controls.Add(this.grpBx_DC_UsedHardware);
            this.Controls.Add(this.lbl_DC_Power);
            this.Name = "DCPowerControl";
            this.Size = new Size(559, 866);
            this.Load += new EventHandler(this.Main_Load);
            this.grpBx_DC_UsedHardware.ResumeLayout(false);
            this.grpBx_DC_Voltage.ResumeLayout(false);
            this.grpBx_DC_Current.ResumeLayout(false);
            this.pnl_CT_Information.ResumeLayout(false);
            this.pnl_CT_Information.PerformLayout();
            this.numDCTimeCT1.ResumeLayout(false);
            this.numDCTimeCT1.PerformLayout();
            this.grpBx_DC_InputSignals.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
