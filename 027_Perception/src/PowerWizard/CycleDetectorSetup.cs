/*
 * A WinForms panel that edits one cycle detector's settings: the source label, cycle count,
 * trigger level, hysteresis mode and value, maximum fundamental frequency and timeout. Data flows
 * both ways. PropertyChanged events from the detector, its source channel, the measurement point
 * and the hardware manager push values into the controls, and the control change handlers write
 * edited values straight back onto the detector. Each tracked object is swapped through a Set*
 * method that unhooks the old instance before hooking the new one, and disposal passes null to all
 * four to detach them. The source channel's span sets the ranges that later clamp the level and
 * hysteresis values.
 */
namespace Perception.PowerWizard
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.Common;
    using Perception.Common.ExtensionMethods;
    using Perception.Common.Helpers;
    using Perception.Controls;
    using Perception.PowerWizard.Data;
    using Perception.PowerWizard.Interfaces;
    using Perception.Win32;

    /// <summary>
    /// CycleDetectorSetup.
    /// </summary>
    /// <seealso cref="UserControl" />
    /// <seealso cref="UserControl" />
    public class CycleDetectorSetup : UserControl
    {
        #region Members

        /// <summary>
        /// The detector being edited. When it is null, SetEnabledUI disables the whole control and
        /// every control handler returns early.
        /// </summary>
        private IPWCycleDetector _cycleDetector;
        /// <summary>
        /// The channel most recently read from the detector's Source, held separately so its Name,
        /// Span and Units changes can be followed. It is replaced whenever the detector reports a
        /// new Source.
        /// </summary>
        private IPWChannel _cycleSource;
        /// <summary>
        /// Watched only for AcquisitionState changes, which re-run SetEnabledUI, and for its
        /// Disposing event.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;

        /// <summary>
        /// Read when deciding whether to show the missing-source error. It is protected so derived
        /// controls can reach it.
        /// </summary>
        protected IPWMeasurementPoint _measurementPoint;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CycleDetectorSetup"/> class.
        /// </summary>
        public CycleDetectorSetup()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CycleDetectorSetup"/> class.
        /// </summary>
        /// <param name="cycleDetector">The cycle detector.</param>
        /// <param name="powerWizardSetup">The power wizard setup.</param>
        /// <param name="measurementPoint">The measurement point.</param>
        public CycleDetectorSetup(IPWCycleDetector cycleDetector, IPWSetup powerWizardSetup, IPWMeasurementPoint measurementPoint)
        {
            // The designer controls must exist before InitUI and SetupUI touch them.
            InitializeComponent();

            this.SetStyle(ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Resizing does not force a full repaint of the control.
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();

            // A null setup gives a null manager through the null-conditional operator. Set*
            // methods accept null and then hook nothing.
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetCycleDetector(cycleDetector);
            SetMeasurementPoint(measurementPoint);

            // Runs after the fields are assigned because the calls it makes read _cycleDetector
            // and _measurementPoint.
            SetupUI(_cycleDetector, _powerWizardHardwareManager);

            this.Disposed += this.OnDisposed;

            // Hooked last, so filling the controls in SetupUI does not fire ValueChanged handlers
            // that would write the same values back onto the detector.
            HookUIControls();
        }

        #endregion Constructors

        /// <summary>
        /// The control handlers are detached first. Each Set*(null) then unhooks the previous
        /// object's events and clears the field, so the detector, channel, point and manager no
        /// longer hold references to this control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();

            SetMeasurementPoint(null);
            SetCycleDetector(null);
            SetCycleSource(null);
            SetPowerWizardHardwareManager(null);
        }

        /// <summary>
        /// The unhook, assign, hook sequence keeps at most one subscription per tracked object,
        /// even when the same instance is set twice. Passing null only detaches the previous
        /// instance.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _powerWizardHardwareManager = powerWizardHardwareManager;

            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetCycleDetector(IPWCycleDetector cycleDetector)
        {
            UnhookCycleDetector(_cycleDetector);

            _cycleDetector = cycleDetector;

            HookCycleDetector(_cycleDetector);
        }

        /// <summary>
        /// Called whenever the detector reports a new Source, so the control follows events from
        /// the current channel only.
        /// </summary>
        private void SetCycleSource(IPWChannel cycleSource)
        {
            UnhookCycleSource(_cycleSource);

            _cycleSource = cycleSource;

            HookCycleSource(_cycleSource);
        }

        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementPoint(_measurementPoint);

            _measurementPoint = measurementPoint;

            HookMeasurementPoint(_measurementPoint);
        }

        private void SetupUI(IPWCycleDetector cycleDetector, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // With no detector, only the enabled state is applied and the controls keep their
                // designer defaults.
                if (cycleDetector == null)
                {
                    SetEnabledUI(cycleDetector, powerWizardHardwareManager);
                    return;
                }

                // React to events on the cycle detector and don't assume it's only changed here
                SetCycleSource(cycleDetector.Source);
                SetSelectedCycleSourceUI(cycleDetector.Source);
                SetSelectedHysteresisModeComboUI(cycleDetector.Source, cycleDetector.UseHysteresisDynamic);
                SetCycleSourceUnitsUI(cycleDetector.Source);
                // The ranges are set before SetLevelUI and SetHysteresisUI so that those calls
                // clamp against the source's span and not the designer limits.
                SetMaximumHystersisAndLevelUI(cycleDetector.Source);
                SetCycleCountUI(cycleDetector.Cycles);
                // Runs after SetCycleCountUI because it may replace any value below 0.9 with 0.5.
                SetCycleCountLimitsUI(cycleDetector.Cycles);
                SetLevelUI(cycleDetector.Level);

                // The single hysteresis box shows whichever of the two stored values matches the
                // active mode.
                if (cycleDetector.UseHysteresisDynamic == true)
                {
                    SetHysteresisUI(cycleDetector.HysteresisDynamic);
                }
                else
                {
                    SetHysteresisUI(cycleDetector.HysteresisStatic);
                }

                SetMaxFundamentalFreqEnabledUI(cycleDetector.MaxFundamentalFreq_Enabled);
                SetMaxFundamentalFreqUI(cycleDetector.MaxFundamentalFreq);
                SetTimeoutEnabledUI(cycleDetector.Timeout);

                // Called after the values are filled in, so a missing source disables the settings
                // panel without blocking the updates above.
                SetEnabledByCycleSourceUI(cycleDetector.Source);

                SetEnabledUI(cycleDetector, powerWizardHardwareManager);
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                // The question icon is resized to the picture box so it fills the slot the
                // designer gave it.
                pbCycleTimeOut.Image = ImageHelper.GetResizedImageFromIcon(
                    StandardIcons.VistaQuestion,
                    pbCycleTimeOut.Size);

                lblCycleSource.ForeColor = Color.White;
                lblCycleSource.BackColor = ColorHelper.SELDAVIK_MACHINE_GRAY;

                errorProvider.SetIconAlignment(lblCycleSource, ErrorIconAlignment.MiddleRight);
                // A negative padding of twice the scroll bar width pulls the right-aligned error
                // icon back over the label's own right edge.
                errorProvider.SetIconPadding(lblCycleSource, -2 * SystemInformation.VerticalScrollBarWidth);

                toolTip.SetToolTip(
                    lblCycleSource,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_CYCLESOURCE);
                // A label and its editor share one tooltip text, so hovering either one shows the
                // same help.
                toolTip.SetToolTip(
                    lblCycleCountDesc,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_CYCLES);
                toolTip.SetToolTip(
                    nudCycleCount,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_CYCLES);
                toolTip.SetToolTip(
                    lblLevelDesc,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_LEVEL);
                toolTip.SetToolTip(
                    nudLevel,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_LEVEL);
                toolTip.SetToolTip(
                    lblHysteresisDesc,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_HYSTERESIS);
                toolTip.SetToolTip(
                    cmbHysteresisMode,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_HYSTERESIS);
                toolTip.SetToolTip(
                    nudHysteresis,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_HYSTERESIS);
                toolTip.SetToolTip(
                    cbMaxFunFreq,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_USE_MAX_FUN_FREQ);
                toolTip.SetToolTip(
                    nudMaxFunFreq,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_MAX_FUN_FREQ);
                toolTip.SetToolTip(
                    cbCycleTimeOut,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_TIMEOUT);
                toolTip.SetToolTip(
                    pbCycleTimeOut,
                    Properties.Resources.IDS_TOOLTIP_CYCLEDETECTOR_TIMEOUT);

            });
        }

        private void SetEnabledByCycleSourceUI(IPWChannel channel)
        {
            // With no source, level, hysteresis, cycle count and the other source settings cannot
            // be edited.
            this.InvokeOnUI(() => pnlSourceSettings.Enabled = (channel != null));
        }

        private void SetTimeoutEnabledUI(bool timeOut)
        {
            this.InvokeOnUI(() => cbCycleTimeOut.Checked = timeOut);
        }

        private void SetMaxFundamentalFreqUI(double maxFundamentalFreq)
        {
            // No clamping is done here. The value must already lie within the designer range of
            // the box.
            this.InvokeOnUI(() => nudMaxFunFreq.Value = (decimal)maxFundamentalFreq);
        }

        private void SetMaxFundamentalFreqEnabledUI(bool maxFundamentalFreq_Enabled)
        {
            this.InvokeOnUI(() =>
            {
                cbMaxFunFreq.Checked = maxFundamentalFreq_Enabled;

                // This is the only place the frequency box's Enabled state is set, so it follows
                // the detector's flag and not the checkbox directly.
                nudMaxFunFreq.Enabled = maxFundamentalFreq_Enabled;
            });
        }

        private void SetHysteresisUI(double hysteresis)
        {
            this.InvokeOnUI(() =>
            {
                // NumericUpDown.Value throws when given a value outside Minimum..Maximum, so the
                // value is clamped first. For example, with dynamic limits 1..10, 12.5 becomes 10
                // and 0.3 becomes 1.
                decimal value = Math.Min(nudHysteresis.Maximum, (decimal)hysteresis);
                value = Math.Max(nudHysteresis.Minimum, value);
                nudHysteresis.Value = value;
            });
        }

        private void SetLevelUI(double level)
        {
            this.InvokeOnUI(() =>
            {
                // Caps the value at the maximum set from the source span. For example, span 10 and
                // level 15 give 10.
                decimal value = Math.Min(nudLevel.Maximum, (decimal)level);
                nudLevel.Value = value;
            });
        }

        private void SetCycleCountUI(double cycles)
        {
            this.InvokeOnUI(() =>
            {
                // Written before SetCycleCountLimitsUI adjusts the decimal places and step.
                nudCycleCount.Value = (decimal)cycles;
            });
        }

        private void SetCycleCountLimitsUI(double cycles)
        {
            this.InvokeOnUI(() =>
            {
                // Counts below 0.9 switch the box to half-cycle mode: one decimal place and a step
                // of 0.5, because the decimal constructor with 5 and scale 1 gives 0.5. Any such
                // count other than 0.5 is shown as 0.5. For example, 0.2 is displayed as 0.5.
                if (cycles < 0.9)
                {
                    nudCycleCount.DecimalPlaces = 1;
                    nudCycleCount.Increment = new decimal(5, 0, 0, false, 1);

                    if (cycles != .5)
                        nudCycleCount.Value = new decimal(5, 0, 0, false, 1);
                }
                else
                {
                    // From 0.9 upward the box works in whole cycles with a step of 1.
                    nudCycleCount.Increment = 1;
                    nudCycleCount.DecimalPlaces = 0;
                }
            });
        }

        private void SetSelectedHysteresisModeComboUI(IPWChannel channel, bool useHysteresisDynamic)
        {
            this.InvokeOnUI(() =>
            {
                // The list is rebuilt on every call so that both formatter items are built from
                // the current channel.
                cmbHysteresisMode.Items.Clear();

                ComboBoxHysteresisModeFormatter dynamic = new ComboBoxHysteresisModeFormatter(channel, true);
                ComboBoxHysteresisModeFormatter fixedt = new ComboBoxHysteresisModeFormatter(channel, false);

                cmbHysteresisMode.Items.Add(dynamic);
                cmbHysteresisMode.Items.Add(fixedt);

                // Setting SelectedItem in code does not raise SelectionChangeCommitted, so
                // selecting an item here does not write back to the detector.
                if (useHysteresisDynamic)
                    cmbHysteresisMode.SelectedItem = dynamic;
                else
                    cmbHysteresisMode.SelectedItem = fixedt;
            });
        }

        private void SetSelectedCycleSourceUI(IPWChannel channel)
        {
            this.InvokeOnUI(() =>
            {
                // A channel named A with user name B shows "A (B)". A null channel yields " ()",
                // because the null-conditional parts add nothing to the concatenation.
                var str1 = channel?.Name + " (" + channel?.UserName + ")";
                lblCycleSource.Text = str1;

                // The missing-source error is checked again each time the source label changes.
                SetErrorProvidersUI(channel, _measurementPoint);
            });
        }

        private void SetMaximumHystersisAndLevelUI(IPWChannel cycleSource)
        {
            this.InvokeOnUI(() =>
            {
                // A null source leaves the previous ranges untouched.
                if (cycleSource != null)
                {
                    try
                    {
                        double span = GetSpan(cycleSource);
                        decimal ui_span = Convert.ToDecimal(span);
                        // Dynamic hysteresis is edited as a whole number from 1 to 10, independent
                        // of the span.
                        if ((_cycleDetector != null) && (_cycleDetector.UseHysteresisDynamic == true))
                        {
                            decimal hysteresis = (decimal)_cycleDetector.HysteresisDynamic;
                            nudHysteresis.Minimum = 1;
                            nudHysteresis.Maximum = 10;
                            nudHysteresis.Increment = 1;
                            nudHysteresis.Value = hysteresis;
                            nudHysteresis.DecimalPlaces = 0;
                        }
                        else
                        {
                            // Static hysteresis defaults to 5% of the span, so span 10 gives 0.5.
                            // A detector's own static value replaces that default whenever a
                            // detector exists.
                            decimal hysteresis = (decimal)(span * .05);

                            if (_cycleDetector != null)
                            {
                                hysteresis = (decimal)_cycleDetector.HysteresisStatic;
                            }

                            nudHysteresis.Minimum = 0.0M;
                            nudHysteresis.Maximum = ui_span;
                            // The step is one twentieth of the span. Span 10 gives a step of 0.5,
                            // and GetNumberOfDecimalPlaces then returns 2.
                            nudHysteresis.Increment = ui_span / 20;
                            // Caps the hysteresis at the span. For example, span 10 and hysteresis
                            // 12 give 10.
                            nudHysteresis.Value = Math.Min(ui_span, hysteresis);
                            nudHysteresis.DecimalPlaces = GetNumberOfDecimalPlaces(nudHysteresis);
                        }

                        // The level gets the same span-based maximum and step as static
                        // hysteresis. Its minimum stays at the designer value.
                        nudLevel.Maximum = ui_span;
                        nudLevel.Increment = ui_span / 20;
                        nudLevel.DecimalPlaces = GetNumberOfDecimalPlaces(nudLevel);
                    }
                    catch (Exception ex)
                    {
                        // Failures are handed to percLib32 rather than leaving the UI callback.
                        // Examples are Convert.ToDecimal overflowing on an enormous span, or a
                        // Value assignment outside the range.
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            });
        }

        private int GetNumberOfDecimalPlaces(NumericUpDown nud)
        {
            // Counts how many times the increment can be multiplied by 10 while it stays below 1,
            // starting from 1 and stopping at 10. An increment of 0.05 goes to 0.5 and then 5,
            // which returns 3. An increment of 1 returns 1. A null control also returns 1.
            int cnt = 1;

            if (nud != null)
            {
                for (decimal myDec = nud.Increment; (myDec < 1) && (cnt < 10); cnt++, myDec *= 10)
                {
                    // empty
                }
            }

            return cnt;
        }

        private double GetSpan(IPWChannel source)
        {
            // Only current and voltage channels carry a span. Every other channel type uses a
            // fixed span of 10.
            if (source is IPWCurrentChannel)
                return ((IPWCurrentChannel)source).Span;
            else if (source is IPWVoltageChannel)
                return ((IPWVoltageChannel)source).Span;
            else
                return 10.0;
        }

        private void SetCycleSourceUnitsUI(IPWChannel cycleSource)
        {
            this.InvokeOnUI(() =>
            {
                // Inserts the source's units into the level caption, or an empty string when there
                // is no source.
                lblLevelDesc.Text = string.Format(
                    Properties.Resources.IDS_LEVEL_UNITS,
                    cycleSource != null ? cycleSource.Units : string.Empty);
            });
        }

        private void SetErrorProvidersUI(IPWChannel cycleSource, IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                string str = string.Empty;

                // The error shows only when the measurement point is enabled and has no source.
                // The empty string in every other case clears the error icon.
                if ((measurementPoint?.Enabled == true) &&
                    (cycleSource == null))
                {
                    str = Properties.Resources.IDS_ERROR_NO_LINKED_CYCLE_DETECTOR;
                }

                errorProvider.SetError(lblCycleSource, str);
            });
        }

        #region SetEnabled

        /// <summary>
        /// The base class enables the control whenever a detector is present and does not use the
        /// hardware manager argument. Derived controls can override this to add their own
        /// conditions.
        /// </summary>
        protected virtual void SetEnabledUI(IPWCycleDetector cycleDetector, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                bool enabled = (cycleDetector != null);

                this.Enabled = enabled;
            });
        }

        #endregion

        #region Hooking

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Each subscription depends on the manager implementing the interface, so a manager
            // with neither interface is tracked but never hooked.
            var iControlledAquisition = powerWizardHardwareManager as INotifyPropertyChanged;
            if (iControlledAquisition != null)
                iControlledAquisition.PropertyChanged += this.OnPowerWizardHardwareManagerPropertyChanged;

            var iPWDisposing = powerWizardHardwareManager as IPWDisposing;
            if (iPWDisposing != null)
                iPWDisposing.Disposing += this.OnPowerWizardHardwareManagerDisposing;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var iControlledAquisition = powerWizardHardwareManager as INotifyPropertyChanged;
            if (iControlledAquisition != null)
                iControlledAquisition.PropertyChanged -= this.OnPowerWizardHardwareManagerPropertyChanged;

            var iPWDisposing = powerWizardHardwareManager as IPWDisposing;
            if (iPWDisposing != null)
                iPWDisposing.Disposing -= this.OnPowerWizardHardwareManagerDisposing;
        }

        private void HookCycleDetector(IPWCycleDetector cycleDetector)
        {
            // A detector that does not raise PropertyChanged is still edited, but changes made
            // elsewhere are not shown.
            var notify = cycleDetector as INotifyPropertyChanged;
            if (notify != null)
                notify.PropertyChanged += this.OnCycleDetectorPropertyChanged;
        }

        private void UnhookCycleDetector(IPWCycleDetector cycleDetector)
        {
            var notify = cycleDetector as INotifyPropertyChanged;
            if (notify != null)
                notify.PropertyChanged -= this.OnCycleDetectorPropertyChanged;
        }

        private void HookCycleSource(IPWChannel cycleSource)
        {
            var notify = cycleSource as INotifyPropertyChanged;
            if (notify != null)
                notify.PropertyChanged += this.OnCycleSourcePropertyChanged;
        }

        private void UnhookCycleSource(IPWChannel cycleSource)
        {
            var notify = cycleSource as INotifyPropertyChanged;
            if (notify != null)
                notify.PropertyChanged -= this.OnCycleSourcePropertyChanged;
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            var notify = measurementPoint as INotifyPropertyChanged;
            if (notify != null)
                notify.PropertyChanged += this.OnMeasurementPointPropertyChanged;

            var iPWDisposing = measurementPoint as IPWDisposing;
            if (iPWDisposing != null)
                iPWDisposing.Disposing += this.OnMeasurementPointDisposing;
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            var notify = measurementPoint as INotifyPropertyChanged;
            if (notify != null)
                notify.PropertyChanged -= this.OnMeasurementPointPropertyChanged;

            var iPWDisposing = measurementPoint as IPWDisposing;
            if (iPWDisposing != null)
                iPWDisposing.Disposing -= this.OnMeasurementPointDisposing;
        }

        private void HookUIControls()
        {
            // SelectionChangeCommitted is used instead of SelectedIndexChanged so that only user
            // choices reach the detector.
            cmbHysteresisMode.SelectionChangeCommitted += this.cmbHysteresisMode_SelectionChangeCommitted;
            nudCycleCount.ValueChanged += this.nudCycleCount_ValueChanged;
            nudLevel.ValueChanged += this.nudLevel_ValueChanged;
            nudHysteresis.ValueChanged += this.nudHysteresis_ValueChanged;
            cbMaxFunFreq.CheckedChanged += this.cbMaxFunFreq_CheckedChanged;
            nudMaxFunFreq.ValueChanged += this.nudMaxFunFreq_ValueChanged;
            cbCycleTimeOut.CheckedChanged += this.cbCycleTimeOut_CheckedChanged;
            pbCycleTimeOut.MouseHover += this.warningControl_MouseHover;
        }

        private void UnHookUIControls()
        {
            cmbHysteresisMode.SelectionChangeCommitted -= this.cmbHysteresisMode_SelectionChangeCommitted;
            nudCycleCount.ValueChanged -= this.nudCycleCount_ValueChanged;
            nudLevel.ValueChanged -= this.nudLevel_ValueChanged;
            nudHysteresis.ValueChanged -= this.nudHysteresis_ValueChanged;
            cbMaxFunFreq.CheckedChanged -= this.cbMaxFunFreq_CheckedChanged;
            nudMaxFunFreq.ValueChanged -= this.nudMaxFunFreq_ValueChanged;
            cbCycleTimeOut.CheckedChanged -= this.cbCycleTimeOut_CheckedChanged;
            pbCycleTimeOut.MouseHover -= this.warningControl_MouseHover;
        }

        #endregion

        #region Hooked handlers

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the acquisition state affects whether the control is enabled. Other manager
            // properties are ignored.
            if (e.PropertyName == "AcquisitionState")
                SetEnabledUI(_cycleDetector, _powerWizardHardwareManager);
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            // Unhooks the sender that is being disposed. The field keeps its reference until the
            // next Set* call or disposal.
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        private void OnCycleDetectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reads the field once so the whole switch works on one detector instance.
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            switch (e.PropertyName)
            {
                case "Source":
                    // A new source is rehooked first, then its name, units, ranges, panel state
                    // and hysteresis items are all refreshed.
                    SetCycleSource(cycleDetector.Source);
                    SetSelectedCycleSourceUI(cycleDetector.Source);
                    SetCycleSourceUnitsUI(cycleDetector.Source);
                    SetMaximumHystersisAndLevelUI(cycleDetector.Source);
                    SetEnabledByCycleSourceUI(cycleDetector.Source);
                    SetSelectedHysteresisModeComboUI(cycleDetector.Source, cycleDetector.UseHysteresisDynamic);
                    break;

                case "Cycles":
                    SetCycleCountUI(cycleDetector.Cycles);
                    SetCycleCountLimitsUI(cycleDetector.Cycles);
                    break;

                case "Level":
                    SetLevelUI(cycleDetector.Level);
                    break;

                case "HysteresisStatic":
                    // A change to the inactive mode's value is stored but not shown, because the
                    // box displays only the active mode.
                    if (!cycleDetector.UseHysteresisDynamic)
                        SetHysteresisUI(cycleDetector.HysteresisStatic);
                    break;

                case "HysteresisDynamic":
                    if (cycleDetector.UseHysteresisDynamic)
                        SetHysteresisUI(cycleDetector.HysteresisDynamic);
                    break;

                case "UseHysteresisDynamic":
                    // The ranges switch between 1..10 and 0..span first, so the value loaded
                    // afterwards is clamped against the new mode's limits.
                    SetMaximumHystersisAndLevelUI(cycleDetector.Source);
                    SetSelectedHysteresisModeComboUI(cycleDetector.Source, cycleDetector.UseHysteresisDynamic);

                    if (cycleDetector.UseHysteresisDynamic)
                        SetHysteresisUI(cycleDetector.HysteresisDynamic);
                    else
                        SetHysteresisUI(cycleDetector.HysteresisStatic);
                    break;

                case "MaxFundamentalFreq_Enabled":
                    SetMaxFundamentalFreqEnabledUI(cycleDetector.MaxFundamentalFreq_Enabled);
                    break;

                case "MaxFundamentalFreq":
                    SetMaxFundamentalFreqUI(cycleDetector.MaxFundamentalFreq);
                    break;

                case "Timeout":
                    SetTimeoutEnabledUI(cycleDetector.Timeout);
                    break;
            }
        }

        private void OnCycleSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    SetSelectedCycleSourceUI(_cycleSource);
                    break;

                case "Span":
                    // A new span recomputes the maximum and step for level and hysteresis.
                    SetMaximumHystersisAndLevelUI(_cycleSource);
                    break;

                case "Units":
                    SetCycleSourceUnitsUI(_cycleSource);
                    break;
            }
        }

        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Enabled flag affects the missing-source error.
            if (e.PropertyName == "Enabled")
                SetErrorProvidersUI(_cycleSource, _measurementPoint);
        }

        private void OnMeasurementPointDisposing(object sender, EventArgs e)
        {
            // Same approach as the hardware manager: the disposing point is unhooked, and
            // _measurementPoint still refers to it.
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
        }

        #endregion

        #region UI Event handlers

        private void cbCycleTimeOut_CheckedChanged(object sender, EventArgs e)
        {
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            // Each control handler copies a single control value straight onto the detector, which
            // then reports its own change back through OnCycleDetectorPropertyChanged.
            cycleDetector.Timeout = cbCycleTimeOut.Checked;
        }

        private void nudMaxFunFreq_ValueChanged(object sender, EventArgs e)
        {
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            cycleDetector.MaxFundamentalFreq = (double)nudMaxFunFreq.Value;
        }

        private void cbMaxFunFreq_CheckedChanged(object sender, EventArgs e)
        {
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            cycleDetector.MaxFundamentalFreq_Enabled = cbMaxFunFreq.Checked;
        }

        private void nudHysteresis_ValueChanged(object sender, EventArgs e)
        {
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            // The edit goes to the property of whichever hysteresis mode is currently active on
            // the detector.
            if (cycleDetector.UseHysteresisDynamic == true)
                cycleDetector.HysteresisDynamic = (double)nudHysteresis.Value;
            else
                cycleDetector.HysteresisStatic = (double)nudHysteresis.Value;
        }

        private void nudLevel_ValueChanged(object sender, EventArgs e)
        {
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            cycleDetector.Level = (double)nudLevel.Value;
        }

        private void nudCycleCount_ValueChanged(object sender, EventArgs e)
        {
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            var ctrlValue = (double)nudCycleCount.Value;

            // Any value below 0.9 is stored as a half cycle, and other values are rounded to whole
            // cycles. For example, 0.5 stores 0.5, 2.4 stores 2 and 3.6 stores 4. Math.Round
            // rounds halves to even by default, so 2.5 stores 2.
            if (ctrlValue < 0.9)
                cycleDetector.Cycles = 0.5;
            else
                cycleDetector.Cycles = Math.Round(ctrlValue);
        }

        private void cmbHysteresisMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var cycleDetector = _cycleDetector;
            if (cycleDetector == null)
                return;

            // Each item's DynamicHysteresis flag gives the mode to write.
            var selectedItem = cmbHysteresisMode.SelectedItem as ComboBoxHysteresisModeFormatter;
            if (selectedItem != null)
                cycleDetector.UseHysteresisDynamic = selectedItem.DynamicHysteresis;
        }

        private void warningControl_MouseHover(object sender, EventArgs e)
        {
            var control = sender as Control;
            if (control == null)
                return;

            // Shows the text InitUI assigned straight away on hover. Controls without a tooltip
            // are skipped.
            var tip = toolTip.GetToolTip(control);
            if (string.IsNullOrEmpty(tip))
                return;

            toolTip.Show(tip, control);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the tooltip and the error provider created in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CycleDetectorSetup));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbCycleTimeOut = new System.Windows.Forms.PictureBox();
            this.nudMaxFunFreq = new System.Windows.Forms.NumericUpDown();
            this.cbMaxFunFreq = new System.Windows.Forms.CheckBox();
            this.nudHysteresis = new System.Windows.Forms.NumericUpDown();
            this.lblHysteresisDesc = new System.Windows.Forms.Label();
            this.tllTransducer_Current = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.nudLevel = new System.Windows.Forms.NumericUpDown();
            this.lblLevelDesc = new System.Windows.Forms.Label();
            this.nudCycleCount = new System.Windows.Forms.NumericUpDown();
            this.lblCycleCountDesc = new System.Windows.Forms.Label();
            this.lblCycleSourceDesc = new System.Windows.Forms.Label();
            this.cbCycleTimeOut = new System.Windows.Forms.CheckBox();
            this.pnlSourceSettings = new System.Windows.Forms.Panel();
            this.cmbHysteresisMode = new System.Windows.Forms.ComboBox();
            this.lblCycleSource = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbCycleTimeOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxFunFreq)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHysteresis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCycleCount)).BeginInit();
            this.pnlSourceSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // pbCycleTimeOut
            // 
            resources.ApplyResources(this.pbCycleTimeOut, "pbCycleTimeOut");
            this.pbCycleTimeOut.BackColor = System.Drawing.Color.Transparent;
            this.pbCycleTimeOut.Name = "pbCycleTimeOut";
            this.pbCycleTimeOut.TabStop = false;
            // 
            // nudMaxFunFreq
            // 
            resources.ApplyResources(this.nudMaxFunFreq, "nudMaxFunFreq");
            this.nudMaxFunFreq.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudMaxFunFreq.Name = "nudMaxFunFreq";
            // 
            // cbMaxFunFreq
            // 
            resources.ApplyResources(this.cbMaxFunFreq, "cbMaxFunFreq");
            this.cbMaxFunFreq.BackColor = System.Drawing.Color.Transparent;
            this.cbMaxFunFreq.Name = "cbMaxFunFreq";
            this.cbMaxFunFreq.UseVisualStyleBackColor = false;
            // 
            // nudHysteresis
            // 
            resources.ApplyResources(this.nudHysteresis, "nudHysteresis");
            this.nudHysteresis.DecimalPlaces = 2;
            this.nudHysteresis.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudHysteresis.Name = "nudHysteresis";
            // 
            // lblHysteresisDesc
            // 
            resources.ApplyResources(this.lblHysteresisDesc, "lblHysteresisDesc");
            this.lblHysteresisDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblHysteresisDesc.Name = "lblHysteresisDesc";
            // 
            // tllTransducer_Current
            // 
            resources.ApplyResources(this.tllTransducer_Current, "tllTransducer_Current");
            this.tllTransducer_Current.ForeColor = System.Drawing.Color.Black;
            this.tllTransducer_Current.Name = "tllTransducer_Current";
            // 
            // nudLevel
            // 
            resources.ApplyResources(this.nudLevel, "nudLevel");
            this.nudLevel.DecimalPlaces = 2;
            this.nudLevel.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudLevel.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.nudLevel.Name = "nudLevel";
            // 
            // lblLevelDesc
            // 
            resources.ApplyResources(this.lblLevelDesc, "lblLevelDesc");
            this.lblLevelDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblLevelDesc.Name = "lblLevelDesc";
            // 
            // nudCycleCount
            // 
            resources.ApplyResources(this.nudCycleCount, "nudCycleCount");
            this.nudCycleCount.DecimalPlaces = 1;
            this.nudCycleCount.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudCycleCount.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.nudCycleCount.Name = "nudCycleCount";
            this.nudCycleCount.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // lblCycleCountDesc
            // 
            resources.ApplyResources(this.lblCycleCountDesc, "lblCycleCountDesc");
            this.lblCycleCountDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblCycleCountDesc.Name = "lblCycleCountDesc";
            // 
            // lblCycleSourceDesc
            // 
            resources.ApplyResources(this.lblCycleSourceDesc, "lblCycleSourceDesc");
            this.lblCycleSourceDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblCycleSourceDesc.Name = "lblCycleSourceDesc";
            // 
            // cbCycleTimeOut
            // 
            resources.ApplyResources(this.cbCycleTimeOut, "cbCycleTimeOut");
            this.cbCycleTimeOut.BackColor = System.Drawing.Color.Transparent;
            this.cbCycleTimeOut.Name = "cbCycleTimeOut";
            this.cbCycleTimeOut.UseVisualStyleBackColor = false;
            // 
            // pnlSourceSettings
            // 
            resources.ApplyResources(this.pnlSourceSettings, "pnlSourceSettings");
            this.pnlSourceSettings.Controls.Add(this.lblCycleCountDesc);
            this.pnlSourceSettings.Controls.Add(this.nudCycleCount);
            this.pnlSourceSettings.Controls.Add(this.lblLevelDesc);
            this.pnlSourceSettings.Controls.Add(this.nudLevel);
            this.pnlSourceSettings.Controls.Add(this.tllTransducer_Current);
            this.pnlSourceSettings.Controls.Add(this.lblHysteresisDesc);
            this.pnlSourceSettings.Controls.Add(this.cmbHysteresisMode);
            this.pnlSourceSettings.Controls.Add(this.nudHysteresis);
            this.pnlSourceSettings.Controls.Add(this.cbMaxFunFreq);
            this.pnlSourceSettings.Controls.Add(this.nudMaxFunFreq);
            this.pnlSourceSettings.Controls.Add(this.cbCycleTimeOut);
            this.pnlSourceSettings.Controls.Add(this.pbCycleTimeOut);
            this.pnlSourceSettings.Name = "pnlSourceSettings";
            // 
            // cmbHysteresisMode
            // 
            resources.ApplyResources(this.cmbHysteresisMode, "cmbHysteresisMode");
            this.cmbHysteresisMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbHysteresisMode.FormattingEnabled = true;
            this.cmbHysteresisMode.Name = "cmbHysteresisMode";
            // 
            // lblCycleSource
            // 
            resources.ApplyResources(this.lblCycleSource, "lblCycleSource");
            this.lblCycleSource.AutoEllipsis = true;
            this.lblCycleSource.Name = "lblCycleSource";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CycleDetectorSetup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblCycleSourceDesc);
            this.Controls.Add(this.lblCycleSource);
            this.Controls.Add(this.pnlSourceSettings);
            this.Name = "CycleDetectorSetup";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pbCycleTimeOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxFunFreq)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHysteresis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCycleCount)).EndInit();
            this.pnlSourceSettings.ResumeLayout(false);
            this.pnlSourceSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Protected, so derived controls can add tooltips to their own controls.
        /// </summary>
        protected System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.NumericUpDown nudMaxFunFreq;
        private System.Windows.Forms.CheckBox cbMaxFunFreq;
        private System.Windows.Forms.NumericUpDown nudHysteresis;
        private System.Windows.Forms.Label lblHysteresisDesc;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllTransducer_Current;
        private System.Windows.Forms.NumericUpDown nudLevel;
        private System.Windows.Forms.Label lblLevelDesc;
        private System.Windows.Forms.NumericUpDown nudCycleCount;
        private System.Windows.Forms.Label lblCycleCountDesc;
        private System.Windows.Forms.Label lblCycleSourceDesc;
        private System.Windows.Forms.PictureBox pbCycleTimeOut;
        private System.Windows.Forms.CheckBox cbCycleTimeOut;
        private System.Windows.Forms.Panel pnlSourceSettings;
        protected System.Windows.Forms.Label lblCycleSource;
        private System.Windows.Forms.ComboBox cmbHysteresisMode;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Created in InitializeComponent and released in Dispose(bool). The tooltip and error
        /// provider are registered with it.
        /// </summary>
        private IContainer components;

        #endregion
    }
}
