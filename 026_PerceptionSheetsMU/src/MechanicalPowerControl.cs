using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public partial class MechanicalPowerControl : UserControl
    {
        #region Private fields

        bool _busyInitiating = true;
        /// <summary>
        /// Results on the calculate panel show at most 5 decimal digits.
        /// </summary>
        private readonly int _maxDecimalDigitsDisplayed = 5;
        private bool _markMissingInformation;
        private MU_CalculationsControl _parentControl;
        private MechanicalCalculator _calculator;

        private double _longitudinalMax;
        private double _lateralMax;
        private double _bendingMax;

        private bool _isBusyCardSelectedItemChanged;
        private bool _isBusy_Mech_TorqueRangeChanged;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to highlight
        /// empty information text boxes and combo boxes.
        /// </summary>
        /// <value>
        /// <c>true</c> if [mark missing information]; otherwise, <c>false</c>.
        /// </value>
        public bool MarkMissingInformation
        {
            get => _markMissingInformation;
            set
            {
                _markMissingInformation = value;
                temperatureControl1.MarkMissingInformation = value;
                muSel_Card.MarkMissingInformation = value;
                num_M_in.MarkMissingInformation = value;
                num_n_in.MarkMissingInformation = value;
                num_t_meas_in.MarkMissingInformation = value;
                muSel_TorqueSensor.MarkMissingInformation = value;
                muSel_SpeedSensor.MarkMissingInformation = value;
                muSel_TorqueMnom.MarkMissingInformation = value;
                muSel_SpeedMnom.MarkMissingInformation = value;
                numTorqueRangeMin.MarkMissingInformation = value;
                numTorqueRangeMax.MarkMissingInformation = value;
                muSelTorqueFrequency.MarkMissingInformation = value;
                muSel_SpeedIncrements.MarkMissingInformation = value;
                muSel_SpeedOption.MarkMissingInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent control.
        /// </summary>
        /// <value>
        /// The parent control.
        /// </value>
        public MU_CalculationsControl ParentControl
        {
            get => _parentControl;
            set => _parentControl = value;
        }

        /// <summary>
        /// Gets the calculator.
        /// </summary>
        /// <value>
        /// The calculator.
        /// </value>
        public MechanicalCalculator Calculator => _calculator;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalPowerControl"/> class.
        /// </summary>
        public MechanicalPowerControl()
        {
            InitializeComponent();

            _calculator = new MechanicalCalculator();

            muCalculatePanel1.MaxDecimalDigitsDisplayed = _maxDecimalDigitsDisplayed;

            HookToCalculator();

            // The calculator's events are unhooked when the control is disposed.
            Disposed += OnDisposed;
        }

        #endregion

        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookFromCalculator();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in design mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in design mode; otherwise, <c>false</c>.
        /// </value>
        private bool IsInDesignMode
        {
            get
            {
                if (DesignMode) return true;

                return (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
            }
        }

        public TemperatureUnits TemperatureUnits
        {
            get => temperatureControl1.TemperatureUnits;
            set => temperatureControl1.TemperatureUnits = value;
        }

        private void Main_Load(object sender, EventArgs e)
        {
            // DesignMode alone can be false for nested controls in the designer, so LicenseManager
            // is checked as well.
            if (IsInDesignMode) return;

            Main_Load();

            // The handlers that check _busyInitiating ignore events until the first Load has
            // finished, so filling and defaulting the lists during startup does not clear results
            // over and over. A direct call to the public Main_Load() does not touch this flag.
            _busyInitiating = false;
        }



        /// <summary>
        /// This subroutine needs to be called from outside this module to make it function
        /// </summary>
        public void Main_Load()
        {
            // Order matters: the card and sensor lists must be filled before Mech_StartUpAndReset
            // selects their placeholder entries.
            InitCardSelection();

            Mech_Load();

            Mech_StartUpAndReset();
        }

        /// <summary>
        /// Mechs the load.
        /// </summary>
        private void Mech_Load()
        {
            // put all the names of the torque and speed sensors in the comboboxes
            InitCbx_Mech_TorqueandSpeedSensors();
        }

        /// <summary>
        /// Mu the sel card selected item changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void muSelCardSelectedItemChanged(object sender, EventArgs e)
        {
            // The reset runs before the busy check, so every card change clears the results, even
            // a nested one.
            Reset_Mech_MU();

            if (_isBusyCardSelectedItemChanged) return;

            _isBusyCardSelectedItemChanged = true;

            try
            {
            }
            finally
            {
                _isBusyCardSelectedItemChanged = false;
            }
        }

        // ----------------------------------------------------------------------------

        /// <summary>
        /// Initializes the CBX mech torque and speed sensors.
        /// </summary>
        private void InitCbx_Mech_TorqueandSpeedSensors()
        {
            muSel_TorqueSensor.Clear(true);
            muSel_SpeedSensor.Clear(true);

            // Let a TorqueSensors class read the torque and speed sensors
            TorqueSensors torqueSensors = new TorqueSensors();

            // Take the list of torquesensors and but them in a comboboxes
            for (int i = 0; i < torqueSensors.Sensors.Count; i++)
            {
                muSel_TorqueSensor.AddItem(torqueSensors.Sensors[i]);
                // Only sensors with a speed option can also serve as speed sensors.
                if (torqueSensors.Sensors[i].SpeedOption)
                {
                    muSel_SpeedSensor.AddItem(torqueSensors.Sensors[i]);
                }
            }
        }

        #region Selections



        /// <summary>
        /// Gets the selected recorder model.
        /// </summary>
        /// <value>
        /// The selected recorder model.
        /// </value>
        private RecorderModel SelectedRecorderModel
        {
            get
            {
                // Any item that is not a GENRecorder, such as the placeholder, gives an Unknown
                // model.
                if (muSel_Card.SelectedItem is GENRecorder genRec)
                    return genRec.RecorderModel;
                return RecorderModel.Unknown;
            }
        }

        /// <summary>
        /// Gets the selected name of the recorder.
        /// </summary>
        /// <value>
        /// The selected name of the recorder.
        /// </value>
        private string SelectedRecorderName
        {
            get
            {
                if (muSel_Card.SelectedItem is GENRecorder genRec)
                    return genRec.Name;
                return muSel_Card.SelectedItem.ToString();
            }
            set
            {
                for (int i = 0; i < muSel_Card.ItemsCount; i++)
                {
                    GENRecorder genRec = null;
                    if (muSel_Card.GetItem(i) is GENRecorder)
                    {
                        genRec = muSel_Card.GetItem(i) as GENRecorder;
                        if (genRec == null)
                        {
                            break;
                        }
                        if (genRec.Name == value)
                        {
                            muSel_Card.SelectedIndex = i;
                            return;
                        }
                    }
                    else
                    {
                        var s = muSel_Card.GetItem(i).ToString();
                        if (s == value)
                        {
                            muSel_Card.SelectedIndex = i;
                            return;
                        }
                    }
                }

                // When no name matches, the first entry is selected.
                muSel_Card.SelectedIndex = 0;
            }
        }

        #endregion

        #region Power calculation

        /// <summary>
        /// Gets the power results.
        /// </summary>
        /// <param name="P">The p.</param>
        /// <param name="PRange">The prange.</param>
        /// <param name="u">The u.</param>
        /// <param name="w">The w.</param>
        /// <returns></returns>
        internal bool GetPowerResults(out double P, out double PRange, out double u, out double w)
        {
            // Without a calculator, all outputs are NaN and the result is false.
            if (_calculator != null)
            {
                P = _calculator.P;
                PRange = _calculator.P_Range;
                u = _calculator.P_Uncertainty_Abs;
                w = _calculator.P_Uncertainty_Rel;
                return true;
            }
            P = Double.NaN;
            PRange = Double.NaN;
            u = Double.NaN;
            w = Double.NaN;
            return false;
        }

        #endregion Power calculation

        #region CBX - recorder card selection

        /// <summary>
        /// Initializes the card selection.
        /// </summary>
        private void InitCardSelection()
        {
            // Without a ParentControl and its recorder list, the card list stays empty and the
            // stored temperature range is not restored. ParentControl must therefore be assigned
            // before Main_Load runs.
            if (ParentControl == null) return;
            if (muSel_Card == null) return;
            if (ParentControl.Recorders == null) return;
            if (ParentControl.Recorders.Recs == null) return;

            muSel_Card.Clear(true);

            for (var i = 0; i < ParentControl.Recorders.Recs.Count; i++)
            {
                muSel_Card.AddItem(ParentControl.Recorders.Recs[i]);
            }

            // This restores the ambient range saved by UnRegister.
            SetPersistentEntries();
        }

        private void SetPersistentEntries()
        {
            temperatureControl1.SetTemperaturesCelsius(
                Properties.Settings.Default.Mechanical_T_From,
                Properties.Settings.Default.Mechanical_T_To
            );
        }

        #endregion CBX - recorder card selection

        #region (Re)set

        /// <summary>
        /// Mechs the start up and reset.
        /// </summary>
        private void Mech_StartUpAndReset()
        {
            // Reset the pool and pass new results
            _parentControl?.DataSourceMan?.ResetPoolVariables(CalculationType.Mechanical);

            // DefaultValue is set and the value left empty (NaN). This replaces the designer
            // defaults of 400 Nm, 60 RPM and 0.002 s with 57 Nm, 12000 RPM and 0.001 s.
            num_M_in.DefaultValue = 57;
            num_M_in.DoubleValue = double.NaN;
            num_n_in.DefaultValue = 12000;
            num_n_in.DoubleValue = double.NaN;
            num_t_meas_in.DefaultValue = 1 / 1000.0;
            num_t_meas_in.DoubleValue = double.NaN;

            muSel_Card.SelectedIndex = muSel_Card.IndexOf(cbxHelper.SELECT);
            muSel_TorqueSensor.SelectedIndex = muSel_TorqueSensor.IndexOf(cbxHelper.SELECT);
            muSel_TorqueMnom.SelectedIndex = muSel_TorqueMnom.IndexOf(cbxHelper.SELECT);
            numTorqueRangeMin.DoubleValue = double.NaN;
            // These override the designer defaults of 0 and 500 Nm with -30 and 80 Nm.
            numTorqueRangeMin.DefaultValue = -30;
            numTorqueRangeMax.DoubleValue = double.NaN;
            numTorqueRangeMax.DefaultValue = 80;
            muSelTorqueFrequency.SelectedIndex = muSelTorqueFrequency.IndexOf(cbxHelper.SELECT);
            // set default to 10% of total budget
            rdBttn_Mech_TorqueIrregularStress_Default.Checked = true;

            muSel_SpeedSensor.SelectedIndex = muSel_SpeedSensor.IndexOf(cbxHelper.SELECT);
            muSel_SpeedMnom.SelectedIndex = muSel_SpeedMnom.IndexOf(cbxHelper.SELECT);
            muSel_SpeedIncrements.SelectedIndex = muSel_SpeedMnom.IndexOf(cbxHelper.SELECT);
            muSel_SpeedOption.SelectedIndex = muSel_SpeedOption.IndexOf(cbxHelper.SELECT);

            muSpeedControl1.Speed = double.NaN;
            muSpeedControl1.Units = "RPM";

            // the default value of the speed output
            rdBttn_Mech_TorqueSensorWithSpeedOption.PerformClick();

            Reset_Mech_MU();
        }

        private bool _resetBusy;

        /// <summary>
        /// Reset_s the mech_ MU.
        /// </summary>
        private void Reset_Mech_MU()
        {
            // Resetting the calculator can lead back here through Calculator_OnResetOutputs if it
            // raises OnResetOutputs. This flag turns any such nested call into a no-op instead of
            // recursing.
            if (_resetBusy) return;

            try
            {
                _resetBusy = true;

                // mechanical calculator
                _calculator.Reset(false);

                // reset the pool and pass new results
                _parentControl?.DataSourceMan.ResetPoolVariables(CalculationType.Mechanical);
                // reset the mechanical power prettyoutput
                _parentControl?.ResetEfficiencyResults(CalculationType.Mechanical);

                // Power action panel
                muCalculatePanel1.Reset();
            }
            finally
            {
                _resetBusy = false;
            }
        }

        #endregion (Re)set

        #region Mechanical

        #region Torque

        /// <summary>
        /// Muds the sel_ torque sensor_ selected item changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void muSel_TorqueSensor_SelectedItemChanged(object sender, EventArgs e)
        {
            Reset_Mech_MU();

            // Wipe the comboBoxes
            muSelTorqueFrequency.Clear(true);
            muSel_TorqueMnom.Clear(true);

            // Take the selected torquesensor
            if (muSel_TorqueSensor.SelectedItem is TorqueSensor selectedTorqueSensor)
            {
                // Fill the torquesensor with nominal torque values
                for (var i = 0; i < selectedTorqueSensor.NominalTorque.Length; i++)
                {
                    muSel_TorqueMnom.AddItem(selectedTorqueSensor.NominalTorque[i]);
                }
                // The first nominal torque is preselected, but the frequency is left at its
                // placeholder so the user must pick one.
                muSel_TorqueMnom.SelectedIndex = 0;

                // Fill the torquesensor with the frequency
                for (var i = 0; i < selectedTorqueSensor.Frequency.Length; i++)
                {
                    // Frequencies are listed in Hz and shown in kHz; for example, 60000 is shown
                    // as "60 kHz".
                    muSelTorqueFrequency.AddItem((selectedTorqueSensor.Frequency[i] / 1000.0).ToString() + " kHz");
                }
                muSelTorqueFrequency.SelectedIndex = muSelTorqueFrequency.IndexOf(cbxHelper.SELECT);
            }

            // Check if the same torque sensor and speed sensor are choosen
            Mech_SameSensor(false);
        }

        // ------------ Torque ------------ END

        internal void UnRegister()
        {
            var t = Properties.Settings.Default;

            // The range is saved in Celsius whatever units are shown, and SetPersistentEntries
            // restores it the same way.
            temperatureControl1.GetTemperaturesCelsius(out var t1, out var t2);
            t.Mechanical_T_From = t1;
            t.Mechanical_T_To = t2;
            t.Save();
        }

        #region Speed



        /// <summary>
        /// Mechs the speed increments.
        /// </summary>
        private void Update_SpeedIncrements()
        {
            muSel_SpeedIncrements.Clear(true);
            if (muSel_SpeedSensor.SelectedItem is TorqueSensor selectedTorqueSensor)
            {
                // Pulses per revolution are looked up with the torque side's M_nom value, not the
                // speed side's.
                var pulsesPerRevolution = selectedTorqueSensor.GetPulsesPerRevolution(muSel_TorqueMnom.DoubleValue);

                for (var i = 0; i < pulsesPerRevolution.Length; i++)
                {
                    muSel_SpeedIncrements.AddItem(pulsesPerRevolution[i]);
                }
                muSel_SpeedIncrements.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Muds the sel_ speed sensor_ selected item changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void muSel_SpeedSensor_SelectedItemChanged(object sender, EventArgs e)
        {
            muSel_SpeedMnom.Clear(true);
            muSel_SpeedOption.Clear(true);
            Reset_Mech_MU();

            // set the pulses per revolution
            Update_SpeedIncrements();

            if (muSel_SpeedSensor.SelectedItem is TorqueSensor selectedTorqueSensor)
            {
                for (var i = 0; i < selectedTorqueSensor.NominalTorque.Length; i++)
                {
                    muSel_SpeedMnom.AddItem(selectedTorqueSensor.NominalTorque[i]);
                }
                muSel_SpeedMnom.SelectedIndex = 0;

                for (var i = 0; i < selectedTorqueSensor.Options.Length; i++)
                {
                    muSel_SpeedOption.AddItem(selectedTorqueSensor.Options[i]);
                }
                muSel_SpeedOption.SelectedIndex = 0;
            }

            // Check if the same torque sensor and speed sensor are chosen
            Mech_SameSensor(false);
        }

        #endregion Speed

        #region General

        /// <summary>
        /// Muds the sel_ torque mnom_ selected item changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void muSel_TorqueMnom_SelectedItemChanged(object sender, EventArgs e)
        {
            Mech_SameSensor(false);
        }

        /// <summary>
        /// Mechs the same sensor.
        /// </summary>
        /// <param name="CheckedChanged">if set to <c>true</c> [checked changed].</param>
        private void Mech_SameSensor(bool CheckedChanged)
        {
            Reset_Mech_MU();
            // Torque = Speed
            if (rdBttn_Mech_TorqueSensorWithSpeedOption.Checked)
            {
                TorqueSensor selectedTorqueSensor = null;
                // We want the speed of the sensor to change as well
                if (muSel_TorqueSensor.SelectedItem is TorqueSensor)
                {
                    selectedTorqueSensor = muSel_TorqueSensor.SelectedItem as TorqueSensor;
                }
                if (selectedTorqueSensor != null)
                {
                    // The speed list holds only sensors with SpeedOption, so a torque sensor
                    // without it has no counterpart there.
                    cbxHelper.SetBaseSensorIndex(muSel_SpeedSensor, selectedTorqueSensor.Name);
                }
                else
                {
                    cbxHelper.ResetComboBoxIndex(muSel_SpeedSensor);
                }

                // Set the M_nom of the speed equal to the one of the torque
                var torqueMIndex = muSel_TorqueMnom.SelectedIndex;
                // Check if M_nom is not equal -1
                if ((torqueMIndex >= 0) && (torqueMIndex < muSel_SpeedMnom.ItemsCount))
                {
                    muSel_SpeedMnom.SelectedIndex = torqueMIndex;
                }

                // For this change in M_nom calculate the change in pulses per revolution
                Update_SpeedIncrements();

                return;
            }
        }
        #endregion General
        #region Input signals

        /// <summary>
        /// Nums the T_input_on value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void num_M_in_onValueChanged(object sender, EventArgs e)
        {
            Reset_Mech_MU();
        }

        /// <summary>
        /// Nums the T_range_min_ on value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void numTorqueRangeMin_onValueChanged(object sender, EventArgs e)
        {
            Mech_TorqueRangeChanged(sender, e);
        }

        /// <summary>
        /// Nums the T_range_max_ on value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void numTorqueRangeMax_onValueChanged(object sender, EventArgs e)
        {
            Mech_TorqueRangeChanged(sender, e);
        }
        /// <summary>
        /// Nums the T_range_ on value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Mech_TorqueRangeChanged(object sender, EventArgs e)
        {
            // Nested range events are ignored while one is being handled.
            if (_isBusy_Mech_TorqueRangeChanged) return;

            try
            {
                _isBusy_Mech_TorqueRangeChanged = true;

                Reset_Mech_MU();
                var tMin = numTorqueRangeMin.DoubleValue;
                var tMax = numTorqueRangeMax.DoubleValue;

                // validate entries
                if (Double.IsNaN(tMin) ||
                    Double.IsNaN(tMax))
                {
                    grpBx_Mech_TorqueRange.ForeColor =
                        SystemColors.ControlText;
                    return;
                }

                if (tMax <= tMin)
                {
                    grpBx_Mech_TorqueRange.ForeColor =
                        Color.Red;
                    return;
                }

                grpBx_Mech_TorqueRange.ForeColor =
                    SystemColors.ControlText;
            }
            finally
            {
                _isBusy_Mech_TorqueRangeChanged = false;
            }
        }

        // ------------ Input signals ------------ END

        #endregion

        #region Ambient Temperature

        /// <summary>
        /// Sets the temperature units.
        /// </summary>
        /// <param name="tempUnits">The temp units.</param>
        public void SetTemperatureUnits(TemperatureUnits tempUnits)
        {
            temperatureControl1.TemperatureUnits = tempUnits;
        }

        #endregion Ambient Temperature


        #region Influence parasitic load
        /// <summary>
        /// Mechs the T_ irregular stress_ update.
        /// </summary>
        private void UpdateInfluenceParasiticLoad()
        {
            // is the Default button checked?
            if (rdBttn_Mech_TorqueIrregularStress_Default.Checked)
            {
                // The value is in percent, so 10 means 10% of the total budget.
                muIrregularStressOutput1.RawValue = 10;
                // disable - enter detailed values
                btnIrregularStress.Enabled = false;
                return;
            }
            // enable - enter detailed values
            btnIrregularStress.Enabled = true;
            // NaN shows as missing and blocks the calculation until the detailed dialog returns a
            // value.
            muIrregularStressOutput1.RawValue = Double.NaN; // make it red

        }


        /// <summary>
        /// Handles the CheckedChanged event of the rdBttn_Mech_UseTorqueIrregularStressDefault control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rdBttn_Mech_TorqueIrregularStress_Default_CheckedChanged(object sender, EventArgs e)
        {
            // Both parasitic-load radio buttons use this handler, so one switch runs it twice. The
            // update depends only on the Default button's state, so both runs give the same
            // result.
            UpdateInfluenceParasiticLoad();

            // reset power
            Reset_Mech_MU();
        }

        /// <summary>
        /// Handles the Click event of the btnMech_IrregularStress_ shows a detailed dialog box
        /// where parasitic load can be entered and calculated.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnIrregularStress_Click(object sender, EventArgs e)
        {
            // we need a number of pieces of information. 
            bool error = false;
            TorqueSensor selectedTorqueSensor = null;
            if (muSel_TorqueSensor.SelectedItem is TorqueSensor)
            {
                selectedTorqueSensor = muSel_TorqueSensor.SelectedItem as TorqueSensor;
            }
            else
            {
                error = true;
            }

            if (!muSel_TorqueMnom.IsValid)
            {
                error = true;
            }

            if (error)
            {
                MessageBox.Show(this,
                    Properties.Resources.IDS_MECH_SelectTorqueSensorFirst,
                    Properties.Resources.IDS_AC_MissingInformation,
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // Limits are tabled per nominal torque, so the selected M_nom text is turned into a
            // table position.
            int i = selectedTorqueSensor.GetSelectedNominalTorqueIndex(muSel_TorqueMnom.Text);

            // if the index is not okay also show a dialog box
            if (i < 0)
            {
                MessageBox.Show(this,
                    Properties.Resources.IDS_MECH_SelectTorqueSensorFirst,
                    Properties.Resources.IDS_AC_MissingInformation,
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;

            }

            // we're still here
            // get the maximum values we can use now.
            double flimlong = 0;
            // A missing limit table, or one shorter than the nominal torque list, gives a limit of
            // 0.
            if (selectedTorqueSensor.LongitudinalLimitForce != null &&
                i < selectedTorqueSensor.LongitudinalLimitForce.Length)
                flimlong = selectedTorqueSensor.LongitudinalLimitForce[i];

            double flimlat = 0;
            if (selectedTorqueSensor.LateralLimitForce != null &&
                i < selectedTorqueSensor.LateralLimitForce.Length)
                flimlat = selectedTorqueSensor.LateralLimitForce[i];

            double mlim = 0;
            if (selectedTorqueSensor.BendingLimitForce != null &&
                i < selectedTorqueSensor.BendingLimitForce.Length)
                mlim = selectedTorqueSensor.BendingLimitForce[i];


            // show the dialog box...carefully - show a modal box
            using (IrregularStressDetailedForm form = new IrregularStressDetailedForm())
            {
                // set the maxima
                form.LongitudinalForceLimit = flimlong;
                form.LateralForceLimit = flimlat;
                form.BendingTorqueLimit = mlim;
                // and the min
                form.LongitudinalMax = _longitudinalMax;
                form.LateralMax = _lateralMax;
                form.BendingMax = _bendingMax;

                // now show it!
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // store the new values
                    _longitudinalMax = form.LongitudinalMax;
                    _lateralMax = form.LateralMax;
                    _bendingMax = form.BendingMax;
                    // get the result
                    muIrregularStressOutput1.RawValue = form.TotalErrorPercentage;
                    Reset_Mech_MU();
                }
            }
        }
        #endregion

        private void muSel_SpeedMnom_SelectedItemChanged(object sender, EventArgs e)
        {
            // A change in speed M_nom affects both the pulses and the nominal speed.
            SpeedIncrements();
            SpeedOption();
        }

        private void muSel_SpeedIncrements_SelectedItemChanged(object sender, EventArgs e)
        {
            SpeedIncrements();
        }

        private void muSel_SpeedOption_SelectedItemChanged(object sender, EventArgs e)
        {
            SpeedOption();
        }

        /// <summary>
        /// Mechs the speed increments.
        /// </summary>
        private void SpeedIncrements()
        {
            Reset_Mech_MU();
            if (muSel_SpeedSensor.IsValid && muSel_SpeedIncrements.IsValid)
            {
                if (muSel_SpeedMnom.IsValid)
                {
                    if (muSel_SpeedSensor.SelectedItem is TorqueSensor selectedTorqueSensor && selectedTorqueSensor.SpeedOption)
                    {

                        var increments = muSel_SpeedIncrements.DoubleValue;
                        var index = muSel_SpeedMnom.SelectedIndex;
                        // Check if different than the first item (0 is select)
                        if ((index > 0) && (index < selectedTorqueSensor.NominalTorqueIncrements.Length))
                        {
                            var value = selectedTorqueSensor.NominalTorqueIncrements[index - 1];
                            if (value > -1)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mechs the speed option.
        /// </summary>
        private void SpeedOption()
        {
            Reset_Mech_MU();

            if (!muSel_SpeedSensor.IsValid ||
                !muSel_SpeedMnom.IsValid ||
                !muSel_SpeedOption.IsValid)
            {
                // If any of the three speed selections is missing, the nominal speed is cleared so
                // stale values are never used.
                muSpeedControl1.Speed = Double.NaN;
                return;
            }

            CalculateNominalRPM();
        }

        /// <summary>
        /// Calculates the nominal RPM.
        /// </summary>
        /// <returns></returns>
        private bool CalculateNominalRPM()
        {
            // If something goes wrong show dialog box
            bool error = false;

            // The values used to calculate the torque
            string[] MechNomIni = new string[1];

            double[] Speed1Ini = new double[1];
            if (muSel_SpeedSensor.SelectedItem is TorqueSensor selectedTorqueSensor)
            {
                MechNomIni = selectedTorqueSensor.NominalTorque;

                // Check sensor speed option
                var speedIndex = muSel_SpeedOption.SelectedIndex;
                // Speed option positions 1, 2 and 3 map to Speed1, Speed2 and Speed3. Position 0,
                // the placeholder, or any other index is an error.
                if (speedIndex == 1)
                {
                    Speed1Ini = selectedTorqueSensor.Speed1;
                }
                else if (speedIndex == 2)
                {
                    Speed1Ini = selectedTorqueSensor.Speed2;
                }
                else if (speedIndex == 3)
                {
                    Speed1Ini = selectedTorqueSensor.Speed3;
                }
                else
                {
                    error = true;
                }
            }
            else
            {
                // With no sensor, the one-element placeholder arrays make the loop below stop at i
                // = 1. This fails the length check, so the speed still ends up NaN.
                error = false;
            }

            // Check all the values in the nominal torque
            int i = 0;
            if (!error)
            {
                // After the loop, i is the position of the matching nominal torque, or the array
                // length if none matched. The speed tables are indexed by the same position.
                for (i = 0; i < MechNomIni.Count(); i++)
                {
                    if (MechNomIni[i] == muSel_SpeedMnom.Text)
                    {
                        break;
                    }
                }
                if (i >= Speed1Ini.Length)
                {
                    error = true;
                }
                else
                {
                    // calculate Speed in RPM
                    muSpeedControl1.Speed = Speed1Ini[i] * 1000;
                    muSpeedControl1.Units = "RPM";
                }
            }

            if (error)
            {
                // Speed's not possible for this configuration

                muSpeedControl1.Speed = Double.NaN;
            }

            // Returns true when no speed could be determined, which is the opposite of a success
            // flag.
            return error;
        }

        /// <summary>
        /// Measuring speed.
        /// </summary>
        /// <returns></returns>
        private double GetNominalSpeed()
        {
            // if we want precise calculated data
            return muSpeedControl1.Speed;
        }

        /// <summary>
        /// Mechs the T_ input signals complete.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="title">The title.</param>
        /// <returns></returns>
        private bool Mech_InputSignalsComplete(ref string msg, ref string title)
        {
            bool error = false;
            if (!num_M_in.IsValidEntry)
            {
                msg = Properties.Resources.IDS_MECH_IncorrectTorqueInputValue;
                error = true;
            }
            if (!num_n_in.IsValidEntry)
            {
                // Only the first failing check sets msg; later checks still mark the error. The
                // same pattern runs through all the completeness checks.
                if (!error) msg = Properties.Resources.IDS_MECH_IncorrectSpeedInputValue;
                error = true;
            }
            // Zero torque or zero speed is refused even when it is a valid number. An empty field
            // is NaN, and NaN == 0 is false, so emptiness is caught by IsValidEntry instead.
            if (num_M_in.DoubleValue == 0)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_TorqueInputCanNotBeZero;
                error = true;
            }
            if (num_n_in.DoubleValue == 0)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_SpeedInputCanNotBeZero;
                error = true;
            }
            if (error)
            {
                grpBx_Mech_InputSignals.BackColor = Color.LightYellow;
            }
            return !error;
        }

        /// <summary>
        /// Mechs the T_ settings complete.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="title">The title.</param>
        /// <returns></returns>
        private bool IsUsedHardwareComplete(ref string msg, ref string title)
        {
            bool error = false;
            //Used Acquisition Card
            if (muSel_Card.SelectedIndex <= 0) // Select a...
            {
                msg = Properties.Resources.IDS_NoCardSelected;
                error = true;
            }

            if (!num_t_meas_in.IsValidEntry)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_t_meas;
                error = true;
            }
            if (error)
            {
                grpBx_Mech_UsedHardware.BackColor = Color.LightYellow;
            }
            return (!error);
        }

        private bool IsUsedTorqueSelectionOK(ref string msg, ref string title)
        {
            // Used Torque Selection
            bool error = false;

            if (!muSel_TorqueSensor.IsValid) // or select a ...
            {
                msg = Properties.Resources.IDS_MECH_Incorrect_TorqueSelection;
                error = true;
            }
            if (!muSel_TorqueMnom.IsValid)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_M_Nom;
                error = true;
            }
            if (!numTorqueRangeMin.IsValidEntry)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_MinWorkingRange;
                error = true;
            }
            if (!numTorqueRangeMax.IsValidEntry)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_MaxWorkingRange;
                error = true;
            }

            // Comparisons with NaN are always false. If one bound is empty, the range and nominal
            // checks below cannot fire, and the IsValidEntry check above has already flagged that
            // bound.
            if (numTorqueRangeMin.IsValidEntry || numTorqueRangeMax.IsValidEntry)
            {
                var tMin = numTorqueRangeMin.DoubleValue;
                var tMax = numTorqueRangeMax.DoubleValue;
                // Equal bounds count as invalid, for example 80..80. The format arguments are max
                // first, then min.
                if (tMax <= tMin)
                {
                    if (!error)
                    {
                        var maxStr = numTorqueRangeMax.Text.Trim();
                        var minStr = numTorqueRangeMin.Text.Trim();
                        msg = string.Format(Properties.Resources.IDS_MECH_Incorrect_WorkingRange, maxStr, minStr);
                    }
                    error = true;
                }

                var tNom = muSel_TorqueMnom.DoubleValue;
                if (!double.IsNaN(tNom))
                {
                    // Both bounds must stay within the nominal torque in magnitude. With M_nom
                    // 100, a range of -30..80 passes, but a max of -120 fails because |-120| = 120
                    // > 100.
                    if (tNom - Math.Abs(tMax) < 0)
                    {
                        if (!error)
                        {
                            var maxStr = numTorqueRangeMax.Text.Trim();
                            msg = string.Format(Properties.Resources.IDS_MECH_Incorrect_WorkingRange2, maxStr, muSel_TorqueMnom.Text );
                        }

                        error = true;
                    }

                    if (tNom - Math.Abs(tMin) < 0)
                    {
                        if (!error)
                        {
                            var minStr = numTorqueRangeMin.Text.Trim();
                            msg = string.Format(
                                Properties.Resources.IDS_MECH_Incorrect_WorkingRangeMin, minStr, muSel_TorqueMnom.Text);
                        }

                        error = true;
                    }
                }
            }



            if (!muSelTorqueFrequency.IsValid)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_Frequency;
                error = true;
            }
            // This is the default
            if (Double.IsNaN(muIrregularStressOutput1.RawValue))
            {
                // NaN here is the marker left by choosing the detailed calculation. It stays NaN
                // until the dialog is confirmed with OK.
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_ParasiticLoad;
                error = true;
            }
            // The torque group is highlighted before the temperature check, so a bad ambient range
            // alone does not colour the torque group.
            if (error) grpBx_Mech_Torque.BackColor = Color.LightYellow;

            // Check temperatures not NaN and not out of bounds
            if (!temperatureControl1.IsValidEntry)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_AmbientTemperature;
                error = true;
            }

            return !error;
        }

        private bool IsUsedSpeedSelectionOK(ref string msg, ref string title)
        {
            // Used Speed Selection
            bool error = false;

            if (!muSel_SpeedSensor.IsValid) // or select a ...
            {
                msg = Properties.Resources.IDS_MECH_Incorrect_Speed;
                error = true;
            }
            if (!muSel_SpeedMnom.IsValid)
            {
                // or select a ...
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_M_NomSpeed;
                error = true;
            }
            if (!muSel_SpeedIncrements.IsValid)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_SpeedIncrements;
                error = true;
            }
            if (!muSel_SpeedOption.IsValid)
            {
                if (!error) msg = Properties.Resources.IDS_MECH_Incorrect_SpeedOption;
                error = true;
            }
            // A NaN nominal speed means CalculateNominalRPM could not find a speed for the chosen
            // sensor, M_nom and option.
            if (Double.IsNaN(GetNominalSpeed()))
            {
                if (!error) msg = String.Format(Properties.Resources.IDS_MECH_Incorrect_NominalSpeed, muSpeedControl1.SpeedAsString());
                error = true;
            }
            if (error) grpBx_Mech_Speed.BackColor = Color.LightYellow;

            return (!error);
        }

        /// <summary>
        /// Mechs the T_ settings complete.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="title">The title.</param>
        /// <returns></returns>
        private bool Mech_SettingsComplete(ref string msg, ref string title)
        {
            bool error = false;
            // The title is set once here; the group checks below change only msg.
            msg = "";
            title = Properties.Resources.IDS_MECH_CheckMechanicalSettings;

            // Checks run group by group: hardware, then torque, then speed. They stop at the first
            // failing group, so only that group is highlighted and msg describes its first
            // problem.
            if (!IsUsedHardwareComplete(ref msg, ref title)) return false;

            if (!IsUsedTorqueSelectionOK(ref msg, ref title)) return false;

            if (!IsUsedSpeedSelectionOK(ref msg, ref title)) return false;


            return !error;

        } // Mech_SettingsComplete

        #endregion (T) Input signal

        #endregion Mechanical

        #region Highlight groupboxes & turn off processbar

        /// <summary>
        /// Mechs the process error count down_ tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void timer_Mech_ProcessErrorCountDown_Tick(object sender, EventArgs e)
        {
            // The countdown reports false once it has finished, and then the timer stops.
            if (!muCalculatePanel1.CountDownTick())
            {
                timer_Mech_ProcessErrorCountDown.Stop();
            }
        }

        /// <summary>
        /// Mechs the T_ process done_ tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void timer_Mech_ProcessDone_Tick(object sender, EventArgs e)
        {
            // While the error countdown runs, the progress bar is left alone and this timer tries
            // again on its next tick.
            if (timer_Mech_ProcessErrorCountDown.Enabled) return;

            muCalculatePanel1.ProgressBarVisualisation(muCalculatePanel1.ProgressBarMinimum);
            timer_Mech_ProcessDone.Stop();
        }

        /// <summary>
        /// Mechs the T_ highlight group box_ tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void timer_MechHighlightGroupBox_Tick(object sender, EventArgs e)
        {
            // This is a one-shot, 3 s timer. It clears the LightYellow highlights set by the
            // completeness checks.
            timer_MechHighlightGroupBox.Stop();
            grpBx_Mech_InputSignals.BackColor = SystemColors.Control;

            grpBx_Mech_Speed.BackColor = SystemColors.Control;

            grpBx_Mech_TorqueRange.BackColor = SystemColors.Control;
            grpBx_Mech_Torque.BackColor = SystemColors.Control;
            grpBx_Mech_TorqueIrregularStress.BackColor = SystemColors.Control;

            grpBx_Mech_UsedHardware.BackColor = SystemColors.Control;

        }

        #endregion Highlight groupboxes & turn off processbar

        #region Test Data

        /// <summary>
        /// Load mechanical test data
        /// </summary>
        /// <param name="testData"></param>
        /// <returns></returns>
        public bool LoadTestData(string testData)
        {
            // Card
            SelectedRecorderName = MUHelper.GetStringValue("Card", testData);

            // General
            rdBttn_Mech_TorqueSensorWithSpeedOption.Checked = MUHelper.GetBooleanValue("Torque Sensor with speed option", testData);
            rdBttn_Mech_TorqueSensorWithSpeedOption.Focus();

            // Torque
            string ts = MUHelper.GetStringValue("Torque Sensor", testData);
            cbxHelper.SetBaseSensorIndex(muSel_TorqueSensor, ts);

            string mNom = MUHelper.GetStringValue("Torque Nominal Value", testData);
            muSel_TorqueMnom.SelectedIndex = muSel_TorqueMnom.IndexOf(mNom);

            // A missing min falls back to 0 and a missing max to 500, the designer defaults.
            double mMin = MUHelper.GetDoubleValue("Torque Working Min Value", testData, 1);
            if (!Double.IsNaN(mMin))
                numTorqueRangeMin.DoubleValue = mMin;
            else
                numTorqueRangeMin.DoubleValue = 0;

            double mMax = MUHelper.GetDoubleValue("Torque Working Max Value", testData, 1);
            if (!Double.IsNaN(mMax))
                numTorqueRangeMax.DoubleValue = mMax;
            else
                numTorqueRangeMax.DoubleValue = 500;

            // The test data holds kHz and is scaled back to Hz to match list values; for example,
            // 60 kHz becomes 60000.
            var freq = 1000 * MUHelper.GetDoubleValue("Torque Frequency (kHz)", testData, 1);
            cbxHelper.SetComboBoxToDoubleValueIndex(muSelTorqueFrequency, freq);

            // Speed
            if (!rdBttn_Mech_TorqueSensorWithSpeedOption.Checked)
            {
                string ss = MUHelper.GetStringValue("Speed Sensor", testData);
                // An empty value or "-" means no speed sensor entry was recorded.
                if (!string.IsNullOrEmpty(ss) && !ss.Equals("-", StringComparison.OrdinalIgnoreCase))
                {
                    muSel_SpeedSensor.SelectedIndex = muSel_SpeedSensor.IndexOf(ss);
                }
                string speedM = MUHelper.GetStringValue("Speed Nominal Value", testData);
                if (!string.IsNullOrEmpty(speedM) && !speedM.Equals("-", StringComparison.OrdinalIgnoreCase))
                {
                    muSel_SpeedMnom.SelectedIndex = muSel_SpeedMnom.IndexOf(speedM);
                }
            }

            double incr = MUHelper.GetDoubleValue("Speed Increments", testData, 1);
            cbxHelper.SetComboBoxToDoubleValueIndex(muSel_SpeedIncrements, incr);

            // Ambient
            string ambUnits = MUHelper.GetStringValue("Ambient Units", testData);
            // Unknown unit names fall back to Celsius.
            if (ambUnits.Equals("Celsius", StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;
            else if (ambUnits.Equals("Fahrenheit", StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = TemperatureUnits.Fahrenheit;
            else if (ambUnits.Equals("Kelvin", StringComparison.OrdinalIgnoreCase))
                temperatureControl1.TemperatureUnits = TemperatureUnits.Kelvin;
            else
                temperatureControl1.TemperatureUnits = TemperatureUnits.Celsius;

            double ambFrom = MUHelper.GetDoubleValue("Ambient Low", testData, 1);
            // Missing bounds fall back to 20 and 30 in the units chosen above.
            if (Double.IsNaN(ambFrom))
                temperatureControl1.TemperatureFrom = 20;
            else
                temperatureControl1.TemperatureFrom = ambFrom;

            double ambTo = MUHelper.GetDoubleValue("Ambient High", testData, 1);
            if (Double.IsNaN(ambTo))
                temperatureControl1.TemperatureTo = 30;
            else
                temperatureControl1.TemperatureTo = ambTo;

            // Parasitic Load
            bool irregStressDefault = MUHelper.GetBooleanValue("FixedParasiticLoad", testData);
            // Both buttons are set explicitly. The parasitic value must be assigned after them,
            // because their CheckedChanged handler writes 10 or NaN.
            rdBttn_Mech_TorqueIrregularStress_Default.Checked = irregStressDefault;
            rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Checked = !irregStressDefault;
            muIrregularStressOutput1.RawValue = MUHelper.GetDoubleValue("ParasiticLoad", testData, 1);

            if (!irregStressDefault)
            {
                // parasitic load
                _longitudinalMax = MUHelper.GetDoubleValue("LongitudinalForce_kN", testData, 1000);
                _lateralMax = MUHelper.GetDoubleValue("LateralForce_kN", testData, 1000);
                _bendingMax = MUHelper.GetDoubleValue("BendingTorque_Nm", testData, 1);
            }

            // Speed Option
            string speedOption = MUHelper.GetStringValue("Speed Option", testData);
            muSel_SpeedOption.SelectedIndex = muSel_SpeedOption.IndexOf(speedOption);

            // Input Signals
            double torque_in = MUHelper.GetDoubleValue("Torque_in", testData, 1);
            num_M_in.DoubleValue = torque_in;

            // Speed
            double speed_in = MUHelper.GetDoubleValue("Speed_in", testData, 1);
            num_n_in.DoubleValue = speed_in;

            // Measuring time
            double t_meas = MUHelper.GetDoubleValue("t_meas", testData, 1);
            num_t_meas_in.DoubleValue = t_meas;

            return true;
        }


        /// <summary>
        /// Does the load sample.
        /// </summary>
        public void DoLoadSample(object sender)
        {
            Reset_Mech_MU();
            // sender is taken as menu text. The mnemonic marker is stripped, so "&Mechanical"
            // becomes "Mechanical".
            string mode = sender.ToString();
            if (mode.Contains("&"))
                mode = mode.Replace("&", "");
            if (((mode == "All") || (mode == "Mechanical")))
            {
                SelectedRecorderName = "GN310B";

                // Torque
                rdBttn_Mech_TorqueSensorWithSpeedOption.Checked = true;
                rdBttn_Mech_TorqueSensorWithSpeedOption.Focus();
                cbxHelper.SetBaseSensorIndex(muSel_TorqueSensor, "T40B");
                muSel_TorqueMnom.SelectedIndex = muSel_TorqueMnom.IndexOf("100Nm");
                numTorqueRangeMin.DoubleValue = -30;
                numTorqueRangeMax.DoubleValue = 80;
                muSelTorqueFrequency.SelectedIndex = muSelTorqueFrequency.IndexOf("60 kHz");
                // Speed
                muSel_SpeedIncrements.DoubleValue = 1024;
                muSel_SpeedOption.SelectedIndex = 1;
                // Ambient
                temperatureControl1.SetTemperaturesCelsius(20, 35);

                // The radio buttons are set first so the 32% assigned next is not overwritten by
                // their handler.
                rdBttn_Mech_TorqueIrregularStress_Default.Checked = false;
                rdBttn_Mech_TorqueIrregularStress_AccurateCalc.Checked = true;
                muIrregularStressOutput1.RawValue = 32;

                // Accurate
                _longitudinalMax = 100;
                _lateralMax = 200;
                _bendingMax = 5;
                num_M_in.DoubleValue = 57;
                num_n_in.DoubleValue = 12000;
                num_t_meas_in.DoubleValue = 0.001;
            }
        }
        #endregion Test Data


        #region Events (Handlers)
        /// <summary>
        /// Handles the CheckedChanged event of the rdBttn_Mech_SameSensor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rdBttn_Mech_SameSensor_CheckedChanged(object sender, EventArgs e)
        {
            // Both hardware radio buttons route their Click here. The speed selectors can only be
            // edited when separate sensors are used.
            muSel_SpeedSensor.EnableSelection = rdBttn_Mech_TorqueSensorPlusSpeedSensor.Checked;
            muSel_SpeedMnom.EnableSelection = rdBttn_Mech_TorqueSensorPlusSpeedSensor.Checked;
            Mech_SameSensor(true);
        }
        #endregion Events (Handlers)

        #region Calculations

        /// <summary>
        /// Get frequency
        /// </summary>
        /// <returns></returns>
        private double GetFreqTorque()
        {
            if (muSelTorqueFrequency.IsValid)
            {
                return muSelTorqueFrequency.DoubleValue;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Dos the calculations.
        /// </summary>
        /// <returns></returns>
        public bool DoCalculations()
        {
            // reset the pool -- new results will be entered below
            _parentControl.DataSourceMan.ResetPoolVariables(CalculationType.Mechanical);

            _calculator.M = num_M_in.DoubleValue;
            _calculator.Mnom = muSel_TorqueMnom.DoubleValue;
            _calculator.M_RangeMin = numTorqueRangeMin.DoubleValue;
            _calculator.M_RangeMax = numTorqueRangeMax.DoubleValue;
            _calculator.n = num_n_in.DoubleValue;
            _calculator.Nnom = GetNominalSpeed();
            _calculator.SelectedRecorderModel = SelectedRecorderModel;
            // 0 is passed when no pulses value is selected.
            _calculator.MechanicalSpeedIncrements = GetMechanicalSpeedIncrements();
            if (muSel_TorqueSensor.SelectedItem is TorqueSensor tsSelectedItem)
                _calculator.TorqueSensor = tsSelectedItem;
            else
                _calculator.TorqueSensor = null;
            _calculator.FreqTorque = GetFreqTorque();
            _calculator.MeasuringTime = num_t_meas_in.DoubleValue;
            _calculator.IrregStress = muIrregularStressOutput1.RawValue;

            // Kelvin values: the upper bound comes from TemperatureTo and the lower from
            // TemperatureFrom.
            _calculator.Temperature_Max_K = temperatureControl1.TemperatureToK;
            _calculator.Temperature_Min_K = temperatureControl1.TemperatureFromK;

            // Do computation & catch errors
            bool computed = _calculator.Execute();
            // On failure nothing is shown here; the calculator reports problems through
            // onCalculationFinished.
            if (computed)
            {
                ShowResults(_calculator);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the mechanical speed increments.
        /// </summary>
        /// <returns></returns>
        private int GetMechanicalSpeedIncrements()
        {
            var incr = muSel_SpeedIncrements.DoubleValue;
            if (Double.IsNaN(incr))
                return 0;
            // NaN is mapped to 0 because casting NaN to int gives an unspecified value. Fractions
            // are truncated, so 1024.7 becomes 1024.
            return (int)incr;
        }

        /// <summary>
        /// Shows the results.
        /// </summary>
        /// <param name="calculator">The calculator.</param>
        private void ShowResults(Calculator calculator)
        {
            _parentControl.ShowResults(CalculationType.Mechanical, calculator);

            muCalculatePanel1.ShowResults(calculator);

            // About 5 s later the progress bar is returned to its minimum.
            timer_Mech_ProcessDone.Start();
        }
        #endregion Calculations

        #region Events from Calculator

        /// <summary>
        /// Hooks to calculator.
        /// </summary>
        private void HookToCalculator()
        {
            if (_calculator == null) return;
            // Unhooking first prevents double subscription if this is called again. Removing a
            // handler that is not attached does nothing.
            UnhookFromCalculator();

            _calculator.OnResetOutputs += Calculator_OnResetOutputs;
            _calculator.onProgressChanged += Calculator_onProgressChanged;
            _calculator.onCalculationFinished += Calculator_onCalculationFinished;
            _calculator.onInputSignalsComplete += Calculator_onInputSignalsComplete;
            _calculator.onSettingsComplete += Calculator_onSettingsComplete;
        }

        /// <summary>
        /// Unhooks from calculator.
        /// </summary>
        private void UnhookFromCalculator()
        {
            if (_calculator == null) return;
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
        /// Handles the onSettingsComplete event of the Calculator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="title">The title.</param>
        private void Calculator_onSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            // Called by the calculator through its event; the verdict and message go back through
            // the ref parameters.
            error = !Mech_SettingsComplete(ref msg, ref title);
        }

        /// <summary>
        /// Handles the onInputSignalsComplete event of the Calculator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="title">The title.</param>
        private void Calculator_onInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            // The title is set here because Mech_InputSignalsComplete only fills msg.
            title = "Check input values";
            error = !Mech_InputSignalsComplete(ref msg, ref title);
        }

        /// <summary>
        /// Handles the onCalculationFinished event of the Calculator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="title">The title.</param>
        private void Calculator_onCalculationFinished(object sender, bool error, string msg, string title)
        {
            if (error)
            {
                // Inform MU that an error or so happened

                MessageBox.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                // The highlighted groups fade back after 3 s, and the error countdown starts on
                // the calculate panel.
                timer_MechHighlightGroupBox.Start();
                timer_Mech_ProcessErrorCountDown.Start();
            }
        }

        /// <summary>
        /// Handles the onProgressChanged event of the Calculator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="prgbrValue">The PRGBR value.</param>
        private void Calculator_onProgressChanged(object sender, int prgbrValue)
        {
            muCalculatePanel1.ProgressBarVisualisation(prgbrValue);
        }

        /// <summary>
        /// Handles the OnResetOutputs event of the Calculator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Calculator_OnResetOutputs(object sender, EventArgs e)
        {
            Reset_Mech_MU();
        }

        #endregion

        #region action buttons

        /// <summary>
        /// muCalculatePanel1_s the on calculation request.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void muCalculatePanel1_OnCalculationRequest(object sender, EventArgs e)
        {
            DoCalculations();
        }

        /// <summary>
        /// muCalculatePanel1_s the on show details.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void muCalculatePanel1_OnShowDetails(object sender, EventArgs e)
        {
            // The details come from the calculator's last run.
            using (var frmDetails = new DetailedMechMU(_calculator.TorqueResults, _calculator.SpeedResults, _calculator.PowerResults))
            {
                frmDetails.ShowDialog(this);
            }
        }

        #endregion

        private void rdBttn_Mech_TorqueSensorWithSpeedOption_CheckedChanged(object sender, EventArgs e)
        {
            // These handlers ignore events during startup. The sensor and range handlers above
            // reset the results unconditionally.
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void num_t_meas_in_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void muSelTorqueFrequency_SelectedItemChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void temperatureControl1_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();
        }

        private void num_n_in_onValueChanged(object sender, EventArgs e)
        {
            if (_busyInitiating) return;
            Reset_Mech_MU();

        }
    }
}
