/*
 * Runs the AC power input sheet. It collects the card, voltage channel, current channel, sensor,
 * temperature and input-signal entries, checks them, copies them into an ACDCCalculator, and
 * passes the results to the parent control and the calculate panel. Loading does three things in
 * order: it selects the card and applies stored settings, fills the lists, then applies the
 * startup defaults. The _busyInitiating flag stops values written during loading from triggering
 * resets. Most entry changes call Reset_AC_MU to clear stale results, and the voltage and current
 * setters recompute the range fields that DoCalculations hands to the calculator. The calculator
 * calls back through hooked events to run the completeness checks; these colour the faulty group
 * boxes, and a timer later restores the colours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Perception.Core.Extensions;
using Perception.Sheets.MU.Controls;
using Perception.Sheets.MU.Models;
using Perception.Sheets.MU.Properties;
using Perception.Sheets.MU.ViewModels;

namespace Perception.Sheets.MU
{
    public partial class ACPowerControl : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Owning sheet. It supplies the recorder list for the card widget, the data-source pool
        /// that is reset for CalculationType.AC, and the shared result display. AC_StartUpAndReset
        /// does nothing while this is null, and DoCalculations and ShowResults need it to be set.
        /// </summary>
        private MU_CalculationsControl _parentControl;
        /// <summary>
        /// Created once in the constructor and hooked there. Every calculation writes its inputs
        /// into this instance, and GetPowerResults reads its outputs back.
        /// </summary>
        private ACDCCalculator _calculator;
        /// <summary>
        /// Passed to the calculate panel in the constructor to limit the digits shown in results.
        /// </summary>
        private int _maxDecimalDigitsDisplayed = 5;
        /// <summary>
        /// Backing value for MarkMissingInformation. Set_U_RMS and Set_I_RMS also read it to choose
        /// between red and normal text for a range they could not resolve.
        /// </summary>
        private bool _markMissingInformation;

        /// <summary>
        /// Voltage range returned by rangeVoltage.UpdateRange. Set_U_RMS sets it to 0 when the
        /// voltage entry is invalid or no card is selected. DoCalculations copies it to the
        /// calculator as U_Range.
        /// </summary>
        private double _U_range = 100;
        /// <summary>
        /// Primary-side current range: the card range scaled back through the CT factor and, for
        /// the burden-resistor model, divided by the resistance. It is 0 whenever Set_I_RMS cannot
        /// work out a range.
        /// </summary>
        private double _I_range = 1;
        /// <summary>
        /// Current range at the card input. Set_I_RMS resets it to 1 on every call, and only the
        /// per-range-shunt branch replaces it with the chosen range value.
        /// </summary>
        private double _I_rangeCard = 1;
        /// <summary>
        /// Shunt or burden resistance on the current path. Set_I_RMS resets it to 0.330 on each
        /// call, then replaces it with the selected burden resistance (1 when none is selected) or
        /// with the recorder's shunt factor for the chosen range.
        /// </summary>
        private double _I_Amplifier_Shunt = 0.330;
        /// <summary>
        /// Current factor of the selected CT, or 1 without one. Set_I_RMS divides the entered
        /// current by it to get the card-side amplitude and multiplies the range by it to get back
        /// to the primary side.
        /// </summary>
        private double _factorCT = 1d;
        /// <summary>
        /// Largest AC current of the selected CT. A value of 0 means no CT is selected, and
        /// IsCurrentChannelOK then skips its sensor-limit check.
        /// </summary>
        private double _CT_RangeMax = 0;
        /// <summary>
        /// Filter cutoff in Hz. It follows muFc after loading and on edits, and UnRegister writes
        /// it to Settings unless it is NaN.
        /// </summary>
        private double _fc = 500_000;
        /// <summary>
        /// Created lazily by the first UpdateChart_InputSignals call. Later updates only change its
        /// properties, and the view model built on it stays bound to the graph.
        /// </summary>
        private IInputSignalsModel _model;
        private InputSignalsViewModel _vm;
        /// <summary>
        /// Re-entry guard for the card selection handler, which itself resets and reselects the
        /// card widget.
        /// </summary>
        private bool _isBusy_muSel_ACCard_SelectedIndexChanged = false;

        /// <summary>
        /// Stays true until the first Load event has finished. muFc and temperature change handlers
        /// return early while it is set, so the stored values written during loading do not trigger
        /// resets.
        /// </summary>
        private bool _busyInitiating = true;

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// The entered RMS voltage. It can be NaN when the field is empty or invalid, so callers
        /// test IsValidEntry or IsNaN before relying on it.
        /// </summary>
        private double U_RMS => numAC_U_RMS_in.DoubleValue;
        private double I_RMS => numAC_I_RMS_in.DoubleValue;

        /// <summary>
        /// Lets the owner read results from the same calculator this control fills and executes.
        /// </summary>
        public ACDCCalculator Calculator => _calculator;

        #endregion Properties

        #region Constructors

        public ACPowerControl()
        {
            // Must run first, because the lines after it use designer-created controls such as
            // muCalculatePanel1.
            InitializeComponent();

            // Initiate the calculator and connect the signals
            _calculator = new ACDCCalculator();
            muCalculatePanel1.MaxDecimalDigitsDisplayed = _maxDecimalDigitsDisplayed;
            // Subscribes this control to the calculator's reset, progress, finish and
            // completeness-check events. Those callbacks are how validation and result display
            // reach the UI.
            HookToCalculator();

            // -- Events --
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // The OxyPlotModel must later be converted to OxyPlotViewModel with DelayNotification==false.
            // Thereby, GuiThread is invoked several times. In case the session's GuiThread has aborted,
            // the exception will bubble up and terminate the process. Therefore remove "Document" :
            if (inputSignalsGraph1 is not null)
                inputSignalsGraph1.DataContext = null;

            // Both stay null until a chart update creates them, so the null-conditional calls
            // cover a control that never drew a graph.
            _vm?.Dispose();
            _model?.Dispose();

            // Detaches the calculator events so they no longer reach a disposed control.
            UnhookFromCalculator();
        }
        #endregion

        #region Load

        /// <summary>
        /// Load event handler. It clears _busyInitiating only after the whole load sequence, so
        /// change events raised while stored settings are applied are ignored.
        /// </summary>
        public void Main_Load(object sender, EventArgs e)
        {
            if (IsInDesignMode)
                return;

            // The overload below does the work. Calling it separately reloads everything without
            // touching the init flag.
            Main_Load();

            _busyInitiating = false;
        }

        /// <summary>
        /// The order matters. The card selection and stored settings come first, then the HBR, CT
        /// and probe lists are filled, and then the startup defaults are applied; that last step
        /// needs ParentControl to be set.
        /// </summary>
        public void Main_Load()
        {
            if (IsInDesignMode)
                return;

            InitCardSelection();

            AC_Load();

            AC_StartUpAndReset();
        }

        /// <summary>
        /// DesignMode is false inside constructors and in nested user controls. The LicenseManager
        /// usage mode also reports design time in those cases, so both checks are used.
        /// </summary>
        private bool IsInDesignMode
        {
            get
            {
                if (DesignMode)
                    return true;

                return (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
            }
        }

        #endregion Load

        #region Marking Missing Information

        /// <summary>
        /// The setter passes the flag to each input widget listed. The range text colour is
        /// recomputed only the next time Set_U_RMS or Set_I_RMS runs.
        /// </summary>
        [DesignOnly(false)]
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set
            {
                _markMissingInformation = value;
                muSel_ACCard.MarkMissingInformation = value;
                temperatureControl1.MarkMissingInformation = value;
                muSel_VoltageMethode.MarkMissingInformation = value;
                rangeVoltage.MarkMissingInformation = value;
                muSel_VoltageProbe.MarkMissingInformation = value;
                muSel_CurrentMethode.MarkMissingInformation = value;
                rangeCurrent.MarkMissingInformation = value;
                muSel_HBR.MarkMissingInformation = value;
                muSel_CT.MarkMissingInformation = value;
                numTimeCT1.MarkMissingInformation = value;
                numTimeCT2.MarkMissingInformation = value;
                numTimeCT3.MarkMissingInformation = value;
                numAC_U_RMS_in.MarkMissingInformation = value;
                numAC_I_RMS_in.MarkMissingInformation = value;
                numf.MarkMissingInformation = value;
                numPhi.MarkMissingInformation = value;
            }
        }

        #endregion Marking Missing Information

        #region TemperatureUnits

        /// <summary>
        /// Same effect as the TemperatureUnits property setter below.
        /// </summary>
        public void SetTemperatureUnits(TemperatureUnits tempUnits)
        {
            temperatureControl1.TemperatureUnits = tempUnits;
        }

        #endregion TemperatureUnits

        #region AC Load

        /// <summary>
        /// Clears the voltage, current and frequency entries and rebuilds the burden-resistor, CT
        /// and probe lists. Phi and the CT elapsed times are left untouched.
        /// </summary>
        private void AC_Load()
        {
            numAC_U_RMS_in.Clear();
            numAC_I_RMS_in.Clear();
            numf.Clear();
            
            // muSel_HBR
            muSel_HBR.Clear(true);
            // muSel_HBR_OnReset, wired to this widget's OnReset event in the designer, supplies
            // the burden resistor items.
            muSel_HBR.Reset();

            // muSel_CT
            muSel_CT.Clear(true);
            muSel_CT.Reset();
            // The CT list is the first sensor catalog followed by the second, both created afresh
            // on each load. DoCalculations later resolves the selected CT by name against the same
            // two catalogs.
            LEMS lEMS = new LEMS();
            for (int i = 0; i < lEMS.Sensors.Count; i++)
            {
                muSel_CT.AddItem(lEMS.Sensors[i], false);
            }
            BELROFENSensors belroFenSensors = new BELROFENSensors();
            for (int i = 0; i < belroFenSensors.Sensors.Count; i++)
            {
                muSel_CT.AddItem(belroFenSensors.Sensors[i], false);
            }

            // muSel_VoltageProbe
            muSel_VoltageProbe.Clear(true);
            muSel_VoltageProbe.AddItem(@"HVD10", false);
            muSel_VoltageProbe.AddItem(@"HVD50R", false);
        }

        #endregion AC Load

        #region Get Results

        /// <summary>
        /// Returns false with all four outputs set to NaN when no calculator exists. Otherwise it
        /// copies power, power range, and absolute and relative uncertainty from the last
        /// calculation and returns true. It does not check whether a calculation has run.
        /// </summary>
        internal bool GetPowerResults(out double P, out double PRange, out double u, out double w)
        {
            if (_calculator == null)
            {
                P = double.NaN;
                PRange = double.NaN;
                u = double.NaN;
                w = double.NaN;
                return false;
            }

            P = _calculator.P;
            PRange = _calculator.P_Range;
            u = _calculator.P_Uncertainty_Abs;
            w = _calculator.P_Uncertainty_Rel;

            return true;
        }

        #endregion Get Results

        #region AC StartUp and Reset

        private void InitCardSelection()
        {
            // Resets the card widget to the items added by muSel_ACCard_OnReset, then overwrites
            // the entries with the stored ones.
            muSel_ACCard.Reset();
            SetPersistentEntries();
        }

        /// <summary>
        /// Overruling all entries by those from persistent storage
        /// </summary>
        private void SetPersistentEntries()
        {
            // A stored NaN cutoff counts as "never saved" and falls back to 500 000 Hz. _fc then
            // mirrors whichever value the widget holds.
            if (double.IsNaN(Settings.Default.AC_Fc))
            {
                muFc.DoubleValue = 500_000;
            }
            else
            {
                muFc.DoubleValue = Settings.Default.AC_Fc;
            }
            _fc = muFc.DoubleValue;

            // Temperatures are stored in Celsius whatever unit is displayed. Range selection modes
            // are stored as int and converted back with Int2RangeSelection, which mirrors the
            // casts in UnRegister.
            temperatureControl1.SetTemperaturesCelsius(Settings.Default.AC_T_From, Settings.Default.AC_T_To);
            muVoltageRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Settings.Default.AC_VoltageRange_Selelction);
            muCurrentRangeSelection.Selection = muRangeSelection.Int2RangeSelection(Settings.Default.AC_CurrentRange_Selelction);
        }

        #endregion AC StartUp and Reset

        #region OnEvents

        private void muFc_onValueChanged(object sender, EventArgs e)
        {
            // SetPersistentEntries writes muFc during loading; this guard keeps that write from
            // resetting results before the sheet is ready.
            if (_busyInitiating)
                return;
            _fc = muFc.DoubleValue;

            Reset_AC_MU();
        }

        private void temperatureControl1_onValueChanged(object sender, EventArgs e)
        {
            // Same guard as for muFc, because loading also writes the stored temperatures.
            if (_busyInitiating)
                return;

            Reset_AC_MU();
        }

        #endregion OnEvents

        #region More AC Starup Routines

        private void AC_StartUpAndReset()
        {
            // Without a parent there is no data-source pool to reset, so startup defaults are not
            // applied at all.
            if (_parentControl == null)
                return;

            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.AC);
            // Each range combo is made selectable according to its Manual/Automatic selector
            // before ranges are chosen.
            rangeVoltage.Selectable = muVoltageRangeSelection.Selectable;
            rangeCurrent.Selectable = muCurrentRangeSelection.Selectable;
            muSel_CT.Visible = false;
            chartHost.Visible = false;

            // Values are cleared to NaN and DefaultValue is set on each field. The defaults (280
            // V, 94 A, 400 Hz, 5°, 12 months) match the sample values loaded by DoLoadSample.
            numAC_U_RMS_in.DoubleValue = double.NaN;
            numAC_U_RMS_in.DefaultValue = 280;
            numAC_I_RMS_in.DoubleValue = double.NaN;
            numAC_I_RMS_in.DefaultValue = 94;
            numf.DefaultValue = 400;
            numf.DoubleValue = double.NaN;
            numPhi.DefaultValue = 5;
            numPhi.DoubleValue = double.NaN;
            numTimeCT1.DefaultValue = 12;
            numTimeCT1.DoubleValue = double.NaN;
            numTimeCT2.DefaultValue = 12;
            numTimeCT2.DoubleValue = double.NaN;
            numTimeCT3.DefaultValue = 12;
            numTimeCT3.DoubleValue = double.NaN;

            // Method widgets go back to their OnReset contents, and the range combos to index 0.
            // Index 0 is the SELECT placeholder that InitRanges inserts, and the validity checks
            // treat it as no selection.
            muSel_ACCard.Reset();
            muSel_VoltageMethode.Reset();

            rangeVoltage.SelectedIndex = 0;
            
            muSel_CurrentMethode.Reset();

            rangeCurrent.SelectedIndex = 0;

            muSel_CT.Reset();
            // The burden resistor goes back to its first entry. The current-channel check treats
            // index 0 as not selected.
            muSel_HBR.SelectedIndex = 0;
            
            // Clears any previous results after the defaults have replaced the inputs.
            Reset_AC_MU();

        }

        #endregion More AC Starup Routines

        #region UnRegister

        /// <summary>
        /// Persists the cutoff frequency (skipped when NaN), the temperature interval in Celsius
        /// and both range selection modes, then saves. SetPersistentEntries reads the same keys
        /// back on the next load.
        /// </summary>
        internal void UnRegister()
        {
            if (!double.IsNaN(_fc))
            {
                Settings.Default.AC_Fc = _fc;
            }
            temperatureControl1.GetTemperaturesCelsius(out double newTemperatureFromC_value, out double newTemperatureToC_value);
            Settings.Default.AC_T_From = newTemperatureFromC_value;
            Settings.Default.AC_T_To = newTemperatureToC_value;
            Settings.Default.AC_VoltageRange_Selelction = (int)muVoltageRangeSelection.Selection;
            Settings.Default.AC_CurrentRange_Selelction = (int)muCurrentRangeSelection.Selection;
            Settings.Default.Save();
        }

        #endregion UnRegister

        #region Parent Control, Card Selection, Card Range

        public TemperatureUnits TemperatureUnits
        {
            // Shares the unit setting with the temperature widget, so SetTemperatureUnits and this
            // property have the same effect.
            get { return temperatureControl1.TemperatureUnits; }
            set { temperatureControl1.TemperatureUnits = value; }
        }

        public MU_CalculationsControl ParentControl
        {
            get { return _parentControl; }
            set { _parentControl = value; }
        }

        /// <summary>
        /// Null when nothing is selected or the selected item is not a BurdenResistor, for example
        /// the placeholder.
        /// </summary>
        private BurdenResistor SelectedBurdenResistor => muSel_HBR.SelectedItem as BurdenResistor;

        /// <summary>
        /// Null when the selected card item is not a GENRecorder. Several checks use this to skip
        /// recorder-specific logic.
        /// </summary>
        private GENRecorder SelectedGENRecorder
        {
            get
            {
                if (muSel_ACCard.SelectedItem is GENRecorder)
                    return muSel_ACCard.SelectedItem as GENRecorder;
                else
                    return null;
            }
        }

        private RecorderModel SelectedRecorderModel
        {
            get
            {
                // Unknown when no GENRecorder is selected. That sends Set_I_RMS and
                // SetBurdenFactor down their neutral paths.
                if (SelectedGENRecorder != null)
                    return SelectedGENRecorder.RecorderModel;
                else
                    return RecorderModel.Unknown;
            }
        }

        /// <summary>
        /// Extacly match the selected recorder's NAME for yet unknown versions
        /// </summary>
        private string SelectedRecorderName
        {
            // Uses the recorder's Name when available, otherwise the item's ToString. This
            // requires an item to be selected.
            get
            {
                if (SelectedGENRecorder != null)
                    return SelectedGENRecorder.Name;
                else
                    return muSel_ACCard.SelectedItem.ToString();
            }
            // Scans the card items, comparing GENRecorder items by Name and other items by
            // ToString, and selects the first match. If nothing matches, index 0 is selected, so
            // an unknown name from test data lands on the first entry.
            set
            {
                for (int i = 0; i < muSel_ACCard.ItemsCount; i++)
                {
                    GENRecorder rec = null;
                    if (muSel_ACCard.GetItem(i) is GENRecorder)
                    {
                        rec = muSel_ACCard.GetItem(i) as GENRecorder;

                        if (rec == null)
                            break;

                        if (rec.Name == value)
                        {
                            muSel_ACCard.SelectedIndex = i;
                            return;
                        }
                    }
                    else if (muSel_ACCard.GetItem(i).ToString() == value)
                    {
                        muSel_ACCard.SelectedIndex = i;
                        return;
                    }
                }
                muSel_ACCard.SelectedIndex = 0;
            }
        }

        private void muSel_ACCard_SelectedItemChanged(object sender, EventArgs e)
        {
            // AC_StartUpAndReset and the reselection below both change the card widget and raise
            // this event again; the flag makes those nested calls return at once.
            if (_isBusy_muSel_ACCard_SelectedIndexChanged)
                return;

            try
            {
                _isBusy_muSel_ACCard_SelectedIndexChanged = true;

                // InitRanges returns true when no card is selected or the item is not a
                // GENRecorder. In that case the lists and defaults are rebuilt, the entered
                // voltage and current are kept, and the card item is put back, because
                // AC_StartUpAndReset resets the card widget.
                if (InitRanges())
                {
                    object temp = muSel_ACCard.SelectedItem;
                    double uRMS = numAC_U_RMS_in.DoubleValue;
                    double iRMS = numAC_I_RMS_in.DoubleValue;
                    AC_Load();
                    AC_StartUpAndReset();
                    numAC_U_RMS_in.DoubleValue = uRMS;
                    numAC_I_RMS_in.DoubleValue = iRMS;
                    muSel_ACCard.SelectedItem = temp;
                }
                // Runs after either branch, so a card change always discards earlier results
                // unless an exception occurs.
                Reset_AC_MU();
            }
            finally
            {
                // In a finally block so an exception cannot leave the guard set, which would block
                // all later card changes.
                _isBusy_muSel_ACCard_SelectedIndexChanged = false;
            }
        }

        /// <summary>
        /// Copies the voltage an current ranges to a local array and updates the comboboxes
        /// Prevents from excessive updates et comboboxes
        /// </summary>
        private bool InitRanges()
        {
            bool result = false;
            string cur_Range_Units = "";
            string vol_Range_Units = "";
            List<object> vol_Ranges = new List<object>();
            // Each list starts with the SELECT placeholder, so index 0 never stands for a real
            // range or method. The SelectedIndex <= 0 checks elsewhere depend on this.
            vol_Ranges.Add(cbxHelper.SELECT);
            List<object> cur_Ranges = new List<object>();
            cur_Ranges.Add(cbxHelper.SELECT);
            List<object> cur_methodes = new List<object>();
            cur_methodes.Add(cbxHelper.SELECT);
            GENRecorder rec = null;
            if (muSel_ACCard.SelectedItem is GENRecorder)
            {
                rec = muSel_ACCard.SelectedItem as GENRecorder;
            }

            // -1 means no card is selected; the lists stay as placeholder-only and the caller is
            // told to rebuild.
            if (muSel_ACCard.SelectedIndex == -1)
            {
                result = true;
            }
            else if (rec != null)
            {
                vol_Range_Units = rec.VoltageRange.Unit;
                // Wraps each numeric voltage range of the recorder with its unit. For example,
                // values 10 and 100 with unit V become two entries after the placeholder.
                for (int i = 0; i < rec.VoltageRange.Values.Length; i++)
                {
                    RangeValue rvVoltage = new RangeValue(rec.VoltageRange.Values[i], rec.VoltageRange.Unit);
                    vol_Ranges.Add(rvVoltage);
                }

                cur_Range_Units = rec.CurrentRange.Unit;
                for (int i = 0; i < rec.CurrentRange.Values.Length; i++)
                {
                    RangeValue rvCurrent = new RangeValue(rec.CurrentRange.Values[i], rec.CurrentRange.Unit);
                    cur_Ranges.Add(rvCurrent);
                }

                // The current methods come from the recorder; the voltage method list is filled
                // separately by its OnReset handler.
                cur_methodes.AddRange(rec.CurrentMethodes);

            }
            else
            {
                result = true;
            }

            rangeVoltage.Units = vol_Range_Units;
            // Compares the new list with the widget's items and repopulates only when they differ,
            // so switching between cards with the same methods keeps the user's choice. When the
            // list is replaced, the placeholder is selected.
            if (!cbxHelper.CompareComboBoxItemsWithList(muSel_CurrentMethode, cur_methodes))
            {
                // Ranges have changed
                muSel_CurrentMethode.Clear(false);
                muSel_CurrentMethode.AddRange(cur_methodes.ToArray());
                muSel_CurrentMethode.SelectedIndex = 0;
            }

            rangeCurrent.Units = cur_Range_Units;
            // When the voltage ranges change, both the range and the voltage method go back to the
            // placeholder, because the earlier choices may not exist on the new card.
            if (!cbxHelper.CompareComboBoxItemsWithList(rangeVoltage, vol_Ranges))
            {
                rangeVoltage.Items.Clear();
                rangeVoltage.Items.AddRange(vol_Ranges.ToArray());
                rangeVoltage.SelectedIndex = 0;
                muSel_VoltageMethode.SelectedIndex = 0;
            }

            // Same idea for current ranges; an unchanged list keeps the current range selection.
            if (!cbxHelper.CompareComboBoxItemsWithList(rangeCurrent, cur_Ranges))
            {
                rangeCurrent.Items.Clear();
                rangeCurrent.Items.AddRange(cur_Ranges.ToArray());
                rangeCurrent.SelectedIndex = 0;
            }

            return result;
        }

        private void SelectVoltageRange_CheckedChanged(object sender, EventArgs e)
        {
            // Switching between manual and automatic selection changes whether the user may pick a
            // range. Set_U_RMS then chooses or keeps the range for the new mode before results are
            // cleared.
            rangeVoltage.Selectable = muVoltageRangeSelection.Selectable;
            Set_U_RMS();
            Reset_AC_MU();
        }

        private void SelectCurrentRange_CheckedChanged(object sender, EventArgs e)
        {
            rangeCurrent.Selectable = muCurrentRangeSelection.Selectable;
            Set_I_RMS();
            Reset_AC_MU();
        }

        /// <summary>
        /// True only when the single-phase button is checked and the three-phase button is not.
        /// This decides between one elapsed-time field named "CT" and three named CT1 to CT3.
        /// </summary>
        private bool CT_OnlyOne => rdBtn_forOnePhase.Checked && !rdBtn_ThreePhases.Checked;

        private bool IsUsedHardwareComplete(ref string msg, ref string title)
        {
            bool error = false;

            // No selection (-1) or the first item both count as no card. The card group box is
            // tinted until the highlight timer restores it.
            if (muSel_ACCard.SelectedIndex <= 0)
            {
                msg = Resources.IDS_NoCardSelected;
                grpBx_Modul.BackColor = Color.LightYellow;
                error = true;
            }

            // The temperature interval is checked only while the widget is visible and enabled.
            // Its message is used only if no card message was set first.
            if (temperatureControl1.Visible && temperatureControl1.Enabled && !temperatureControl1.IsValidEntry)
            {
                if (!error)
                    msg = Resources.IDS_IncorrectTemperatureEntry;
                error = true;
            }

            return !error;
        }

        private bool IsVoltageChannelOK(ref string msg, ref string title)
        {
            // All checks run so that the group box is coloured, but only the first failing check
            // writes msg.
            bool givenMsg = false;

            if (muSel_VoltageMethode.SelectedIndex <= 0)
            {
                msg = Resources.IDS_AC_No_Voltage_Method_Selected;
                givenMsg = true;
            }

            if (rangeVoltage.SelectedIndex <= 0)
            {
                if (!givenMsg)
                    msg = Resources.IDS_AC_No_Appr_Voltage_Range_Selected;
                givenMsg = true;
            }

            // The probe choice only counts while the probe selector is visible.
            if (muSel_VoltageProbe.Visible)
            {
                if (muSel_VoltageProbe.SelectedIndex <= 0)
                {
                    if (!givenMsg)
                        msg = @"Voltage probe has not been selected.";
                    givenMsg = true;
                }
            }

            double u_range = rangeVoltage.GetValue();
            // The range must cover the peak of the sine wave, RMS × √2. For example, a 500 V range
            // with 400 V RMS gives a peak of 565.7 V, which exceeds 500, so the check fails.
            if (u_range < (U_RMS * Math.Sqrt(2)))
            {
                if (!givenMsg)
                {
                    string uMax = Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(u_range, 2, "V").Trim();
                    string uMin = Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(U_RMS, 2, "V").Trim();
                    msg = string.Format(Resources.IDS_AC_IncorrectVoltageRange, uMax, uMin);
                }

                givenMsg = true;
            }
            if (givenMsg)
                grpBx_Voltage.BackColor = Color.LightYellow;

            return !givenMsg;
        }

        private bool IsCurrentChannelOK(ref string msg, ref string title)
        {
            bool error = false;

            if (muSel_CurrentMethode.SelectedIndex <= 0)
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

            if (muSel_HBR.Visible)
            {
                if (muSel_HBR.SelectedIndex <= 0)
                {
                    if (!error)
                        msg = Resources.IDS_DC_BurdenResistorHasNotBeenSelected;
                    error = true;
                }
            }
            if (muSel_CT.Visible)
            {
                if (muSel_CT.SelectedIndex <= 0)
                {
                    if (!error)
                        msg = Resources.IDS_DC_CurrentNoCTHasBeenSelected;
                    error = true;
                }
            }

            double i_range = rangeCurrent.GetValue();

            // The range comparisons apply only to GENRecorder cards; other card items only get the
            // selection checks above.
            if (SelectedGENRecorder != null)
            {
                double i_max = i_range;
                // Converts the card range to a primary-side limit. For example, a card range of
                // 0.5 with CT factor 1000 allows 500 A, and a 2 Ω burden then lowers that to 250
                // A. With I_RMS = 200 A the peak is 282.8 A, so the check fails.
                if (muSel_CT.Visible)
                    i_max = i_max * _factorCT;

                if (muSel_HBR.Visible)
                {
                    BurdenResistor br = SelectedBurdenResistor;
                    if (br != null)
                    {
                        i_max = i_max / br.Resistance;

                        // Power dissipated in the burden resistor, computed from the secondary
                        // current. For example, 94 A through a factor-1000 CT gives 0.094 A, and
                        // with 10 Ω that is 0.094² × 10 ≈ 0.088 W, which is compared with the
                        // resistor's continuous rating.
                        double iRMS = I_RMS / _factorCT;
                        double power = (iRMS * iRMS) * br.Resistance;
                        if (power > br.ContinuousPower)
                        {
                            if (!error)
                                msg = string.Format(Resources.IDS_DC_IncorrectPower, power, br.ContinuousPower, br.Name);
                            error = true;

                        }
                    }
                }
                if (i_max < (I_RMS * Math.Sqrt(2)))
                {
                    if (!error)
                    {
                        string iMax = Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(i_range, 2, "A").Trim();
                        string iMin = Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(I_RMS, 2, "A").Trim();

                        // Equal values mean neither the CT nor the burden changed the limit, so
                        // the shorter message without the intermediate value is used.
                        if (i_range == i_max)
                        {
                            msg = string.Format(Resources.IDS_AC_CurrentRangeTooSmall, iMax, iMin);
                        }
                        else
                        {
                            string iMid = Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(i_max, 2, "A").Trim();
                            msg = string.Format(Resources.IDS_AC_CurrentRangeTooSmallForUsedInput, iMax, iMid, iMin);
                        }
                    }
                    error = true;
                }
                // A CT limit of 0 means no CT is selected, so this check is skipped. Note that it
                // compares the RMS current, not the peak, with the sensor's AC maximum.
                if (_CT_RangeMax != 0)
                {
                    if (I_RMS > _CT_RangeMax)
                    {
                        string cTMax = Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(_CT_RangeMax, 2, "A").Trim();
                        string iMin = Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(I_RMS, 2, "A").Trim();
                        msg = string.Format(Resources.IDS_DC_CurrentRangeExceededMaximumRangeSensor, iMin, cTMax);
                        error = true;
                    }
                }
            }

            // Tints the current group box until the highlight timer restores it.
            if (error)
                grpBx_Current.BackColor = Color.LightYellow;


            return !error;
        }

        private bool IsProbeSettingsOK(ref string msg, ref string title)
        {
            int result = 0;
            if (result != 0)
            {
                grpBx_VoltageSensor.BackColor = Color.LightYellow;
            }
            return result == 0;
        }

        private bool IsElapsedTimesOK(ref string msg, ref string title)
        {
            // With the CT panel hidden or disabled, no CT is in use, so no elapsed times are
            // required.
            if (!pnl_CT_Information.Visible)
                return true;
            if (!pnl_CT_Information.Enabled)
                return true;

            bool error = false;

            // The first field is required whenever the panel is shown. The message names it "CT"
            // for single phase and "CT1" for three phases, matching the labels set by
            // CT_ElapsedTime.
            if (!numTimeCT1.IsValidEntry)
            {
                if (CT_OnlyOne)
                {
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT");
                }
                else
                {
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT1");
                }
                error = true;
            }

            // The second and third fields are visible only in three-phase mode, so single-phase
            // entries never fail here.
            if (numTimeCT2.Visible && numTimeCT2.Enabled && !numTimeCT2.IsValidEntry)
            {
                if (!error)
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT2");
                error = true;
            }
            if (numTimeCT3.Visible && numTimeCT3.Enabled && !numTimeCT3.IsValidEntry)
            {
                if (!error)
                    msg = string.Format(Resources.IDS_DC_CT_ElapsedTimeHasNotBeenEntered, "CT3");
                error = true;
            }

            if (error)
                pnl_CT_Information.BackColor = Color.LightYellow;

            return !error;
        }

        private bool SettingsComplete(ref string msg, ref string title)
        {
            // A single title covers all settings checks. The checks run in a fixed order and stop
            // at the first failure, so msg describes the earliest problem group.
            title = Resources.IDS_AC_CheckACSettings;

            if (!IsUsedHardwareComplete(ref msg, ref title))
                return false;

            if (!IsVoltageChannelOK(ref msg, ref title))
                return false;

            if (!IsCurrentChannelOK(ref msg, ref title))
                return false;

            if (!IsProbeSettingsOK(ref msg, ref title))
                return false;

            if (!IsElapsedTimesOK(ref msg, ref title))
                return false;

            return true;
        }

        #endregion Parent Control, Card Selection, Card Range

        #region Methods

        private bool InputSignalsComplete(ref string warningMsg, ref string title)
        {
            bool error = false;

            // Every check runs so the group box is tinted, but only the first failure writes
            // warningMsg.
            if (!numAC_U_RMS_in.IsValidEntry)
            {
                error = true;
                warningMsg = Resources.IDS_AC_Incorrect_Voltage_Value;
            }
            if (!numAC_I_RMS_in.IsValidEntry)
            {
                if (!error)
                    warningMsg = Resources.IDS_AC_Incorrect_Current_Value;

                error = true;
            }

            // Catches a valid entry of 0. NaN never equals 0.0, so empty fields are left to the
            // IsValidEntry checks above.
            if (numAC_U_RMS_in.DoubleValue == 0.0)
            {
                if (!error)
                    warningMsg = Resources.IDS_DC_InputVoltageCanNotBeZero;

                error = true;
            }
            if (numAC_I_RMS_in.DoubleValue == 0.0)
            {
                if (!error)
                    warningMsg = Resources.IDS_DC_InputCurrentCanNotBeZero;

                error = true;
            }

            if (!numf.IsValidEntry)
            {
                if (!error)
                    warningMsg = Resources.IDS_AC_Incorrect_Frequency_Value;
                error = true;
            }

            if (!numPhi.IsValidEntry)
            {
                if (!error)
                    warningMsg = Resources.IDS_AC_Incorrect_Phi_Value;
                error = true;
            }

            if (error)
            {
                grpBx_InputSignals.BackColor = Color.LightYellow;
            }

            return !error;
        }

        private void UpdateChart_InputSignals()
        {
            // Any input-signal change makes earlier results stale, so results are cleared before
            // the chart data is updated.
            Reset_AC_MU();

            if (_model is null)
                _model = new InputSignalsModel();

            // Updates the shared model in place. The view model bound to the graph was created
            // once on this model, so later calls only change these properties.
            _model.VoltageRMS = U_RMS;
            _model.CurrentRMS = I_RMS;
            _model.PhaseShift = numPhi.DoubleValue;
            _model.Frequency = numf.DoubleValue;

            // The view model is created and bound to the WPF graph only once; rebinding on every
            // change is avoided.
            if (_vm is null)
            {
                _vm = new InputSignalsViewModel(_model);
                //Create the ViewModel here and set to the View:
                inputSignalsGraph1.DataContext = _vm;
            }
        }

        /// <summary>
        /// Sets the Grayed uVolatage RMS to a valid number
        /// </summary>
        /// <param name="defaultValue"></param>
        private void numAC_U_RMS_in_onGetDefaultValue(ref double defaultValue)
        {
            // Without a recorder the widget keeps its own default value. Otherwise the suggested
            // voltage is the middle voltage range converted to RMS and rounded down.
            if (SelectedGENRecorder == null)
                return;
            int index = SelectedGENRecorder.VoltageRange.Values.Length / 2;
            if (index >= 0)
            {
                // For example, with five ranges the index is 2. If that range is 100 V, 100/√2 =
                // 70.71, which is above 10, so it rounds down to 70. A 10 V range gives 7.07,
                // which rounds down to one decimal as 7.0.
                defaultValue = SelectedGENRecorder.VoltageRange.Values[index] / Math.Sqrt(2);
                if (defaultValue > 10)
                {
                    defaultValue = 10 * Math.Floor(defaultValue / 10);
                }
                else
                {
                    defaultValue = Math.Floor(defaultValue * 10) / 10;
                }
                return;
            }
            defaultValue = 400;
        }

        private void numAC_U_RMS_in_onValueChanged(object sender, EventArgs e)
        {
            // Recalculates the voltage range whenever the entered RMS voltage changes.
            Set_U_RMS();
        }

        // Also Called at the manual and automatic choice for a voltage source
        // Also called after changing card
        private void Set_U_RMS()
        {
            // Runs first so the chart and the results reset follow every voltage change, even when
            // the range cannot be set below.
            UpdateChart_InputSignals();

            // An invalid voltage or no card sends the range back to the placeholder, and the range
            // value becomes 0.
            if (!numAC_U_RMS_in.IsValidEntry || muSel_ACCard.SelectedIndex < 0)
            {
                rangeVoltage.SelectedIndex = 0;
                _U_range = 0;
                return;
            }

            if (muSel_ACCard.SelectedIndex >= 0 &&
                numAC_U_RMS_in.IsValidEntry)
            {
                if (SelectedGENRecorder != null)
                {
                    // Automatic mode sizes the range for the peak voltage, so 230 V RMS asks for
                    // at least 325.3 V. In manual mode the selected range value is passed
                    // unchanged.
                    double uRMS = U_RMS * Math.Sqrt(2);
                    if (muVoltageRangeSelection.Selection != rangeSelection.Automatically)
                    {
                        uRMS = rangeVoltage.GetValue();
                    }

                    int VSel = -1;
                    // UpdateRange returns the range value to use and sets VSel to the chosen item.
                    // A negative VSel means no range fits, and the text turns red only when
                    // missing information is being marked.
                    _U_range = rangeVoltage.UpdateRange(muVoltageRangeSelection.Selection, uRMS, ref VSel);
                    if (VSel >= 0)
                    {
                        rangeVoltage.RangeForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        rangeVoltage.RangeForeColor = MarkMissingInformation ? Color.Red : SystemColors.ControlText;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the Grayed uCurrent RMS to a valid number
        /// </summary>
        /// <param name="defaultValue"></param>
        private void numAC_I_RMS_in_onGetDefaultValue(ref double defaultValue)
        {
            // Same rounding as the voltage default, but scaled by the CT factor. For example, a
            // middle current range of 0.2 with factor 1000 gives 141.4 A, which rounds down to
            // 140.
            if (SelectedGENRecorder == null)
                return;

            int index = SelectedGENRecorder.CurrentRange.Values.Length / 2;
            if (index >= 0)
            {
                defaultValue = _factorCT * SelectedGENRecorder.CurrentRange.Values[index] / Math.Sqrt(2);
                if (defaultValue > 10)
                {
                    defaultValue = 10 * Math.Floor(defaultValue / 10);
                }
                else
                {
                    defaultValue = Math.Floor(defaultValue * 10) / 10;
                }
                return;
            }
        }

        private void numAC_I_RMS_in_onValueChanged(object sender, EventArgs e)
        {
            // Recalculates the current range whenever the entered RMS current changes.
            Set_I_RMS();
        }

        // Also Called at the Manual and Automatic choice for the current range
        private void Set_I_RMS()
        {
            // Reset at the start so a card range from an earlier per-range-shunt calculation does
            // not carry over into other branches.
            _I_rangeCard = 1;

            UpdateChart_InputSignals();

            // An invalid current or no card clears the range to the placeholder and 0, and colours
            // it red when missing information is being marked.
            if (!numAC_I_RMS_in.IsValidEntry || muSel_ACCard.SelectedIndex < 0)
            {
                rangeCurrent.SelectedIndex = 0;
                _I_range = 0;
                rangeCurrent.RangeForeColor = MarkMissingInformation ? Color.Red : SystemColors.ControlText;
                return;
            }

            _I_Amplifier_Shunt = 0.330;
            GENRecorder recorder = SelectedGENRecorder;
            if (recorder != null)
            {
                // Peak current at the card side. For example, 94 A RMS through a factor-1000 CT
                // gives 94 × 1.4142 / 1000 ≈ 0.133 A.
                double amulitude = (I_RMS * Math.Sqrt(2)) / _factorCT;
                // For the burden-resistor model the card measures voltage, so the peak current is
                // multiplied by the resistance. Without a selected resistor a factor of 1 is used.
                if (recorder.RecorderModel == RecorderModel.GN610)
                {
                    BurdenResistor bR = SelectedBurdenResistor;
                    if (bR != null)
                    {
                        _I_Amplifier_Shunt = bR.Resistance;
                    }
                    else
                    {
                        _I_Amplifier_Shunt = 1;
                    }

                    amulitude = amulitude * _I_Amplifier_Shunt;
                }

                // In manual mode the selected range value replaces the computed amplitude before
                // UpdateRange runs.
                if (muCurrentRangeSelection.Selection != rangeSelection.Automatically)
                {
                    amulitude = rangeCurrent.GetValue();
                }

                int CSel = -1;
                // From here on the amplitude holds the range value returned by UpdateRange, and
                // CSel holds the index of the chosen item.
                amulitude = rangeCurrent.UpdateRange(muCurrentRangeSelection.Selection, amulitude, ref CSel);

                if (SelectedRecorderModel == RecorderModel.GN310)
                {
                    // CSel counts the placeholder at 0, so range item 1 maps to shunt factor 0. An
                    // index outside the factor table leaves the range at 0 and ends early.
                    if (recorder.CurrentShuntFactors != null && CSel > 0 && CSel <= recorder.CurrentShuntFactors.Length)
                    {
                        // The primary range is the card range times the CT factor. For example, a
                        // 0.2 A card range with factor 1000 gives 200 A.
                        _I_range = amulitude * _factorCT;
                        _I_rangeCard = amulitude;
                        _I_Amplifier_Shunt = recorder.CurrentShuntFactors[CSel - 1];
                    }
                    else
                    {
                        _I_range = 0;
                        rangeCurrent.RangeForeColor = MarkMissingInformation ? Color.Red : SystemColors.ControlText;
                        return;
                    }
                }
                else if (SelectedRecorderModel == RecorderModel.GN610)
                {
                    if (muSel_HBR.SelectedItem != null)
                    {
                        // Converts the card's voltage range back to primary current: range × CT
                        // factor / resistance. This applies only when a burden resistor is
                        // selected; otherwise the range stays 0.
                        _I_range = amulitude * _factorCT / _I_Amplifier_Shunt;
                    }
                    else
                    {
                        _I_range = 0;
                    }
                }
                else
                {
                    _I_range = 0;
                }
            }

            // Reached on every path that did not return early, including when no recorder is
            // selected, so the range text is shown normally.
            rangeCurrent.RangeForeColor = SystemColors.ControlText;
        }

        private void numf_onValueChanged(object sender, EventArgs e)
        {
            // Frequency only affects the chart and the results, which this call refreshes and
            // clears.
            UpdateChart_InputSignals();
        }

        /// <summary>
        /// Phase only affects the chart and the results, which this call refreshes and clears.
        /// </summary>
        private void numPhi_onValueChanged(object sender, EventArgs e)
        {
            UpdateChart_InputSignals();
        }

        private void btn_ShowInputSignals_Click(object sender, EventArgs e)
        {
            // Check validity of prequently corresbonding data
            if (!chartHost.Visible)
            {
                double frequency = numf.DoubleValue;
                // Inputs are checked only before showing the graph; hiding always works. getPhi
                // returns NaN for an empty phase entry.
                if (double.IsNaN(getPhi()) || double.IsNaN(frequency) || double.IsNaN(U_RMS) || double.IsNaN(I_RMS))

                {
                    MessageBox.Show(this, Resources.IDS_AC_Incorrect_Graph_input_entries, Resources.IDS_AC_MissingInformation, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                // A zero frequency is rejected separately because the graph cannot show a
                // zero-frequency waveform.
                if (frequency == 0.0)
                {
                    MessageBox.Show(this, Resources.IDS_AC_Graph_Incorrect_F, Resources.IDS_AC_IncorrectInformation, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
            }

            // The button toggles the chart, so a second click hides it again.
            chartHost.Visible = !chartHost.Visible;
        }

        private void OnChartVisibleChanged(object sender, EventArgs e)
        {
            // The button text follows the chart state whichever way it changed, including through
            // AC_StartUpAndReset hiding the chart.
            btn_ShowInputSignals.Text = (chartHost.Visible) ? Resources.IDS_AC_Hide_Graph : Resources.IDS_AC_Show_Graph;

            if (!chartHost.Visible)
                return;

            double frequency = numf.DoubleValue;
            // The chart is redrawn only when all four inputs are numbers; otherwise the previous
            // drawing stays.
            if (double.IsNaN(getPhi()) || double.IsNaN(frequency) || double.IsNaN(U_RMS) || double.IsNaN(I_RMS))
                return;

            UpdateChart_InputSignals();
        }

        #endregion Methods

        #region Messages

        private void AddTooltipText(Control c, string txt)
        {
            if (tlTp_Range.GetToolTip(c).Contains(txt) == true)
                return;
            tlTp_Range.SetToolTip(c, tlTp_Range.GetToolTip(c) + txt);
        }

        private void timer_AC_ProcessErrorCountDown_Tick(object sender, EventArgs e)
        {
            // Keeps ticking until the calculate panel reports that its countdown has finished.
            if (!muCalculatePanel1.CountDownTick())
                timer_AC_ProcessErrorCountDown.Stop();
        }

        private void timer_ProcessDone_Tick(object sender, EventArgs e)
        {
            // Waits while the error countdown is running, then returns the progress bar to its
            // minimum once and stops. The interval is 2.5 s.
            if (timer_AC_ProcessErrorCountDown.Enabled)
                return;

            muCalculatePanel1.ProgressBarVisualisation(muCalculatePanel1.ProgressBarMinimum);
            timer_ProcessDone.Stop();
        }

        #endregion Messages

        #region Voltage Methode served Interface

        private void muSel_VoltageMethode_SelectedItemChanged(object sender, EventArgs e)
        {
            // Clears results first and then ignores a null selection, which can occur while the
            // widget is being cleared.
            Reset_AC_MU();
            if (muSel_VoltageMethode.SelectedItem == null)
                return;
            muSel_VoltageProbe.Visible = (muSel_VoltageMethode.SelectedItem.ToString().Contains("Probe"));

            bool result = false;
            if (muSel_VoltageMethode.SelectedItem.ToString().Contains("Probe"))
            {
                switch (MessageBox.Show("This option is not implemented yet.",
                                "Warning",
                                MessageBoxButtons.AbortRetryIgnore,
                                MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1))
                {
                    case DialogResult.Ignore:
                        result = true;
                        break;
                    case DialogResult.Retry:
                        MessageBox.Show(@"An error occurred.",
                                        "Error",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Stop,
                                        MessageBoxDefaultButton.Button1);
                        muSel_VoltageMethode.SelectedIndex = 0;
                        break;
                    case DialogResult.Abort:
                        muSel_VoltageMethode.SelectedIndex = 0;
                        break;
                }
            }

            muSel_VoltageProbe.Visible = (result && (muSel_VoltageMethode.SelectedItem.ToString().Contains("Probe")));
            // The selected voltage method can change what the range applies to, so the range is
            // recalculated.
            Set_U_RMS();
        }

        private void muSel_VoltageProbe_SelectedItemChanged(object sender, EventArgs e)
        {
            // The probe settings box is shown only for a real probe (index above the placeholder).
            // The voltage range is then recalculated and results are cleared.
            grpBx_VoltageSensor.Visible = (muSel_VoltageProbe.SelectedIndex > 0);
            Set_U_RMS();
            Reset_AC_MU();
        }

        private void cmbBx_U_Probe_SelectedIndexChanged(object sender, EventArgs e)
        {
            grpBx_VoltageSensor.Visible = (muSel_VoltageProbe.SelectedIndex > 0);
            Set_U_RMS();
        }

        private void muSel_VoltageProbe_VisibleChanged(object sender, EventArgs e)
        {
            // Showing or hiding the probe selector resets its choice, so a probe picked earlier
            // does not silently remain in effect.
            muSel_VoltageProbe.Reset();
        }

        private void cmbBx_U_Probe_VisibleChanged(object sender, EventArgs e)
        {
            muSel_VoltageProbe.SelectedIndex = 0;
        }

        #endregion Voltage Methode

        #region Current Methode served Interface

        private void muSel_CurrentMethode_SelectedItemChanged(object sender, EventArgs e)
        {
            // The selection can be null while the method list is rebuilt, so both guards stop
            // early.
            if (muSel_CurrentMethode == null)
                return;
            if (muSel_CurrentMethode.SelectedItem == null)
                return;

            // Visibility follows the text of the method. Any method containing "CT" shows the CT
            // selector. The burden selector appears only for methods containing "HBR" on the
            // burden-resistor recorder model. The visibility handlers then reset those selectors.
            muSel_CT.Visible = (muSel_CurrentMethode.SelectedItem.ToString().Contains("CT"));
            muSel_HBR.Visible =
                (muSel_CurrentMethode.SelectedItem.ToString().Contains("HBR") && SelectedRecorderModel == RecorderModel.GN610);

            // Recalculates the current range for the new method before discarding old results.
            Set_I_RMS();
            Reset_AC_MU();
        }

        private void grpBx_VoltageSensor_VisibleChanged(object sender, EventArgs e)
        {
            grpBx_VoltageSensor.Enabled = !grpBx_VoltageSensor.Visible;
        }

        /// <summary>
        /// Extends the range to a round number for higher ranges and to n=x.5 for ranges lower than 10
        /// </summary>
        /// <param name="number1"></param>
        /// <returns></returns>
        private double GetMaximumPlusExtra(double number1)
        {
            double factor = 1;

            while (number1 > 10)
            {
                number1 = number1 / 10;
                factor *= 10;
            }

            return Math.Ceiling(number1) * factor;
        }

        #endregion Current Methode served Interface

        #region Calculations

        /// <summary>
        /// Converts the entered phase from degrees to radians and passes NaN through unchanged. For
        /// example, 5° gives 5 × π / 180 ≈ 0.0873 rad, which DoCalculations sends to the calculator
        /// as Fi.
        /// </summary>
        private double getPhi()
        {
            //=============================
            // Getting and checking of phi
            double phi = numPhi.DoubleValue;
            if (!double.IsNaN(phi))
            {
                phi = phi * Math.PI / 180;
            }

            return phi;
        }

        #endregion Calculations

        #region CT and Elapsed Time

        private void muSel_CT_SelectedItemChanged(object sender, EventArgs e)
        {
            // Synchronize range-calculator and input-section

            bool showPanel = false;
            // Cleared first so that a non-sensor selection also disables the sensor-limit check.
            _CT_RangeMax = 0;
            // Any BaseVoltageCurrentSensor supplies the CT factor, its AC maximum and the sensor
            // shown by the range widget. A placeholder or other item falls back to factor 1 with
            // no sensor.
            if (muSel_CT.SelectedItem is BaseVoltageCurrentSensor bvcs)
            {
                _factorCT = bvcs.CurrentFactor;
                _CT_RangeMax = bvcs.RangeMax_AC;
                rangeCurrent.SelectedSensor = bvcs;
                showPanel = true;
            }
            else
            {
                rangeCurrent.SelectedSensor = null;
                _factorCT = 1;
            }

            // The range widget gets the CT factor and the burden factor, so its primary range
            // display matches _I_range.
            rangeCurrent.FactorCT = _factorCT;
            SetBurdenFactor();
            // The elapsed-time panel appears only for a real sensor while the CT selector is
            // visible.
            CT_ElapsedTime(showPanel && muSel_CT.Visible);

            // The range is recalculated only when a range is selected or a valid current exists,
            // so an untouched form is not disturbed.
            if (rangeCurrent.SelectedIndex > 0 || numAC_I_RMS_in.IsValidEntry)
            {
                // Valid original information
                Set_I_RMS();
            }

            Reset_AC_MU();
        }

        /// <summary>
        /// Every call shows or hides the panel and clears the entered months back to the 12-month
        /// default. Switching CT or phase count therefore discards earlier elapsed-time entries.
        /// </summary>
        private void CT_ElapsedTime(bool showPanel)
        {
            pnl_CT_Information.Visible = showPanel;
            numTimeCT1.Enabled = showPanel;
            numTimeCT1.DefaultValue = 12;
            numTimeCT1.Text = "";
            // The second and third fields exist only in three-phase mode, and the first field's
            // label changes between "CT:" and "CT1:" to match.
            numTimeCT2.Visible = (showPanel && !CT_OnlyOne);
            numTimeCT3.Visible = (showPanel && !CT_OnlyOne);
            if (CT_OnlyOne)
            {
                numTimeCT1.VariableName = @"CT:";
            }
            else
            {
                numTimeCT1.VariableName = @"CT1:";

                numTimeCT2.DefaultValue = 12;
                numTimeCT2.Text = "";

                numTimeCT3.DefaultValue = 12;
                numTimeCT3.Text = "";
            }
        }

        #endregion CT and Elapsed Time

        #region LoadTestData

        /// <summary>
        /// Applies a test-data record to the form. The card goes first because selecting it
        /// rebuilds the range and method lists that the later lookups depend on. The method returns
        /// false as soon as a required item (CT name, HBR name, U_in, I_in or f) is missing,
        /// leaving everything set so far in place.
        /// </summary>
        public bool LoadTestData(string testData)
        {
            SelectedRecorderName = MUHelper.GetStringValue("Card", testData);
            // Ranges are switched to manual so the stored range values below can be applied; the
            // record's own selection modes are read later.
            muVoltageRangeSelection.Selection = rangeSelection.Manually;
            muVoltageRangeSelection.Focus();
            muCurrentRangeSelection.Selection = rangeSelection.Manually;
            muCurrentRangeSelection.Focus();
            // Absent or false "Three_Phase" selects single phase.
            rdBtn_forOnePhase.Checked = !MUHelper.GetBooleanValue("Three_Phase", testData);
            rdBtn_ThreePhases.Checked = !rdBtn_forOnePhase.Checked;

            // Temperature
            string temp = MUHelper.GetStringValue("Ambient Units", testData);
            // Unknown or empty unit text falls back to Celsius.
            if (temp.Equals(@"Celsius", StringComparison.OrdinalIgnoreCase))
            {
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;
            }
            else if (temp.Equals(@"Fahrenheit", StringComparison.OrdinalIgnoreCase))
            {
                temperatureControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
            }
            else if (temp.Equals(@"Kelvin", StringComparison.OrdinalIgnoreCase))
            {
                temperatureControl1.TemperatureUnits = TemperatureUnits.Kelvin;
            }
            else
            {
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;
            }

            // Missing interval bounds default to 20 and 30 in the selected unit.
            double temp2 = MUHelper.GetDoubleValue("Ambient Low", testData, 1d);
            if (double.IsNaN(temp2))
            {
                temperatureControl1.TemperatureFrom = 20;
            }
            else
            {
                temperatureControl1.TemperatureFrom = temp2;
            }

            temp2 = MUHelper.GetDoubleValue("Ambient High", testData, 1d);
            if (double.IsNaN(temp2))
            {
                temperatureControl1.TemperatureTo = 30;
            }
            else
            {
                temperatureControl1.TemperatureTo = temp2;
            }

            // Voltage Method
            temp = MUHelper.GetStringValue("Voltage Method", testData);
            // An empty method means a card-only measurement, matching the sample and reset
            // defaults.
            if (string.IsNullOrEmpty(temp))
            {
                muSel_VoltageMethode.SelectedIndex = muSel_VoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
            }
            else
            {
                muSel_VoltageMethode.SelectedIndex = muSel_VoltageMethode.IndexOf(temp);
            }

            // Voltage Range
            muVoltageRangeSelection.Selection = muVoltageRangeSelection.String2RangeSelection(MUHelper.GetStringValue("VoltageRangeSelection", testData));

            // In automatic mode the current voltage entry sizes the range. In manual mode the
            // stored VoltageRange is used when present.
            double amplitude = U_RMS;
            if (muVoltageRangeSelection.Selection != rangeSelection.Automatically)
            {
                double uRange = MUHelper.GetDoubleValue("VoltageRange", testData, 1d);
                if (!double.IsNaN(uRange))
                {
                    amplitude = uRange;
                }
            }

            int USel = -1;
            _U_range = rangeVoltage.UpdateRange(muVoltageRangeSelection.Selection, amplitude, ref USel);

            // Current Methode
            temp = MUHelper.GetStringValue(MUHelper.TXT_CURRENT_METHODE, testData);
            if (string.IsNullOrEmpty(temp))
            {
                muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
            }
            else
            {
                muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf(temp);
                // If the exact method text is not found but it mentions Card, HBR and CT, the
                // list's own spelling of that combination is tried.
                if (muSel_CurrentMethode.SelectedIndex == -1)
                {
                    if (temp.Contains("Card") &&
                        temp.Contains("HBR") &&
                        temp.Contains("CT"))
                    {
                        temp = "Card&HBR & CT";
                        muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf(temp);
                    }
                }
            }
            // Methods that use a CT need a CT name; without one the load stops with false. The
            // elapsed times are applied only when present.
            if (temp.Contains("CT"))
            {
                string ctName = MUHelper.GetStringValue("CT", testData);
                if (string.IsNullOrEmpty(ctName))
                {
                    return false;
                }
                cbxHelper.SetBaseSensorIndex(muSel_CT, ctName);
                double DA = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT1", testData, 1d);
                if (!double.IsNaN(DA))
                {
                    numTimeCT1.DoubleValue = DA;
                }
                DA = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT2", testData, 1d);
                if (!double.IsNaN(DA))
                {
                    numTimeCT2.DoubleValue = DA;
                }
                DA = MUHelper.GetDoubleValue("Elapsed time since last calibration-CT3", testData, 1d);
                if (!double.IsNaN(DA))
                {
                    numTimeCT3.DoubleValue = DA;
                }
            }
            // Methods that use a burden resistor need its name; without one the load stops with
            // false.
            if (temp.Contains("HBR"))
            {
                string hbrName = MUHelper.GetStringValue("HBR", testData);
                if (string.IsNullOrEmpty(hbrName))
                {
                    return false;
                }
                cbxHelper.SetBaseSensorIndex(muSel_HBR, hbrName);
            }

            // Current Range
            muCurrentRangeSelection.Selection = muCurrentRangeSelection.String2RangeSelection(MUHelper.GetStringValue("CurrentRangeSelection", testData));

            // Same range handling as for voltage, using the current entry or the stored
            // CurrentRange.
            amplitude = I_RMS;
            if (muCurrentRangeSelection.Selection != rangeSelection.Automatically)
            {
                double iRange = MUHelper.GetDoubleValue("CurrentRange", testData, 1d);
                if (!double.IsNaN(iRange))
                {
                    amplitude = iRange;
                }
            }

            int ISel = -1;
            _I_range = rangeCurrent.UpdateRange(muCurrentRangeSelection.Selection, amplitude, ref ISel);

            // UIN
            double nVal = MUHelper.GetDoubleValue("U_in", testData, 1d);
            // The voltage, current and frequency values are required; a missing one stops the load
            // with false.
            if (double.IsNaN(nVal))
            {
                return false;
            }
            numAC_U_RMS_in.DoubleValue = nVal;

            // I_in
            nVal = MUHelper.GetDoubleValue("I_in", testData, 1d);
            if (double.IsNaN(nVal))
            {
                return false;
            }
            numAC_I_RMS_in.DoubleValue = nVal;

            // f
            nVal = MUHelper.GetDoubleValue("f", testData, 1d);
            if (double.IsNaN(nVal))
            {
                return false;
            }
            numf.DoubleValue = nVal;

            // A missing cutoff defaults to 500 000 Hz, and _fc is kept in step because the change
            // handler may be skipped.
            nVal = MUHelper.GetDoubleValue("fc", testData, 1d);
            if (double.IsNaN(nVal))
            {
                nVal = 500_000;
            }
            muFc.DoubleValue = nVal;
            _fc = nVal;

            // A missing phase defaults to 0°.
            double dVal = MUHelper.GetDoubleValue("phi", testData, 1d);
            if (double.IsNaN(dVal))
            {
                numPhi.DoubleValue = 0;
            }
            else
            {
                numPhi.DoubleValue = dVal;
            }

            // Simulates a click on the graph button, which validates the inputs and shows the
            // chart, or hides it if it was already visible.
            btn_ShowInputSignals.PerformClick();

            return true;
        }

        #endregion LoadTestData

        #region DoLoadSample

        public void DoLoadSample(object sender)
        {
            Reset_AC_MU();

            // Menu captions can carry '&' access-key markers, so they are removed before
            // comparing. Only "All" and "AC" load the sample.
            string s = sender.ToString();
            if (s.Contains("&"))
            {
                s = s.Replace("&", "");
            }
            // Loads a fixed three-phase sample: automatic ranges, card-only voltage, card plus CT
            // for current, 12-month CT ages, 280 V, 94 A, 400 Hz, 5°, and 20 to 35 °C. It finishes
            // by showing the graph.
            if (s == "All" || s == "AC")
            {
                SelectedRecorderName = "GN310B";
                muVoltageRangeSelection.Selection = rangeSelection.Automatically;
                muVoltageRangeSelection.Focus();
                muCurrentRangeSelection.Selection = rangeSelection.Automatically;
                muCurrentRangeSelection.Focus();
                rdBtn_forOnePhase.Checked = false;
                rdBtn_ThreePhases.Checked = true;
                rdBtn_ThreePhases.Focus();
                muSel_VoltageMethode.SelectedIndex = muSel_VoltageMethode.IndexOf(MUHelper.TXT_ONLY_CARD);
                muSel_CurrentMethode.SelectedIndex = muSel_CurrentMethode.IndexOf(MUHelper.TXT_CARD_AND_CT);
                cbxHelper.SetBaseSensorIndex(muSel_CT, "CTS200ID");

                numTimeCT1.DoubleValue = 12;
                numTimeCT2.DoubleValue = 12;
                numTimeCT3.DoubleValue = 12;

                numAC_U_RMS_in.DoubleValue = 280;
                numAC_I_RMS_in.DoubleValue = 94;
                numf.DoubleValue = 400;
                numPhi.DoubleValue = 5;
                temperatureControl1.SetTemperaturesCelsius(20, 35);

                btn_ShowInputSignals.PerformClick();
            }
        }

        #endregion DoLoadSample

        #region DoCalculations

        public bool DoCalculations()
        {
            // Clears the pool entries for this calculation type before new results are produced.
            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.AC);

            // Refreshes _U_range, _I_range, _I_rangeCard and _I_Amplifier_Shunt from the current
            // widgets so the values copied below match them.
            Set_U_RMS();
            Set_I_RMS();

            _calculator.Uin = U_RMS;
            _calculator.U_Range = _U_range;
            _calculator.Iin = I_RMS;
            _calculator.I_Range = _I_range;
            _calculator.I_RangeCard = _I_rangeCard;
            _calculator.SelectedRecorderModel = SelectedRecorderModel;
            _calculator.I_Amplifier_Shunt = _I_Amplifier_Shunt;
            _calculator.TimeInMonths_CT1 = numTimeCT1.DoubleValue;
            _calculator.TimeInMonths_CT2 = numTimeCT2.DoubleValue;
            _calculator.TimeInMonths_CT3 = numTimeCT3.DoubleValue;

            _calculator.F = numf.DoubleValue;
            // Phase in radians (getPhi), frequencies in Hz.
            _calculator.Fi = getPhi();
            _calculator.Fc = muFc.DoubleValue;

            // Temperature bounds are converted to Kelvin by the widget.
            _calculator.Temperature_Max_K = temperatureControl1.TemperatureToK;

            _calculator.Temperature_Min_K = temperatureControl1.TemperatureFromK;

            _calculator.SinglePhase = rdBtn_forOnePhase.Checked;

            _calculator.BurdenResistor = SelectedBurdenResistor;

            // The selected CT is looked up by name, first in one sensor catalog and then in the
            // other. A name found in neither leaves the calculator without a current sensor.
            if (muSel_CT.Enabled)
            {
                LEMS ems = new LEMS();
                LEM lem = ems.GetLEMByName(muSel_CT.SelectedItem.ToString());
                if (lem == null)
                {
                    BELROFENSensors belroFenSs = new BELROFENSensors();
                    BELROFENSensor hBKS = belroFenSs.GetBELROFENSensorByName(muSel_CT.SelectedItem.ToString());
                    if (hBKS != null)
                    {
                        _calculator.CurrentSensor = hBKS;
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
            // Overrides the earlier assignment: the burden resistor is passed only while its
            // selector is enabled.
            if (muSel_HBR.Enabled)
            {
                _calculator.BurdenResistor = SelectedBurdenResistor;
            }
            else
            {
                _calculator.BurdenResistor = null;
            }

            // Calculations
            if (_calculator.Execute())
            {
                ShowResults(_calculator);
                return true;
            }

            return false;
        }
        #endregion

        #region Calculator Functions

        private void HookToCalculator()
        {
            if (_calculator == null)
                return;
            // Unhooking first keeps repeated calls from adding each handler twice.
            UnhookFromCalculator();
            _calculator.OnResetOutputs += Calculator_OnResetOutputs;
            _calculator.onProgressChanged += Calculator_onProgressChanged;
            _calculator.onCalculationFinished += Calculator_onCalculationFinished;
            _calculator.onInputSignalsComplete += Calculator_onInputSignalsComplete;
            _calculator.onSettingsComplete += Calculator_onSettingsComplete;
        }

        private void UnhookFromCalculator()
        {
            if (_calculator == null)
                return;
            // Removing a handler that was never added has no effect in C#. Any exception from the
            // calculator's accessors is ignored so disposal can continue.
            try
            {
                _calculator.OnResetOutputs -= Calculator_OnResetOutputs;
                _calculator.onProgressChanged -= Calculator_onProgressChanged;
                _calculator.onCalculationFinished -= Calculator_onCalculationFinished;
                _calculator.onInputSignalsComplete -= Calculator_onInputSignalsComplete;
                _calculator.onSettingsComplete -= Calculator_onSettingsComplete;
            }
            catch { }
        }

        private void ShowResults(Calculator calculator)
        {
            // AC Input Results
            _parentControl.ShowResults(CalculationType.AC, calculator);
            muCalculatePanel1.ShowResults(calculator);
            // Starts the 2.5 s timer that later returns the progress bar to its minimum.
            timer_ProcessDone.Start();
        }

        private void Calculator_onSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            // Reports settings problems back to the calculator through the ref parameters; error
            // is true when any check failed.
            error = !SettingsComplete(ref msg, ref title);
        }

        private void Calculator_onInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            // The input checks use their own title, set before the check runs.
            title = Resources.IDS_DC_CheckInputValues;
            error = !InputSignalsComplete(ref msg, ref title);
        }

        private void Calculator_onCalculationFinished(object sender, bool error, string msg, string title)
        {
            // On failure the message is shown, the 3 s highlight timer is started to clear the
            // tinted group boxes, and the panel's error countdown begins.
            if (error)
            {
                MessageBox.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                timer_ACHighlightGroupBox.Start();
                timer_AC_ProcessErrorCountDown.Start();
            }
        }

        private void Calculator_onProgressChanged(object sender, int prgbrValue)
        {
            // Forwards calculator progress to the calculate panel's progress bar.
            muCalculatePanel1.ProgressBarVisualisation(prgbrValue);
        }

        private void Calculator_OnResetOutputs(object sender, EventArgs e)
        {
            Reset_AC_MU();
        }

        #endregion Calculator Functions

        #region Reset_AC_MU

        private bool _resetBusy;

        private void Reset_AC_MU()
        {
            // Guard against re-entry, for example when resetting leads back here through the
            // calculator's OnResetOutputs handler.
            if (_resetBusy)
                return;

            try
            {
                _resetBusy = true;
                // Clears the calculator state, the parent's pool variables and efficiency results
                // for AC (when a parent exists), and the calculate panel. The finally block clears
                // the guard even if one of these throws.
                _calculator.Reset(false);
                _parentControl?.DataSourceMan?.ResetPoolVariables(CalculationType.AC);
                _parentControl?.ResetEfficiencyResults(CalculationType.AC);
                muCalculatePanel1.Reset();
            }
            finally
            {
                _resetBusy = false;
            }

        }

        #endregion Reset_AC_MU

        #region MuWidgetsEvents

        private void muCalculatePanel1_OnCalculationRequest(object sender, EventArgs e)
        {
            // The calculate panel's request starts a full calculation, whose result is reported
            // through the calculator callbacks.
            DoCalculations();
        }

        #endregion MuWidgetsEvents

        #region muSelectionsInputs

        private void muSel_ACCard_OnReset(object sender, EventArgs e)
        {
            // Fills the card list from the parent's recorders; with no parent or no recorder list,
            // nothing is added.
            List<GENRecorder> recs = ParentControl?.Recorders?.Recs;
            if (recs == null)
                return;
            for (int i = 0; i < recs.Count; i++)
            {
                muSel_ACCard.AddItem(recs[i], true);
            }
        }

        private void muSel_VoltageMethode_OnReset(object sender, EventArgs e)
        {
            // The only voltage method added on reset is card-only.
            muSel_VoltageMethode.AddItem(MUHelper.TXT_ONLY_CARD, true);
        }



        private void muSel_HBR_OnReset(object sender, EventArgs e)
        {
            // Burden resistors come from a fresh BurdenResistors catalog on each reset.
            BurdenResistors BRs = new BurdenResistors();
            for (int i = 0; i < BRs.Resistors.Count; i++)
            {
                muSel_HBR.AddItem(BRs.Resistors[i], false);
            }

        }

        private void muSel_HBR_SelectedItemChanged(object sender, EventArgs e)
        {
            // As with CT changes, the range is recomputed only when a range is selected or a valid
            // current exists.
            if (rangeCurrent.SelectedIndex > 0 || numAC_I_RMS_in.IsValidEntry)
            {
                // Valid original information
                SetBurdenFactor();

                Set_I_RMS();
            }

            Reset_AC_MU();
        }

        private void SetBurdenFactor()
        {
            // Starts at 1 and uses the resistance only for the burden-resistor model with a
            // resistor selected. For example, a 10 Ω burden gives FactorBurden 10.
            rangeCurrent.FactorBurden = 1;
            if (SelectedRecorderModel == RecorderModel.GN610)
            {
                BurdenResistor br = SelectedBurdenResistor;
                if (br != null)
                {
                    rangeCurrent.FactorBurden = br.Resistance;
                }
            }
        }

        private void muSel_HBR_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding or showing the burden selector sends it back to its first entry, so a hidden
            // choice is not used later.
            muSel_HBR.SelectedIndex = 0;
        }

        private void muSel_CT_VisibleChanged(object sender, EventArgs e)
        {
            // The same for the CT selector. Its change handler then clears the CT factor and the
            // elapsed-time panel.
            muSel_CT.SelectedIndex = 0;
        }
        #endregion

        #region Highlight Timer
        private void timer_ACHighlightGroupBox_Tick(object sender, EventArgs e)
        {
            // One-shot timer: it stops itself on the first tick, 3 s after an error, and restores
            // the default colour of every area the checks may have tinted.
            timer_ACHighlightGroupBox.Stop();
            grpBx_InputSignals.BackColor = SystemColors.Control;
            grpBx_VoltageSensor.BackColor = SystemColors.Control;
            grpBx_Voltage.BackColor = SystemColors.Control;
            grpBx_Current.BackColor = SystemColors.Control;
            pnl_CT_Information.BackColor = SystemColors.Control;
            grpBx_Modul.BackColor = SystemColors.Control;

        }
        #endregion

        #region Single/Three Phases
        private void PhaseSelectionChanged(object sender, EventArgs e)
        {
            // Reuses the CT handler so the elapsed-time fields and the current range follow the
            // number of phases. Only the single-phase button is wired, and its CheckedChanged
            // fires whether it becomes checked or unchecked.
            muSel_CT_SelectedItemChanged(sender, e);
        }
        #endregion

        #region Selected Value Changed
        private void numTimeCT1_onValueChanged(object sender, EventArgs e)
        {
            // Shared by all three elapsed-time fields; any change only clears results.
            Reset_AC_MU();
        }

        private void rangeVoltage_OnValueChanged(object sender, EventArgs e)
        {
            Reset_AC_MU();
        }

        private void rangeCurrent_OnValueChanged(object sender, EventArgs e)
        {
            // Unlike the voltage range handler, a current range change also recalculates the
            // current range fields, after the results are cleared.
            Reset_AC_MU();
            Set_I_RMS();
        }
        #endregion
    }
}
