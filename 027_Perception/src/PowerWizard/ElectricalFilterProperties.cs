/*
 * A WinForms user control that shows and edits the current and voltage filter settings of an
 * electrical configuration setup: whether each filter is enabled and which frequency it uses.
 * Preferences.UseIndependentFilters picks the layout: combined mode has one checkbox and one
 * frequency combo that drive both filters, and independent mode has a row for each. User edits in
 * the handlers write straight into the setup. The setup's PropertyChanged events flow back through
 * the Update methods to refresh the controls, so the model stays the source of truth. SetupControl
 * must attach a setup before anything is shown, and the hardware manager's AcquisitionState
 * decides whether the settings panel can be edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Common.ExtensionMethods;
using Perception.Controls.Extended_Controls;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard
{
    public partial class ElectricalFilterProperties : UserControl
    {
        #region Private Data Members

        /// <summary>
        /// The model this control edits; it is null until SetupControl runs, so every handler that
        /// writes to it checks for null first. It is hooked for PropertyChanged and Disposing
        /// through SetElectricalConfigSetup.
        /// </summary>
        private IPWElectricalConfigSetup _electricalConfigSetup = null;
        /// <summary>
        /// Only its AcquisitionState is read, to lock or unlock the settings panel.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager = null;
        /// <summary>
        /// Passed as the tolerance to HelperMethods.DoubleComparePercentage when SelectFrequencyUI
        /// matches a model frequency against the combo items.
        /// </summary>
        private const int ALLOWED_FREQ_DIFFERENCE_PERCENTAGE = 1;
        /// <summary>
        /// Backing field for FiltersCollapsed; the constructor's SetupUI call sets it to true, so
        /// the panel starts collapsed.
        /// </summary>
        private bool _filtersCollapsed = false;
        #endregion

        #region Constructor
        public ElectricalFilterProperties()
        {
            InitializeComponent();

            // Opts into double-buffered painting with transparent back colors, and turns off the
            // full repaint on every resize.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();

            // No setup exists yet, so ApplyFilterAdvancedModeUI returns early here. The panel is
            // only collapsed, and with a null manager it is also disabled.
            SetupUI(null);

            // Preferences is a shared instance that outlives this control, so OnDisposed must
            // unhook it; otherwise the subscription would keep this control reachable.
            Disposed += OnDisposed;

            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);

            // The UI handlers are attached after the initial setup. From then on, programmatic
            // changes to a checkbox's Checked (in ApplyFilterAdvancedModeUI and the Update
            // methods) raise CheckedChanged and write back to the model.
            HookUIControls();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Passing null to both setters unhooks the previously attached objects and clears the
        /// fields in one step.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);

            UnHookUIControls();

            SetPowerWizardHardwareManager(null);
            SetElectricalConfigSetup(null);
        }

        /// <summary>
        /// Entry point that binds the control to a setup. A null powerWizardSetup gives a null
        /// manager, which leaves the settings panel disabled. The setup is assigned before SetupUI
        /// so that ApplyFilterAdvancedModeUI can fill the combos.
        /// </summary>
        internal void SetupControl(IPWElectricalConfigSetup electricalConfigSetup, IPWSetup powerWizardSetup)
        {
            SetElectricalConfigSetup(electricalConfigSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            SetupUI(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Unhook old, store, hook new. Calling it again with the same object ends with one
        /// subscription, not two. Null works on both sides because the hook methods cast with `as`.
        /// </summary>
        private void SetElectricalConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            UnhookElectricalConfigSetup(_electricalConfigSetup);
            _electricalConfigSetup = electricalConfigSetup;
            HookElectricalConfigSetup(_electricalConfigSetup);
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Static styling: colors the header labels of each row and assigns a tooltip to every
        /// control.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                lblFiltersAll.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
                lblFiltersAll.ForeColor = Color.White;

                lblVoltages.BackColor = PowerWizardColors.VOLTAGE_1;
                lblVoltages.ForeColor = Color.White;

                lblCurrents.BackColor = PowerWizardColors.CURRENT_1;
                lblCurrents.ForeColor = Color.White;

                toolTip.SetToolTip(tllFilter, Properties.Resources.IDS_TOOLTIP_FILTER);
                toolTip.SetToolTip(cbFilter, Properties.Resources.IDS_TOOLTIP_FILTER_COLLAPSE_EXPAND);
                toolTip.SetToolTip(lblFiltersAll, Properties.Resources.IDS_TOOLTIP_FILTER_ALL);
                toolTip.SetToolTip(chkEnabledAll, Properties.Resources.IDS_TOOLTIP_FILTER_CHECK_ALL);
                toolTip.SetToolTip(cmbFrequenciesAll, Properties.Resources.IDS_TOOLTIP_FILTER_ALL);
                toolTip.SetToolTip(lblCurrents, Properties.Resources.IDS_TOOLTIP_FILTER_CURRENT);
                toolTip.SetToolTip(chkEnabledCurrent, Properties.Resources.IDS_TOOLTIP_FILTER_CHECK_CURRENT);
                toolTip.SetToolTip(cmbCurrentFilterFrequency, Properties.Resources.IDS_TOOLTIP_FILTER_CURRENT);
                toolTip.SetToolTip(lblVoltages, Properties.Resources.IDS_TOOLTIP_FILTER_VOLTAGE);
                toolTip.SetToolTip(chkEnabledVoltage, Properties.Resources.IDS_TOOLTIP_FILTER_CHECK_VOLTAGE);
                toolTip.SetToolTip(cmbVoltageFilterFrequency, Properties.Resources.IDS_TOOLTIP_FILTER_VOLTAGE);
            });
        }

        /// <summary>
        /// Rebuilds the layout for the current mode, collapses the panel and sets its enabled
        /// state, in that order, on the UI thread.
        /// </summary>
        private void SetupUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                ApplyFilterAdvancedModeUI(FiltersAdvanced);
                FiltersCollapsed = true;
                SetEnabledUI(powerWizardHardwareManager);
            });
        }

        /// <summary>
        /// The shared combo must only offer frequencies valid for both filters. If both lists are
        /// non-empty it shows their intersection; for example, voltage {10, 100, 1000} and current
        /// {100, 1000, 5000} give {100, 1000}. Otherwise it shows whichever list is non-empty, or
        /// nothing. Intersect uses exact double equality. The method reads _electricalConfigSetup
        /// without a null check, so callers must have attached a setup.
        /// </summary>
        private void FillCombinedFilterFrequenciesUI()
        {
            this.InvokeOnUI(() =>
            {
                var voltageFrequencies = new List<double>(_electricalConfigSetup.AvailableVoltageFilterFrequencies);
                var currentFrequencies = new List<double>(_electricalConfigSetup.AvailableCurrentFilterFrequencies);
                if (voltageFrequencies.Count > 0 && currentFrequencies.Count > 0)
                {
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, voltageFrequencies.Intersect(currentFrequencies));
                }
                else if (voltageFrequencies.Count > 0)
                {
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, voltageFrequencies);
                }
                else if (currentFrequencies.Count > 0)
                {
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, currentFrequencies);
                }
                else
                {
                    FillComboboxWithFilterFrequenciesUI(cmbFrequenciesAll, null);
                }
            });
        }

        /// <summary>
        /// Disposes and removes the old items, then wraps each value in a
        /// ComboBoxFrequencyFormatter. A null sequence leaves the combo empty. The previous
        /// selection is lost, so callers follow this with SelectFrequencyUI.
        /// </summary>
        private void FillComboboxWithFilterFrequenciesUI(ComboBox combo, IEnumerable<double> frequencies)
        {
            this.InvokeOnUI(() =>
            {
                ComboBoxHelper.DisposeAndClearItems(combo);
                if (frequencies != null)
                {
                    foreach (var frequency in frequencies)
                    {
                        ComboBoxFrequencyFormatter ccf = new ComboBoxFrequencyFormatter(frequency);
                        combo.Items.Add(ccf);
                    }
                }
            });
        }

        /// <summary>
        /// Selects the first item whose value lies within ALLOWED_FREQ_DIFFERENCE_PERCENTAGE of the
        /// frequency. If nothing matches, the selection is cleared so a stale value is not shown.
        /// Setting SelectedItem in code does not raise SelectionChangeCommitted, so this never
        /// writes back into the model.
        /// </summary>
        private void SelectFrequencyUI(ComboBox combo, double frequency)
        {
            this.InvokeOnUI(() =>
            {
                if (combo == null)
                {
                    return;
                }

                foreach (var item in combo.Items)
                {
                    ComboBoxFrequencyFormatter comboFreq = item as ComboBoxFrequencyFormatter;
                    if (comboFreq != null && HelperMethods.DoubleComparePercentage(frequency, comboFreq.Value, ALLOWED_FREQ_DIFFERENCE_PERCENTAGE))
                    {
                        combo.SelectedItem = item;
                        return;
                    }
                }

                combo.SelectedItem = null;
            });
        }

        /// <summary>
        /// Setting it swaps the header button icon and hides or shows only the settings panel; the
        /// header with the toggle button stays visible.
        /// </summary>
        private bool FiltersCollapsed
        {
            get
            {
                return _filtersCollapsed;
            }
            set
            {
                _filtersCollapsed = value;
                cbFilter.Image = FiltersCollapsed ? Properties.Resources.expand_simple_blue_16x16 : Properties.Resources.collapse_simple_blue_16x16;
                pnlFilterSettings.Visible = !FiltersCollapsed;
            }
        }

        /// <summary>
        /// Read live from preferences on every use, so each branch reflects the current mode. True
        /// means separate current and voltage rows.
        /// </summary>
        private bool FiltersAdvanced
        {
            get
            {
                return Preferences.Instance.UseIndependentFilters;
            }
        }

        /// <summary>
        /// Shows the controls of one mode and hides the other's, then loads flags, frequency lists
        /// and selections from the model. It does nothing until a setup is attached, and all
        /// changes happen inside one SuspendLayout/ResumeLayout pair.
        /// </summary>
        private void ApplyFilterAdvancedModeUI(bool value)
        {
            if (_electricalConfigSetup == null)
            {
                return;
            }

            this.InvokeOnUI(() =>
            {
                this.SuspendLayout();

                lblFiltersAll.Visible = chkEnabledAll.Visible = cmbFrequenciesAll.Visible = !value;
                lblCurrents.Visible = lblVoltages.Visible = chkEnabledCurrent.Visible = chkEnabledVoltage.Visible = cmbCurrentFilterFrequency.Visible = cmbVoltageFilterFrequency.Visible = value;

                // When the model reports that filters cannot be disabled, all three enable
                // checkboxes stay visible but locked.
                chkEnabledAll.Enabled = 
                    chkEnabledCurrent.Enabled = 
                    chkEnabledVoltage.Enabled = _electricalConfigSetup.FilterCanBeDisabled;

                // Combined mode: the current filter's flag is copied to the voltage filter, so
                // current enabled and voltage disabled ends with both enabled.
                if (!value)
                {
                    var enabled = _electricalConfigSetup.CurrentFilterEnabled;
                    _electricalConfigSetup.CurrentFilterEnabled = enabled;
                    _electricalConfigSetup.VoltageFilterEnabled = enabled;

                    // Setting Checked raises chkEnabledAll_CheckedChanged if the value changes,
                    // which writes the same flag to both filters again.
                    chkEnabledAll.Checked = _electricalConfigSetup.CurrentFilterEnabled; // Use current because they will probably use current filters typically
                    cmbFrequenciesAll.Enabled = _electricalConfigSetup.CurrentFilterEnabled;
                    // The fill must come before the select below, because SelectFrequencyUI only
                    // searches existing items.
                    FillCombinedFilterFrequenciesUI();
                    _electricalConfigSetup.VoltageFilterFrequency = _electricalConfigSetup.CurrentFilterFrequency; // Force voltage filter to the chosen current filter
                    SelectFrequencyUI(cmbFrequenciesAll, _electricalConfigSetup.CurrentFilterFrequency);
                }
                else
                {
                    var enabledCurrent = _electricalConfigSetup.CurrentFilterEnabled;
                    var enabledVoltage = _electricalConfigSetup.VoltageFilterEnabled;
                    _electricalConfigSetup.CurrentFilterEnabled = enabledCurrent;
                    _electricalConfigSetup.VoltageFilterEnabled = enabledVoltage;
    
                    // Each chained assignment sets the checkbox and the combo's Enabled from the
                    // same model flag, so a disabled filter also greys out its frequency choice.
                    cmbCurrentFilterFrequency.Enabled = chkEnabledCurrent.Checked = _electricalConfigSetup.CurrentFilterEnabled;
                    cmbVoltageFilterFrequency.Enabled = chkEnabledVoltage.Checked = _electricalConfigSetup.VoltageFilterEnabled;
                    // Each row lists its own available frequencies; no intersection is needed in
                    // independent mode.
                    FillComboboxWithFilterFrequenciesUI(cmbCurrentFilterFrequency, _electricalConfigSetup.AvailableCurrentFilterFrequencies);
                    FillComboboxWithFilterFrequenciesUI(cmbVoltageFilterFrequency, _electricalConfigSetup.AvailableVoltageFilterFrequencies);
                    SelectFrequencyUI(cmbCurrentFilterFrequency, _electricalConfigSetup.CurrentFilterFrequency);
                    SelectFrequencyUI(cmbVoltageFilterFrequency, _electricalConfigSetup.VoltageFilterFrequency);
                }

                // Ends the layout suspension started above, so the visibility changes are laid out
                // once.
                this.ResumeLayout();
            });
        }


        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // A null manager makes the comparison false, so the settings panel stays locked
                // until a hardware manager reports Idle. Any other acquisition state also locks
                // it.
                var enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;
                // Only the settings panel is locked; the header and its collapse button stay
                // usable during acquisition.
                pnlFilterSettings.Enabled = enabled;
            });
        }

        /// <summary>
        /// Subscribes only to the interfaces the object actually implements. A setup without
        /// INotifyPropertyChanged will not refresh the UI after outside changes.
        /// </summary>
        private void HookElectricalConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            var inpc = electricalConfigSetup as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged += OnElectricalConfigSetupPropertyChanged;
            }

            var disposing = electricalConfigSetup as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing += OnConfigSetupDisposing;
            }
        }

        /// <summary>
        /// Mirror of HookElectricalConfigSetup; removing a handler that was never added is a no-op,
        /// so calling it on a fresh or null object is harmless.
        /// </summary>
        private void UnhookElectricalConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            var inpc = electricalConfigSetup as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged -= OnElectricalConfigSetupPropertyChanged;
            }

            var disposing = electricalConfigSetup as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing -= OnConfigSetupDisposing;
            }
        }

        /// <summary>
        /// Same pattern as the setup hooks, for the hardware manager's PropertyChanged and
        /// Disposing events.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var inpc = powerWizardHardwareManager as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }

            var disposing = powerWizardHardwareManager as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var inpc = powerWizardHardwareManager as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            var disposing = powerWizardHardwareManager as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }

        /// <summary>
        /// Every handler added here must have a matching removal in UnHookUIControls, which
        /// OnDisposed calls.
        /// </summary>
        private void HookUIControls()
        {
            cmbVoltageFilterFrequency.SelectionChangeCommitted += cmbVoltageFilterFrequency_SelectionChangeCommitted;
            chkEnabledCurrent.CheckedChanged += chkEnabledCurrent_CheckedChanged;
            chkEnabledVoltage.CheckedChanged += chkEnabledVoltage_CheckedChanged;
            cmbFrequenciesAll.SelectionChangeCommitted += cmbFrequenciesAll_SelectionChangeCommitted;
            cmbCurrentFilterFrequency.SelectionChangeCommitted += cmbCurrentFilterFrequency_SelectionChangeCommitted;
            cbFilter.Click += cbFilter_Click;
            chkEnabledAll.CheckedChanged += chkEnabledAll_CheckedChanged;
        }

        private void UnHookUIControls()
        {
            cmbVoltageFilterFrequency.SelectionChangeCommitted -= cmbVoltageFilterFrequency_SelectionChangeCommitted;
            chkEnabledCurrent.CheckedChanged -= chkEnabledCurrent_CheckedChanged;
            chkEnabledVoltage.CheckedChanged -= chkEnabledVoltage_CheckedChanged;
            cmbFrequenciesAll.SelectionChangeCommitted -= cmbFrequenciesAll_SelectionChangeCommitted;
            cmbCurrentFilterFrequency.SelectionChangeCommitted -= cmbCurrentFilterFrequency_SelectionChangeCommitted;
            cbFilter.Click -= cbFilter_Click;
            chkEnabledAll.CheckedChanged -= chkEnabledAll_CheckedChanged;
        }

        /// <summary>
        /// Maps model property names, compared as plain strings, to UI refreshes. In combined mode
        /// both frequency properties select into cmbFrequenciesAll, so whichever changed last is
        /// shown. A change to either available list rebuilds the whole mode through
        /// UpdateFilterCombos.
        /// </summary>
        private void OnElectricalConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentFilterFrequency":
                    if (!FiltersAdvanced)
                    {
                        SelectFrequencyUI(cmbFrequenciesAll, _electricalConfigSetup.CurrentFilterFrequency);
                    }
                    else
                    {
                        SelectFrequencyUI(cmbCurrentFilterFrequency, _electricalConfigSetup.CurrentFilterFrequency);
                    }
                    break;
                case "VoltageFilterFrequency":
                    if (!FiltersAdvanced)
                    {
                        SelectFrequencyUI(cmbFrequenciesAll, _electricalConfigSetup.VoltageFilterFrequency);
                    }
                    else
                    {
                        SelectFrequencyUI(cmbVoltageFilterFrequency, _electricalConfigSetup.VoltageFilterFrequency);
                    }
                    break;
                case "VoltageFilterEnabled":
                    UpdateVoltageFilterUIType();
                    break;
                case "CurrentFilterEnabled":
                    UpdateCurrentilterUIType();
                    break;
                case "AvailableCurrentFilterFrequencies":
                    UpdateFilterCombos();
                    break;
                case "AvailableVoltageFilterFrequencies":
                    UpdateFilterCombos();
                    break;
            }
        }

        /// <summary>
        /// Detaches only the handlers of the setup that is disposing; the field itself is not
        /// cleared here.
        /// </summary>
        private void OnConfigSetupDisposing(object sender, EventArgs e)
        {
            UnhookElectricalConfigSetup(sender as IPWElectricalConfigSetup);
        }

        /// <summary>
        /// Ignores every property except AcquisitionState, and reads the state from the stored
        /// field rather than from the sender.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AcquisitionState")
            {
                SetEnabledUI(_powerWizardHardwareManager);
            }
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }


        /// <summary>
        /// Switching the preference rebuilds the layout at once, and in combined mode it also
        /// aligns the voltage filter with the current one.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UseIndependentFilters")
            {
                ApplyFilterAdvancedModeUI(FiltersAdvanced);
            }
        }

        /// <summary>
        /// In combined mode the voltage flag drives the shared checkbox. If its value changes,
        /// chkEnabledAll_CheckedChanged fires and copies the flag to the current filter too. For
        /// example, voltage set to false from elsewhere ends with both filters disabled.
        /// </summary>
        private void UpdateVoltageFilterUIType()
        {
            this.InvokeOnUI(() =>
            {
                if (!FiltersAdvanced)
                {
                    chkEnabledAll.Checked = cmbFrequenciesAll.Enabled = _electricalConfigSetup.VoltageFilterEnabled;
                }
                else
                {
                    chkEnabledVoltage.Checked = cmbVoltageFilterFrequency.Enabled = _electricalConfigSetup.VoltageFilterEnabled;
                }
            });
        }

        /// <summary>
        /// Same as UpdateVoltageFilterUIType, for the current flag and its row.
        /// </summary>
        private void UpdateCurrentilterUIType()
        {
            this.InvokeOnUI(() =>
            {
                if (!FiltersAdvanced)
                {
                    chkEnabledAll.Checked = cmbFrequenciesAll.Enabled = _electricalConfigSetup.CurrentFilterEnabled;
                }
                else
                {
                    chkEnabledCurrent.Checked = cmbCurrentFilterFrequency.Enabled = _electricalConfigSetup.CurrentFilterEnabled;
                }
            });
        }

        /// <summary>
        /// A change to the available lists re-runs the whole mode setup, which refills the combos
        /// and reselects the model's frequencies.
        /// </summary>
        private void UpdateFilterCombos()
        {
            this.InvokeOnUI(() =>
            {
                ApplyFilterAdvancedModeUI(FiltersAdvanced);
            });
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Toggles the collapsed state; the property setter updates the icon and the panel
        /// visibility.
        /// </summary>
        private void cbFilter_Click(object sender, EventArgs e)
        {
            FiltersCollapsed = !FiltersCollapsed;
        }

        private void cmbVoltageFilterFrequency_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }

            // A commit that arrives while the combo lacks keyboard focus is ignored, so only user
            // selections reach the model.
            if (!combo.Focused)
            {
                return;
            }

            ComboBoxFrequencyFormatter freq = combo.SelectedItem as ComboBoxFrequencyFormatter;
            if (freq == null)
            {
                return;
            }

            if (_electricalConfigSetup != null)
            {
                // The model's PropertyChanged then comes back through
                // OnElectricalConfigSetupPropertyChanged and reselects the matching item in this
                // combo.
                _electricalConfigSetup.VoltageFilterFrequency = freq.Value;
            }
        }

        private void cmbCurrentFilterFrequency_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }

            if (!combo.Focused)
            {
                return;
            }

            ComboBoxFrequencyFormatter freq = combo.SelectedItem as ComboBoxFrequencyFormatter;
            if (freq == null)
            {
                return;
            }

            if (_electricalConfigSetup != null)
            {
                _electricalConfigSetup.CurrentFilterFrequency = freq.Value;
            }
        }

        /// <summary>
        /// Shared combo of combined mode: one choice sets both filters.
        /// </summary>
        private void cmbFrequenciesAll_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }

            if (!combo.Focused)
            {
                return;
            }

            ComboBoxFrequencyFormatter freq = combo.SelectedItem as ComboBoxFrequencyFormatter;
            if (freq == null)
            {
                return;
            }

            if (_electricalConfigSetup != null)
            {
                // The assignment is right-associative: VoltageFilterFrequency is set first, then
                // CurrentFilterFrequency, each with the same value.
                _electricalConfigSetup.CurrentFilterFrequency = _electricalConfigSetup.VoltageFilterFrequency = freq.Value;
            }
        }

        /// <summary>
        /// Also raised by programmatic Checked changes in ApplyFilterAdvancedModeUI and the Update
        /// methods, so those changes set both model flags too.
        /// </summary>
        private void chkEnabledAll_CheckedChanged(object sender, EventArgs e)
        {
            if (_electricalConfigSetup != null)
            {
                _electricalConfigSetup.CurrentFilterEnabled = _electricalConfigSetup.VoltageFilterEnabled = chkEnabledAll.Checked;
            }
        }

        /// <summary>
        /// Independent mode: changes only the current filter's flag; the model event then updates
        /// the enabled state of its combo.
        /// </summary>
        private void chkEnabledCurrent_CheckedChanged(object sender, EventArgs e)
        {
            if (_electricalConfigSetup != null)
            {
                _electricalConfigSetup.CurrentFilterEnabled = chkEnabledCurrent.Checked;
            }
        }

        /// <summary>
        /// Independent mode: changes only the voltage filter's flag; the model event then updates
        /// the enabled state of its combo.
        /// </summary>
        private void chkEnabledVoltage_CheckedChanged(object sender, EventArgs e)
        {
            if (_electricalConfigSetup != null)
            {
                _electricalConfigSetup.VoltageFilterEnabled = chkEnabledVoltage.Checked;
            }
        }
        
        #endregion
        
    }
}
