/*
 * Shows a collapsible panel for editing the torque and speed inputs. It covers the analog filter
 * settings (enabled flag and cutoff frequency, as one combined pair or one pair per input) and the
 * digital minimum pulse widths, and it is bound both ways to an IPWMechanicalConfigSetup.
 * SetupControl attaches the config setup and the hardware manager and subscribes to their
 * PropertyChanged and Disposing events. It then calls SetupUI, which picks the visible sections
 * from the channel-count capabilities and rebuilds the rows through ApplyFilterAdvancedModeUI.
 * User edits go from the combo and checkbox handlers into the config setup, whose PropertyChanged
 * events come back to select combo items and set checkboxes. The Preferences flag
 * UseIndependentFilters picks combined or per-input mode, and the setup area is editable only
 * while the manager's AcquisitionState is Idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Settings panel for the torque and speed inputs: analog filter frequency and on/off, either
    /// shared or per input, plus the minimum pulse width of digital inputs. It mirrors an
    /// IPWMechanicalConfigSetup both ways and is only editable while the hardware manager reports
    /// Idle.
    /// </summary>
    public class MechanicalFilterProperties : UserControl
    {
        /// <summary>
        /// The config setup being edited, read and written by both directions of the binding. It is
        /// null until SetupControl runs and again after disposal, which is why the Is* capability
        /// checks use null-conditional access.
        /// </summary>
        private IPWMechanicalConfigSetup _mechanicalConfigSetup;
        /// <summary>
        /// Source of AcquisitionState, which decides whether the setup area can be edited. It stays
        /// null when SetupControl receives no IPWSetup, and a null manager keeps editing locked.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        /// <summary>
        /// Passed as the percentage argument to HelperMethods.DoubleComparePercentage when
        /// SelectFrequencyUI matches a config frequency against combo items. The Intersect in
        /// FillCombinedFilterFrequenciesUI compares exactly and does not use it.
        /// </summary>
        private const Int32 ALLOWED_FREQ_DIFFERENCE_PERCENTAGE = 1;
        /// <summary>
        /// Backing field for FiltersCollapsed. The property's setter also swaps the toggle image
        /// and shows or hides pnlSetup.
        /// </summary>
        private System.Boolean _filtersCollapsed;

        /// <summary>
        /// Designer container that owns the tooltip and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Panel pnlFilters;
        private Button cbFilter;
        private TransparentLinedLabel tllFilter;
        private DoubleBufferedTableLayoutPanel pnlFilterSettings;
        private ComboBox cmbSpeedFilterFrequency;
        private CheckBox chkEnabledAll;
        private Label lblFiltersAll;
        private Label lblTorque;
        private Label lblSpeed;
        private ComboBox cmbTorqueFilterFrequency;
        private ComboBox cmbFrequenciesAll;
        private CheckBox chkEnabledSpeed;
        private CheckBox chkEnabledTorque;
        private ToolTip toolTip;
        private Panel pnlHeader;
        private TransparentLinedLabel tllAnalog;
        private DoubleBufferedTableLayoutPanel pnlSetup;
        private DoubleBufferedTableLayoutPanel pnlPulseWidthSettings;
        private TransparentLinedLabel tllDigital;
        private ComboBox cmbPulseWidthTorque;
        private Label lblPulseWidthSpeed;
        private Label lblPulseWidthTorque;
        private ComboBox cmbPulseWidthSpeed;

        #region Initialize

        public MechanicalFilterProperties()
            : base()
        {
            // The designer controls must exist before InitUI and SetupUI touch them.
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Runs once: it sets label colors, tooltips and the fixed pulse-width lists.
            InitUI();
            // No config setup or manager is attached yet, so every Is* check is false and both
            // sections are hidden. ApplyFilterAdvancedModeUI returns at once, and the null manager
            // leaves pnlSetup disabled.
            SetupUI(null);

            Disposed += OnDisposed;

            // Lets a change of UseIndependentFilters rebuild the rows while the control is open;
            // OnDisposed removes this subscription.
            PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

            // Attached last, after the initial UI state is set, so setting that state raises none
            // of the write-back handlers.
            HookUIControls();
        }

        /// <summary>
        /// Runs from the Disposed event. Setting both references to null goes through the setters,
        /// which remove this control's handlers from the config setup and the hardware manager, so
        /// those objects stop calling into a disposed control.
        /// </summary>
        private void OnDisposed(Object sender, EventArgs e)
        {
            PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

            UnHookUIControls();

            SetPowerWizardHardwareManager(null);
            SetMechanicalConfigSetup(null);
        }

        /// <summary>
        /// Attaches the config setup first and the manager second, then SetupUI rebuilds everything
        /// from them. A null powerWizardSetup gives a null manager, which keeps pnlSetup disabled.
        /// Calling this again swaps both objects, unhooks the previous ones and collapses the panel
        /// again.
        /// </summary>
        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
        {
            SetMechanicalConfigSetup(mechanicalConfigSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            SetupUI(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Unhooks the old instance before replacing it, so a repeated call leaves no handlers on a
        /// previous setup and does not subscribe twice to the same one. Passing null just detaches.
        /// </summary>
        private void SetMechanicalConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            UnhookMechanicalConfigSetup(_mechanicalConfigSetup);

            _mechanicalConfigSetup = mechanicalConfigSetup;

            HookMechanicalConfigSetup(_mechanicalConfigSetup);
        }

        /// <summary>
        /// Same unhook-then-hook swap as SetMechanicalConfigSetup, applied to the hardware
        /// manager's events.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _powerWizardHardwareManager = powerWizardHardwareManager;

            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                #region Colors

                lblFiltersAll.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
                lblFiltersAll.ForeColor = System.Drawing.Color.White;

                lblSpeed.BackColor = PowerWizardColors.RPM_1;
                lblSpeed.ForeColor = System.Drawing.Color.White;

                lblTorque.BackColor = PowerWizardColors.TORQUE_1;
                lblTorque.ForeColor = System.Drawing.Color.White;

                lblPulseWidthSpeed.BackColor = PowerWizardColors.RPM_1;
                lblPulseWidthSpeed.ForeColor = System.Drawing.Color.White;

                lblPulseWidthTorque.BackColor = PowerWizardColors.TORQUE_1;
                lblPulseWidthTorque.ForeColor = System.Drawing.Color.White;

                #endregion

                #region Tooltips

                toolTip.SetToolTip(tllFilter, Resources.IDS_TOOLTIP_FILTER);
                toolTip.SetToolTip(cbFilter, Resources.IDS_TOOLTIP_FILTER_COLLAPSE_EXPAND);
                toolTip.SetToolTip(lblFiltersAll, Resources.IDS_TOOLTIP_FILTER_ALL);
                toolTip.SetToolTip(chkEnabledAll, Resources.IDS_TOOLTIP_FILTER_CHECK_ALL);
                toolTip.SetToolTip(cmbFrequenciesAll, Resources.IDS_TOOLTIP_FILTER_ALL);

                toolTip.SetToolTip(lblTorque, Resources.IDS_TOOLTIP_FILTER_TORQUE);
                toolTip.SetToolTip(chkEnabledTorque, Resources.IDS_TOOLTIP_FILTER_CHECK_TORQUE);
                toolTip.SetToolTip(cmbTorqueFilterFrequency, Resources.IDS_TOOLTIP_FILTER_TORQUE);

                toolTip.SetToolTip(lblSpeed, Resources.IDS_TOOLTIP_FILTER_SPEED);
                toolTip.SetToolTip(chkEnabledSpeed, Resources.IDS_TOOLTIP_FILTER_CHECK_SPEED);
                toolTip.SetToolTip(cmbSpeedFilterFrequency, Resources.IDS_TOOLTIP_FILTER_SPEED);

                toolTip.SetToolTip(lblPulseWidthTorque, Resources.IDS_TOOLTIP_PULSEWIDTH_TORQUE);
                toolTip.SetToolTip(cmbPulseWidthTorque, Resources.IDS_TOOLTIP_PULSEWIDTH_TORQUE);
                toolTip.SetToolTip(lblPulseWidthSpeed, Resources.IDS_TOOLTIP_PULSEWIDTH_SPEED);
                toolTip.SetToolTip(cmbPulseWidthSpeed, Resources.IDS_TOOLTIP_PULSEWIDTH_SPEED);

                #endregion

                // The pulse-width combos get their fixed list here and are not refilled later. The
                // frequency combos, by contrast, are rebuilt from the config setup each time the
                // mode is applied.
                FillPulseWidthCombo(cmbPulseWidthTorque);
                FillPulseWidthCombo(cmbPulseWidthSpeed);
            });
        }

        /// <summary>
        /// Adds the seven PWMinimumPulseWidth choices in a fixed order, each paired with its
        /// display text. SelectMinimumPulseWidthUI later matches on the enum value, not on the
        /// text.
        /// </summary>
        private void FillPulseWidthCombo(ComboBox comboBox)
        {
            comboBox.Items.Add(new ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth.MinimumPulseWidth_01us, Resources.IDS_MINIMUMPULSEWIDTH_01));
            comboBox.Items.Add(new ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth.MinimumPulseWidth_02us, Resources.IDS_MINIMUMPULSEWIDTH_02));
            comboBox.Items.Add(new ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth.MinimumPulseWidth_05us, Resources.IDS_MINIMUMPULSEWIDTH_05));
            comboBox.Items.Add(new ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth.MinimumPulseWidth_1us, Resources.IDS_MINIMUMPULSEWIDTH_1));
            comboBox.Items.Add(new ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth.MinimumPulseWidth_2us, Resources.IDS_MINIMUMPULSEWIDTH_2));
            comboBox.Items.Add(new ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth.MinimumPulseWidth_5us, Resources.IDS_MINIMUMPULSEWIDTH_5));
            comboBox.Items.Add(new ComboBoxMinimumPulseFormatter(PWMinimumPulseWidth.MinimumPulseWidth_10us, Resources.IDS_MINIMUMPULSEWIDTH_10));
        }

        /// <summary>
        /// Each Is* check is true when that capability count is above zero. Any null link in the ?.
        /// chain makes the comparison false, so without a config setup every section reads as
        /// absent.
        /// </summary>
        private Boolean IsSpeedDigital => _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0;

        private Boolean IsTorqueDigital => _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0;

        private Boolean IsSpeedAnalog => _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.AnalogSpeedChannelCount) > 0;

        private Boolean IsTorqueAnalog => _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.AnalogTorqueChannelCount) > 0;

        private void SetupUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Sections follow the reported input types. For example, analog torque with
                // digital speed shows both sections; per-input mode then shows only the torque
                // filter row, and the pulse section shows only the speed row.
                pnlFilterSettings.Visible = IsTorqueAnalog || IsSpeedAnalog;
                pnlPulseWidthSettings.Visible = IsTorqueDigital || IsSpeedDigital;

                ApplyFilterAdvancedModeUI(FiltersAdvanced);

                // Collapses the panel on every SetupUI call, so each SetupControl call starts with
                // the settings hidden.
                FiltersCollapsed = true;

                SetEnabledUI(powerWizardHardwareManager);
            });
        }

        /// <summary>
        /// Builds the frequency list for combined mode, where both inputs share one filter. With
        /// both lists non-empty, only values in both remain: speed {10, 100, 1000} and torque {100,
        /// 1000, 5000} give {100, 1000}. With one list empty the other is used whole, and with both
        /// empty the combo ends up empty.
        /// </summary>
        private void FillCombinedFilterFrequenciesUI()
        {
            this.InvokeOnUI(() =>
            {
                // Copied to lists so Count can be checked. This method is reached only from
                // ApplyFilterAdvancedModeUI, after its null check on the config setup.
                var speedFilterFrequencies = new List<Double>(_mechanicalConfigSetup.AvailableSpeedFilterFrequencies);
                var torqueFilterFrequencies = new List<Double>(_mechanicalConfigSetup.AvailableTorqueFilterFrequencies);

                if (speedFilterFrequencies.Count > 0 && torqueFilterFrequencies.Count > 0)
                {
                    // Intersect uses exact Double equality, not the percentage tolerance, and
                    // keeps the speed list's order with duplicates removed. Values that differ
                    // only slightly between the two lists drop out.
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, speedFilterFrequencies.Intersect(torqueFilterFrequencies));
                }
                else if (speedFilterFrequencies.Count > 0)
                {
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, speedFilterFrequencies);
                }
                else if (torqueFilterFrequencies.Count > 0)
                {
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, torqueFilterFrequencies);
                }
                else
                {
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, null);
                }
            });
        }

        /// <summary>
        /// Disposes and removes the old items before adding new ones, so a refill replaces rather
        /// than appends. A null sequence leaves the combo empty, with nothing selected.
        /// </summary>
        private void FillComboboxWithFilterFrequenciesUI(ComboBox combo, IEnumerable<Double> frequencies)
        {
            this.InvokeOnUI(() =>
            {
                ComboBoxHelper.DisposeAndClearItems(combo);

                if (frequencies != null)
                {
                    foreach (Double frequency in frequencies)
                    {
                        ComboBoxFrequencyFormatter item = new ComboBoxFrequencyFormatter(frequency);

                        combo.Items.Add(item);
                    }
                }
            });
        }

        /// <summary>
        /// Selects the first item whose value passes the percentage comparison with the given
        /// frequency. If none does, the selection is cleared so no stale value shows. It only
        /// searches existing items, so the combo must be filled first. Setting SelectedItem from
        /// code does not raise SelectionChangeCommitted, so this never writes back to the config
        /// setup.
        /// </summary>
        private void SelectFrequencyUI(ComboBox combo, Double frequency)
        {
            this.InvokeOnUI(() =>
            {
                if (combo == null)
                {
                    return;
                }

                foreach (Object item in combo.Items)
                {
                    if (item is ComboBoxFrequencyFormatter frequencyItem &&
                        HelperMethods.DoubleComparePercentage(frequency, frequencyItem.Value, ALLOWED_FREQ_DIFFERENCE_PERCENTAGE))
                    {
                        combo.SelectedItem = item;

                        return;
                    }
                }

                combo.SelectedItem = null;
            });
        }

        /// <summary>
        /// Same search as SelectFrequencyUI but by exact enum equality. A width that matches none
        /// of the seven entries clears the selection.
        /// </summary>
        private void SelectMinimumPulseWidthUI(ComboBox combo, PWMinimumPulseWidth minimumPulseWidth)
        {
            this.InvokeOnUI(() =>
            {
                if (combo == null)
                {
                    return;
                }

                foreach (Object item in combo.Items)
                {
                    if (item is ComboBoxMinimumPulseFormatter mp && mp.Value == minimumPulseWidth)
                    {
                        combo.SelectedItem = item;

                        return;
                    }
                }

                combo.SelectedItem = null;
            });
        }

        /// <summary>
        /// The setter reapplies the image and visibility even when the value is unchanged. This way
        /// SetupUI's assignment of true always leaves the panel collapsed with the expand image,
        /// whatever image the designer set.
        /// </summary>
        private Boolean FiltersCollapsed
        {
            get { return _filtersCollapsed; }

            set
            {
                _filtersCollapsed = value;

                cbFilter.Image = FiltersCollapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;

                pnlSetup.Visible = !FiltersCollapsed;
            }
        }

        /// <summary>
        /// Read from Preferences on each access rather than cached, so every handler acts on the
        /// current mode.
        /// </summary>
        private Boolean FiltersAdvanced => Preferences.Instance.UseIndependentFilters;

        /// <summary>
        /// Rebuilds the filter and pulse-width rows for combined mode (value false) or per-input
        /// mode (value true), and aligns the config setup with the chosen mode. Without a config
        /// setup it does nothing, and the controls keep their last state.
        /// </summary>
        private void ApplyFilterAdvancedModeUI(Boolean value)
        {
            if (_mechanicalConfigSetup == null)
            {
                return;
            }

            this.InvokeOnUI(() =>
            {
                // Layout stays suspended until ResumeLayout at the end, so the many visibility
                // changes below cause a single layout pass.
                SuspendLayout();

                // The combined row shows only in combined mode, whichever inputs are analog. A
                // per-input row needs both per-input mode and an analog input.
                lblFiltersAll.Visible = chkEnabledAll.Visible = cmbFrequenciesAll.Visible = !value;

                Boolean filterTorque = value && IsTorqueAnalog;
                Boolean filterSpeed = value && IsSpeedAnalog;
                // Pulse-width rows follow only the digital capabilities and ignore the filter
                // mode.
                Boolean pulseTorque = IsTorqueDigital;
                Boolean pulseSpeed = IsSpeedDigital;

                lblTorque.Visible = chkEnabledTorque.Visible = cmbTorqueFilterFrequency.Visible = filterTorque;
                lblSpeed.Visible = chkEnabledSpeed.Visible = cmbSpeedFilterFrequency.Visible = filterSpeed;

                lblPulseWidthTorque.Visible = cmbPulseWidthTorque.Visible = pulseTorque;
                lblPulseWidthSpeed.Visible = cmbPulseWidthSpeed.Visible = pulseSpeed;

                // When FilterCanBeDisabled is false, the enable checkboxes stay visible but cannot
                // be changed by the user.
                chkEnabledTorque.Enabled = chkEnabledSpeed.Enabled = chkEnabledAll.Enabled = _mechanicalConfigSetup.FilterCanBeDisabled;

                if (!value)
                {
                    //
                    // If downgrading, we check if either one of the filters are enabled and we consider this SAME value for both the filters
                    //
                    Boolean enabled = _mechanicalConfigSetup.TorqueFilterEnabled || _mechanicalConfigSetup.SpeedFilterEnabled;

                    // Writing the merged flag may raise the config setup's PropertyChanged, which
                    // routes back through OnMechanicalConfigSetupPropertyChanged to the combined
                    // controls. For example, torque enabled and speed disabled leave both enabled.
                    _mechanicalConfigSetup.TorqueFilterEnabled = enabled;
                    _mechanicalConfigSetup.SpeedFilterEnabled = enabled;

                    // chkEnabledAll is hooked by the time a config setup exists. If its state
                    // actually changes, CheckedChanged fires and writes the same value to both
                    // inputs again.
                    chkEnabledAll.Checked = enabled;
                    cmbFrequenciesAll.Enabled = enabled;

                    // Filled before the selection below, because SelectFrequencyUI only searches
                    // existing items.
                    FillCombinedFilterFrequenciesUI();

                    // Torque's frequency wins when torque is analog: torque 1000 and speed 500
                    // become 1000 for both. With neither input analog the frequencies stay as they
                    // are, and the freshly filled combo keeps no selection.
                    if (IsTorqueAnalog)
                    {
                        _mechanicalConfigSetup.SpeedFilterFrequency = _mechanicalConfigSetup.TorqueFilterFrequency;

                        SelectFrequencyUI(cmbFrequenciesAll, _mechanicalConfigSetup.TorqueFilterFrequency);
                    }
                    else if (IsSpeedAnalog)
                    {
                        _mechanicalConfigSetup.TorqueFilterFrequency = _mechanicalConfigSetup.SpeedFilterFrequency;

                        SelectFrequencyUI(cmbFrequenciesAll, _mechanicalConfigSetup.SpeedFilterFrequency);
                    }
                }
                else
                {
                    Boolean torqueFilterEnabled = _mechanicalConfigSetup.TorqueFilterEnabled;
                    Boolean speedFilterEnabled = _mechanicalConfigSetup.SpeedFilterEnabled;

                    _mechanicalConfigSetup.TorqueFilterEnabled = torqueFilterEnabled;
                    _mechanicalConfigSetup.SpeedFilterEnabled = speedFilterEnabled;

                    // Each checkbox and its frequency combo share one value: the checkbox shows
                    // the flag, and the combo is usable only while that input's filter is on. A
                    // real change of Checked raises CheckedChanged, which writes the same flag
                    // back.
                    cmbTorqueFilterFrequency.Enabled = chkEnabledTorque.Checked = _mechanicalConfigSetup.TorqueFilterEnabled;
                    cmbSpeedFilterFrequency.Enabled = chkEnabledSpeed.Checked = _mechanicalConfigSetup.SpeedFilterEnabled;

                    // Each per-input combo lists that input's own frequencies, with no
                    // intersection, and is filled before the selection that follows.
                    FillComboboxWithFilterFrequenciesUI(cmbTorqueFilterFrequency, _mechanicalConfigSetup.AvailableTorqueFilterFrequencies);
                    FillComboboxWithFilterFrequenciesUI(cmbSpeedFilterFrequency, _mechanicalConfigSetup.AvailableSpeedFilterFrequencies);

                    SelectFrequencyUI(cmbTorqueFilterFrequency, _mechanicalConfigSetup.TorqueFilterFrequency);
                    SelectFrequencyUI(cmbSpeedFilterFrequency, _mechanicalConfigSetup.SpeedFilterFrequency);
                }

                //
                // Update pulse widths in both cases...
                //
                SelectMinimumPulseWidthUI(cmbPulseWidthTorque, _mechanicalConfigSetup.TorqueMinimumPulseWidth);
                SelectMinimumPulseWidthUI(cmbPulseWidthSpeed, _mechanicalConfigSetup.SpeedMinimumPulseWidth);

                ResumeLayout();
            });
        }

        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // A null manager, or any state other than Idle, locks the whole setup area.
                Boolean enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;

                // Only pnlSetup is disabled. The collapse button sits in pnlHeader, so the panel
                // can still be expanded or collapsed while editing is locked.
                pnlSetup.Enabled = enabled;
            });
        }

        #endregion

        #region Hooks

        /// <summary>
        /// The `is` checks let this helper and the other hook helpers accept null or objects
        /// lacking either interface; they then subscribe to nothing.
        /// </summary>
        private void HookMechanicalConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            if (mechanicalConfigSetup is INotifyPropertyChanged propertyChanged)
            {
                propertyChanged.PropertyChanged += OnMechanicalConfigSetupPropertyChanged;
            }

            if (mechanicalConfigSetup is IPWDisposing disposing)
            {
                disposing.Disposing += OnConfigSetupDisposing;
            }
        }

        /// <summary>
        /// Mirrors HookMechanicalConfigSetup; every handler added there needs a matching removal
        /// here.
        /// </summary>
        private void UnhookMechanicalConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            if (mechanicalConfigSetup is INotifyPropertyChanged propertyChanged)
            {
                propertyChanged.PropertyChanged -= OnMechanicalConfigSetupPropertyChanged;
            }

            if (mechanicalConfigSetup is IPWDisposing disposing)
            {
                disposing.Disposing -= OnConfigSetupDisposing;
            }
        }

        /// <summary>
        /// Subscribes so that AcquisitionState changes re-run SetEnabledUI, and so that the
        /// manager's own disposal detaches these handlers.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged propertyChanged)
            {
                propertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged propertyChanged)
            {
                propertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }

        /// <summary>
        /// Every handler added here has a matching removal in UnHookUIControls, which OnDisposed
        /// calls.
        /// </summary>
        private void HookUIControls()
        {
            cmbSpeedFilterFrequency.SelectionChangeCommitted += cmbSpeedFilterFrequency_SelectionChangeCommitted;
            chkEnabledTorque.CheckedChanged += chkEnabledTorque_CheckedChanged;
            chkEnabledSpeed.CheckedChanged += chkEnabledSpeed_CheckedChanged;
            cmbFrequenciesAll.SelectionChangeCommitted += cmbFrequenciesAll_SelectionChangeCommitted;
            cmbTorqueFilterFrequency.SelectionChangeCommitted += cmbTorqueFilterFrequency_SelectionChangeCommitted;
            cbFilter.Click += cbFilter_Click;
            chkEnabledAll.CheckedChanged += chkEnabledAll_CheckedChanged;
            cmbPulseWidthSpeed.SelectionChangeCommitted += cmbPulseWidthSpeed_SelectionChangeCommitted;
            cmbPulseWidthTorque.SelectionChangeCommitted += cmbPulseWidthTorque_SelectionChangeCommitted;
        }

        private void UnHookUIControls()
        {
            cmbSpeedFilterFrequency.SelectionChangeCommitted -= cmbSpeedFilterFrequency_SelectionChangeCommitted;
            chkEnabledTorque.CheckedChanged -= chkEnabledTorque_CheckedChanged;
            chkEnabledSpeed.CheckedChanged -= chkEnabledSpeed_CheckedChanged;
            cmbFrequenciesAll.SelectionChangeCommitted -= cmbFrequenciesAll_SelectionChangeCommitted;
            cmbTorqueFilterFrequency.SelectionChangeCommitted -= cmbTorqueFilterFrequency_SelectionChangeCommitted;
            cbFilter.Click -= cbFilter_Click;
            chkEnabledAll.CheckedChanged -= chkEnabledAll_CheckedChanged;
            cmbPulseWidthSpeed.SelectionChangeCommitted -= cmbPulseWidthSpeed_SelectionChangeCommitted;
            cmbPulseWidthTorque.SelectionChangeCommitted -= cmbPulseWidthTorque_SelectionChangeCommitted;
        }
        #endregion

        #region Events

        /// <summary>
        /// Routes config changes made outside this control back into the UI. Each case updates the
        /// combined controls or the per-input controls, depending on the mode read at that moment.
        /// </summary>
        private void OnMechanicalConfigSetupPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                //
                // Value comparison... not reference
                //
                #region Filter values changed from external code 

                case nameof(IPWConfigSetup.ConfigSetupInfo):
                    {
                        break;
                    }

                // In combined mode, a change to either input's frequency moves the one shared
                // combo, so the last of the two notifications decides what it shows.
                case nameof(IPWMechanicalConfigSetup.TorqueFilterFrequency):
                    {
                        if (!FiltersAdvanced)
                        {
                            SelectFrequencyUI(cmbFrequenciesAll, _mechanicalConfigSetup.TorqueFilterFrequency);
                        }
                        else
                        {
                            SelectFrequencyUI(cmbTorqueFilterFrequency, _mechanicalConfigSetup.TorqueFilterFrequency);
                        }

                        break;
                    }

                case nameof(IPWMechanicalConfigSetup.SpeedFilterFrequency):
                    {
                        if (!FiltersAdvanced)
                        {
                            SelectFrequencyUI(cmbFrequenciesAll, _mechanicalConfigSetup.SpeedFilterFrequency);
                        }
                        else
                        {
                            SelectFrequencyUI(cmbSpeedFilterFrequency, _mechanicalConfigSetup.SpeedFilterFrequency);
                        }

                        break;
                    }

                // The assignment runs right to left: the combo's Enabled is set first, then the
                // checkbox. If chkEnabledAll's state changes, its CheckedChanged writes the flag
                // to both inputs, so in combined mode an outside change of only SpeedFilterEnabled
                // also sets TorqueFilterEnabled.
                case nameof(IPWMechanicalConfigSetup.SpeedFilterEnabled):
                    {
                        if (!FiltersAdvanced)
                        {
                            chkEnabledAll.Checked = cmbFrequenciesAll.Enabled = _mechanicalConfigSetup.SpeedFilterEnabled;
                        }
                        else
                        {
                            chkEnabledSpeed.Checked = cmbSpeedFilterFrequency.Enabled = _mechanicalConfigSetup.SpeedFilterEnabled;
                        }

                        break;
                    }

                // Mirror of the speed case; in combined mode either flag drives the shared
                // checkbox.
                case nameof(IPWMechanicalConfigSetup.TorqueFilterEnabled):
                    {
                        if (!FiltersAdvanced)
                        {
                            chkEnabledAll.Checked = cmbFrequenciesAll.Enabled = _mechanicalConfigSetup.TorqueFilterEnabled;
                        }
                        else
                        {
                            chkEnabledTorque.Checked = cmbTorqueFilterFrequency.Enabled = _mechanicalConfigSetup.TorqueFilterEnabled;
                        }

                        break;
                    }

                // A new frequency list rebuilds the rows through ApplyFilterAdvancedModeUI, which
                // in combined mode also merges the enabled flags and frequencies again.
                case nameof(IPWMechanicalConfigSetup.AvailableTorqueFilterFrequencies):
                    {
                        UpdateFilterCombos();

                        break;
                    }
                case nameof(IPWMechanicalConfigSetup.AvailableSpeedFilterFrequencies):
                    {
                        UpdateFilterCombos();

                        break;
                    }

                #endregion

                #region Minimum pulse width

                // Pulse widths are selected the same way in both filter modes.
                case nameof(IPWMechanicalConfigSetup.TorqueMinimumPulseWidth):
                    {
                        SelectMinimumPulseWidthUI(cmbPulseWidthTorque, _mechanicalConfigSetup.TorqueMinimumPulseWidth);

                        break;
                    }

                case nameof(IPWMechanicalConfigSetup.SpeedMinimumPulseWidth):
                    {
                        SelectMinimumPulseWidthUI(cmbPulseWidthSpeed, _mechanicalConfigSetup.SpeedMinimumPulseWidth);

                        break;
                    }

                #endregion
            }
        }

        /// <summary>
        /// Removes this control's handlers from the object being disposed, taken from sender. The
        /// field keeps its reference until SetupControl or OnDisposed replaces it.
        /// </summary>
        private void OnConfigSetupDisposing(Object sender, EventArgs e)
        {
            UnhookMechanicalConfigSetup(sender as IPWMechanicalConfigSetup);
        }

        /// <summary>
        /// Ignores every property except AcquisitionState, and reads the manager from the field
        /// rather than from sender.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWHardwareManager.AcquisitionState))
            {
                SetEnabledUI(_powerWizardHardwareManager);
            }
        }

        /// <summary>
        /// Removes this control's handlers from the disposing manager, taken from sender; the field
        /// keeps its reference until it is replaced.
        /// </summary>
        private void OnPowerWizardHardwareManagerDisposing(Object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        /// <summary>
        /// Switching UseIndependentFilters rebuilds the rows. Switching to combined mode also
        /// merges the two inputs' enabled flags and frequencies in the config setup.
        /// </summary>
        private void OnPreferencesPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Preferences.UseIndependentFilters))
            {
                ApplyFilterAdvancedModeUI(FiltersAdvanced);
            }
        }

        /// <summary>
        /// Called when either available-frequency list changes; rebuilds the rows for the current
        /// mode.
        /// </summary>
        private void UpdateFilterCombos()
        {
            this.InvokeOnUI(() =>
            {
                ApplyFilterAdvancedModeUI(FiltersAdvanced);
            });
        }

        #endregion

        #region UI events

        /// <summary>
        /// Only toggles visibility; nothing in the config setup changes.
        /// </summary>
        private void cbFilter_Click(Object sender, EventArgs e)
        {
            FiltersCollapsed = !FiltersCollapsed;
        }

        #region Combobox click

        #region Filters

        /// <summary>
        /// The Focused check limits writes to selections made while this combo has focus. An empty
        /// selection or an item of another type is ignored, and nothing is written without a config
        /// setup.
        /// </summary>
        private void cmbSpeedFilterFrequency_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            if (!(sender is ComboBox combo))
            {
                return;
            }

            if (!combo.Focused)
            {
                return;
            }

            if (!(combo.SelectedItem is ComboBoxFrequencyFormatter frequency))
            {
                return;
            }

            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.SpeedFilterFrequency = frequency.Value;
            }
        }

        /// <summary>
        /// Same guards as the speed handler; writes only the torque frequency.
        /// </summary>
        private void cmbTorqueFilterFrequency_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            if (!(sender is ComboBox combo))
            {
                return;
            }

            if (!combo.Focused)
            {
                return;
            }

            if (!(combo.SelectedItem is ComboBoxFrequencyFormatter frequency))
            {
                return;
            }

            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.TorqueFilterFrequency = frequency.Value;
            }
        }

        /// <summary>
        /// Writes one value to both inputs. The chained assignment sets SpeedFilterFrequency first,
        /// then TorqueFilterFrequency to the same selected value, and each set may raise a
        /// PropertyChanged that reselects cmbFrequenciesAll.
        /// </summary>
        private void cmbFrequenciesAll_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            if (!(sender is ComboBox combo))
            {
                return;
            }

            if (!combo.Focused)
            {
                return;
            }

            if (!(combo.SelectedItem is ComboBoxFrequencyFormatter frequency))
            {
                return;
            }

            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.TorqueFilterFrequency = _mechanicalConfigSetup.SpeedFilterFrequency = frequency.Value;
            }
        }

        #endregion

        #region Filters enabled

        /// <summary>
        /// Unlike the combo handlers, there is no focus check. Code-driven Checked changes, such as
        /// those in ApplyFilterAdvancedModeUI and the property-changed handler, therefore also
        /// write both flags.
        /// </summary>
        private void chkEnabledAll_CheckedChanged(Object sender, EventArgs e)
        {
            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.TorqueFilterEnabled = _mechanicalConfigSetup.SpeedFilterEnabled = chkEnabledAll.Checked;
            }
        }

        /// <summary>
        /// Also runs on code-driven Checked changes; writes only the torque flag.
        /// </summary>
        private void chkEnabledTorque_CheckedChanged(Object sender, EventArgs e)
        {
            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.TorqueFilterEnabled = chkEnabledTorque.Checked;
            }
        }

        /// <summary>
        /// Also runs on code-driven Checked changes; writes only the speed flag.
        /// </summary>
        private void chkEnabledSpeed_CheckedChanged(Object sender, EventArgs e)
        {
            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.SpeedFilterEnabled = chkEnabledSpeed.Checked;
            }
        }

        #endregion

        #region Minimum pulse widths

        /// <summary>
        /// Same guards as the frequency handlers; the selected enum value is stored unchanged.
        /// </summary>
        private void cmbPulseWidthTorque_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            if (!(sender is ComboBox combo))
            {
                return;
            }

            if (!combo.Focused)
            {
                return;
            }

            if (!(combo.SelectedItem is ComboBoxMinimumPulseFormatter minimumPulse))
            {
                return;
            }

            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.TorqueMinimumPulseWidth = minimumPulse.Value;
            }
        }

        /// <summary>
        /// Same guards as the torque handler; writes only the speed pulse width.
        /// </summary>
        private void cmbPulseWidthSpeed_SelectionChangeCommitted(Object sender, EventArgs e)
        {
            if (!(sender is ComboBox combo))
            {
                return;
            }

            if (!combo.Focused)
            {
                return;
            }

            if (!(combo.SelectedItem is ComboBoxMinimumPulseFormatter minimumPulse))
            {
                return;
            }

            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.SpeedMinimumPulseWidth = minimumPulse.Value;
            }
        }

        #endregion

        #endregion

        #endregion  

        #region Component Designer generated code

        /// <summary>
        /// base.Dispose raises the Disposed event, so OnDisposed runs on disposal and removes every
        /// subscription this control made.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: pnlFilters holds the header (title and collapse button) and pnlSetup.
        /// pnlSetup's row 0 is the analog filter table and row 1 the digital pulse-width table, and
        /// sizes and texts come from the resource file. The designer image of cbFilter is replaced
        /// as soon as SetupUI collapses the panel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MechanicalFilterProperties));
            pnlFilters = new Panel();
            pnlSetup = new DoubleBufferedTableLayoutPanel();
            pnlPulseWidthSettings = new DoubleBufferedTableLayoutPanel();
            tllDigital = new TransparentLinedLabel();
            cmbPulseWidthTorque = new ComboBox();
            lblPulseWidthSpeed = new Label();
            lblPulseWidthTorque = new Label();
            cmbPulseWidthSpeed = new ComboBox();
            pnlFilterSettings = new DoubleBufferedTableLayoutPanel();
            tllAnalog = new TransparentLinedLabel();
            cmbTorqueFilterFrequency = new ComboBox();
            cmbFrequenciesAll = new ComboBox();
            chkEnabledSpeed = new CheckBox();
            chkEnabledTorque = new CheckBox();
            lblSpeed = new Label();
            lblTorque = new Label();
            cmbSpeedFilterFrequency = new ComboBox();
            chkEnabledAll = new CheckBox();
            lblFiltersAll = new Label();
            pnlHeader = new Panel();
            tllFilter = new TransparentLinedLabel();
            cbFilter = new Button();
            toolTip = new ToolTip(components);
            pnlFilters.SuspendLayout();
            pnlSetup.SuspendLayout();
            pnlPulseWidthSettings.SuspendLayout();
            pnlFilterSettings.SuspendLayout();
            pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // pnlFilters
            // 
            resources.ApplyResources(pnlFilters, "pnlFilters");
            pnlFilters.Controls.Add(pnlSetup);
            pnlFilters.Controls.Add(pnlHeader);
            pnlFilters.Name = "pnlFilters";
            // 
            // pnlSetup
            // 
            resources.ApplyResources(pnlSetup, "pnlSetup");
            pnlSetup.Controls.Add(pnlPulseWidthSettings, 0, 1);
            pnlSetup.Controls.Add(pnlFilterSettings, 0, 0);
            pnlSetup.Name = "pnlSetup";
            // 
            // pnlPulseWidthSettings
            // 
            resources.ApplyResources(pnlPulseWidthSettings, "pnlPulseWidthSettings");
            pnlPulseWidthSettings.Controls.Add(tllDigital, 0, 0);
            pnlPulseWidthSettings.Controls.Add(cmbPulseWidthTorque, 2, 1);
            pnlPulseWidthSettings.Controls.Add(lblPulseWidthSpeed, 0, 2);
            pnlPulseWidthSettings.Controls.Add(lblPulseWidthTorque, 0, 1);
            pnlPulseWidthSettings.Controls.Add(cmbPulseWidthSpeed, 2, 2);
            pnlPulseWidthSettings.Name = "pnlPulseWidthSettings";
            // 
            // tllDigital
            // 
            resources.ApplyResources(tllDigital, "tllDigital");
            pnlPulseWidthSettings.SetColumnSpan(tllDigital, 3);
            tllDigital.LineColor = System.Drawing.Color.LightGray;
            tllDigital.Name = "tllDigital";
            // 
            // cmbPulseWidthTorque
            // 
            resources.ApplyResources(cmbPulseWidthTorque, "cmbPulseWidthTorque");
            cmbPulseWidthTorque.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPulseWidthTorque.FormattingEnabled = true;
            cmbPulseWidthTorque.Name = "cmbPulseWidthTorque";
            // 
            // lblPulseWidthSpeed
            // 
            resources.ApplyResources(lblPulseWidthSpeed, "lblPulseWidthSpeed");
            lblPulseWidthSpeed.Name = "lblPulseWidthSpeed";
            // 
            // lblPulseWidthTorque
            // 
            resources.ApplyResources(lblPulseWidthTorque, "lblPulseWidthTorque");
            lblPulseWidthTorque.Name = "lblPulseWidthTorque";
            // 
            // cmbPulseWidthSpeed
            // 
            resources.ApplyResources(cmbPulseWidthSpeed, "cmbPulseWidthSpeed");
            cmbPulseWidthSpeed.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPulseWidthSpeed.FormattingEnabled = true;
            cmbPulseWidthSpeed.Name = "cmbPulseWidthSpeed";
            // 
            // pnlFilterSettings
            // 
            resources.ApplyResources(pnlFilterSettings, "pnlFilterSettings");
            pnlFilterSettings.Controls.Add(tllAnalog, 0, 0);
            pnlFilterSettings.Controls.Add(cmbTorqueFilterFrequency, 2, 2);
            pnlFilterSettings.Controls.Add(cmbFrequenciesAll, 2, 1);
            pnlFilterSettings.Controls.Add(chkEnabledSpeed, 1, 3);
            pnlFilterSettings.Controls.Add(chkEnabledTorque, 1, 2);
            pnlFilterSettings.Controls.Add(lblSpeed, 0, 3);
            pnlFilterSettings.Controls.Add(lblTorque, 0, 2);
            pnlFilterSettings.Controls.Add(cmbSpeedFilterFrequency, 2, 3);
            pnlFilterSettings.Controls.Add(chkEnabledAll, 1, 1);
            pnlFilterSettings.Controls.Add(lblFiltersAll, 0, 1);
            pnlFilterSettings.Name = "pnlFilterSettings";
            // 
            // tllAnalog
            // 
            resources.ApplyResources(tllAnalog, "tllAnalog");
            pnlFilterSettings.SetColumnSpan(tllAnalog, 3);
            tllAnalog.LineColor = System.Drawing.Color.LightGray;
            tllAnalog.Name = "tllAnalog";
            // 
            // cmbTorqueFilterFrequency
            // 
            resources.ApplyResources(cmbTorqueFilterFrequency, "cmbTorqueFilterFrequency");
            cmbTorqueFilterFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTorqueFilterFrequency.FormattingEnabled = true;
            cmbTorqueFilterFrequency.Name = "cmbTorqueFilterFrequency";
            // 
            // cmbFrequenciesAll
            // 
            resources.ApplyResources(cmbFrequenciesAll, "cmbFrequenciesAll");
            cmbFrequenciesAll.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFrequenciesAll.FormattingEnabled = true;
            cmbFrequenciesAll.Name = "cmbFrequenciesAll";
            // 
            // chkEnabledSpeed
            // 
            resources.ApplyResources(chkEnabledSpeed, "chkEnabledSpeed");
            chkEnabledSpeed.Name = "chkEnabledSpeed";
            // 
            // chkEnabledTorque
            // 
            resources.ApplyResources(chkEnabledTorque, "chkEnabledTorque");
            chkEnabledTorque.Name = "chkEnabledTorque";
            // 
            // lblSpeed
            // 
            resources.ApplyResources(lblSpeed, "lblSpeed");
            lblSpeed.Name = "lblSpeed";
            // 
            // lblTorque
            // 
            resources.ApplyResources(lblTorque, "lblTorque");
            lblTorque.Name = "lblTorque";
            // 
            // cmbSpeedFilterFrequency
            // 
            resources.ApplyResources(cmbSpeedFilterFrequency, "cmbSpeedFilterFrequency");
            cmbSpeedFilterFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSpeedFilterFrequency.FormattingEnabled = true;
            cmbSpeedFilterFrequency.Name = "cmbSpeedFilterFrequency";
            // 
            // chkEnabledAll
            // 
            resources.ApplyResources(chkEnabledAll, "chkEnabledAll");
            chkEnabledAll.Name = "chkEnabledAll";
            // 
            // lblFiltersAll
            // 
            resources.ApplyResources(lblFiltersAll, "lblFiltersAll");
            lblFiltersAll.Name = "lblFiltersAll";
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(tllFilter);
            pnlHeader.Controls.Add(cbFilter);
            resources.ApplyResources(pnlHeader, "pnlHeader");
            pnlHeader.Name = "pnlHeader";
            // 
            // tllFilter
            // 
            resources.ApplyResources(tllFilter, "tllFilter");
            tllFilter.LineColor = System.Drawing.Color.LightGray;
            tllFilter.Name = "tllFilter";
            // 
            // cbFilter
            // 
            resources.ApplyResources(cbFilter, "cbFilter");
            cbFilter.Image = Resources.collapse_simple_blue_16x16;
            cbFilter.Name = "cbFilter";
            // 
            // MechanicalFilterProperties
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(pnlFilters);
            Name = "MechanicalFilterProperties";
            resources.ApplyResources(this, "$this");
            pnlFilters.ResumeLayout(false);
            pnlFilters.PerformLayout();
            pnlSetup.ResumeLayout(false);
            pnlSetup.PerformLayout();
            pnlPulseWidthSettings.ResumeLayout(false);
            pnlPulseWidthSettings.PerformLayout();
            pnlFilterSettings.ResumeLayout(false);
            pnlFilterSettings.PerformLayout();
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
