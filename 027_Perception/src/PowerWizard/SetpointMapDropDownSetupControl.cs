/*
 * Lets the user choose which data provider drives each of a setpoint map's three axes, and set
 * per-axis fixed ranges, the iso-line interval and point display, writing each edit straight into
 * an IPWSetpointMapSetup. SetupControl swaps in the setup and the provider source and moves their
 * change subscriptions, then SetupUI rebuilds the three combo boxes from the source's providers
 * plus one entry per setpoint value name found in SetpointManager.Instance. While it loads values
 * into the controls, SetupUI detaches the UI handlers so nothing is written back, and reattaches
 * them afterwards. Changes to the setup's axis providers, to the source's async provider list or
 * to the setpoint collection flow back in and either reselect items or rebuild the lists. Disposal
 * removes every subscription made here.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;

namespace Perception.PowerWizard
{

    /// <summary>
    /// Drop-down panel with one block per axis: a provider combo, Auto/Fixed radios with min and
    /// max boxes, and extra iso-line and show-points settings.
    /// </summary>
    internal class SetpointMapDropDownSetupControl : BaseDropDownControl
    {
        #region Properties
        /// <summary>
        /// Target of every UI edit. Replace it only through SetSetpointMapSetup so its
        /// PropertyChanged subscription moves along with it.
        /// </summary>
        private IPWSetpointMapSetup _setpointMapSetup; // This refers to the Setpoints Map setup
        /// <summary>
        /// Supplies the provider lists. Replace it only through SetDataProvidersSource so the
        /// subscription stays balanced.
        /// </summary>
        private IPWDataProvidersSource _dataProvidersSource;
        #endregion

        /// <summary>
        /// The control starts with no setup, so SetupUI(null, null) disables it and fills the
        /// combos with None plus setpoint value names only. The setpoint collection subscription is
        /// made once here and released in OnDisposed.
        /// </summary>
        public SetpointMapDropDownSetupControl()
        {
            InitializeComponent();

            InitUI();

            SetupUI(null, null);
            HookSetpoints(SetpointManager.Instance);

            // Cleanup runs from the Disposed event because the Dispose override is the designer's
            // and only releases components.
            Disposed += OnDisposed;
        }

        #region IDisposable implementation

        private void OnDisposed(object sender, EventArgs e)
        {
            // The manager is a shared instance that outlives this control. A handler left attached
            // would keep this control reachable and would keep rebuilding a disposed UI.
            UnhookSetpoints(SetpointManager.Instance);
            UnhookUIControls();

            // Passing null through the setters unhooks the old objects and leaves both fields
            // null.
            SetSetpointMapSetup(null);
            SetDataProvidersSource(null);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Public entry point. The fields are set before SetupUI runs because CheckValidity reads
        /// _setpointMapSetup, not SetupUI's parameter.
        /// </summary>
        internal void SetupControl(IPWSetpointMapSetup setpointMapSetup, IPWDataProvidersSource dataProvidersSource)
        {
            SetSetpointMapSetup(setpointMapSetup);
            SetDataProvidersSource(dataProvidersSource);

            SetupUI(_setpointMapSetup, _dataProvidersSource);
        }

        /// <summary>
        /// The old setup is unhooked before the new one is hooked. Passing the same instance again
        /// therefore leaves exactly one subscription, and null simply detaches.
        /// </summary>
        private void SetSetpointMapSetup(IPWSetpointMapSetup setpointMapSetup)
        {
            UnhookSetpointMapSetup(_setpointMapSetup);

            _setpointMapSetup = setpointMapSetup;

            HookSetpointMapSetup(_setpointMapSetup);
        }

        /// <summary>
        /// Same unhook, assign, hook order as SetSetpointMapSetup, applied to the provider source.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            UnhookDataProvidersSource(_dataProvidersSource);

            _dataProvidersSource = dataProvidersSource;

            HookDataProvidersSource(_dataProvidersSource);
        }

        /// <summary>
        /// Full rebuild on the UI thread. It is used at construction, on SetupControl, when the
        /// source's async providers change and on any setpoint collection change.
        /// </summary>
        private void SetupUI(IPWSetpointMapSetup setpointMapSetup, IPWDataProvidersSource dataProvidersSource)
        {
            this.InvokeOnUI(() =>
            {
                // Without a setup the control stays disabled, since every UI handler writes into
                // _setpointMapSetup.
                Enabled = setpointMapSetup != null;

                // Detaching first stops the combo fills, the selection and SetInitialState from
                // firing handlers that would write the loaded values back into the setup.
                // HookUIControls reattaches them near the end.
                UnhookUIControls();

                // Available Data Providers

                var dataProviders = GetMapDataProviders(dataProvidersSource);

                // Keyed by provider Name and concurrent because it is filled from
                // Parallel.ForEach. When two providers share a Name only one is kept, and which
                // one is not fixed under parallel execution.
                var availableDataProviders = new ConcurrentDictionary<string, IPWDataProvider>();

                if (dataProviders != null)
                {
                    // The parallel fill is waited on synchronously, so the dictionary is complete
                    // before the setpoint names are merged in.
                    Task.Factory.StartInMtaAndWait(() =>
                    {
                        Parallel.ForEach(dataProviders, (dataProvider) =>
                        {
                            string uniqueName = dataProvider.Name;
                            availableDataProviders.TryAdd(uniqueName, dataProvider);
                        });
                    });
                }

                // Setpoint values only add a placeholder SetpointValueDataProvider for names no
                // provider already holds. For example, with a provider named "Speed", a value
                // "Speed" keeps the real provider, while a value "Torque" gets a new placeholder
                // with its own Name and Unit. A name repeated across setpoints yields one entry.
                var setpoints = SetpointManager.Instance.Setpoints;

                if (setpoints != null)
                {
                    foreach (IPWSetpoint setpoint in setpoints)
                    {
                        // Null setpoints and setpoints without values contribute nothing.
                        if (setpoint?.Values == null)
                        {
                            continue;
                        }

                        foreach (IPWSetpointSingleValue setpointValue in setpoint.Values)
                        {
                            if (!availableDataProviders.ContainsKey(setpointValue.Name))
                            {
                                availableDataProviders.TryAdd(setpointValue.Name, new SetpointValueDataProvider(setpointValue.Name, setpointValue.Unit));
                            }
                        }
                    }
                }

                // SortedList orders entries by name with the default string comparer, so every
                // combo lists providers alphabetically. The same list instance feeds all three
                // combos.
                SortedList<string, IPWDataProvider> sortedList = new SortedList<string, IPWDataProvider>(availableDataProviders);

                // Combo Boxes

                FillComboBoxUI(cmbX, sortedList);
                FillComboBoxUI(cmbY, sortedList);
                FillComboBoxUI(cmbZ, sortedList);

                // Selection comes after filling. A setup provider that matches no entry leaves
                // that combo with no selection.
                SetSelectedComboBoxItemUI(cmbX, setpointMapSetup?.XDataProvider);
                SetSelectedComboBoxItemUI(cmbY, setpointMapSetup?.YDataProvider);
                SetSelectedComboBoxItemUI(cmbZ, setpointMapSetup?.ZDataProvider);

                // Other Values

                SetInitialState(setpointMapSetup);

                HookUIControls();

                // Runs after rehooking. It only recolors the axis labels and writes nothing to the
                // setup.
                CheckValidity();
            });
        }

        // This method assumes the controls will be still unhooked, since we never
        // hook them at the constructor. However, this could easily be customized
        // to disable events if the controls were hooked on the InitializeComponent() method
        private void SetInitialState(IPWSetpointMapSetup setpointMapSetup)
        {
            // With no setup the controls keep whatever values they already show, including ones
            // from a previous setup.
            if (setpointMapSetup == null)
            {
                return;
            }

            // UseClip is turned off on each box before its Value is assigned; the designer gives
            // every box Highest and Lowest of 0 with UseClip on.
            xMaxNumberBox.UseClip = false;
            xMaxNumberBox.Value = setpointMapSetup.FixedXMax;
            xMinNumberBox.UseClip = false;
            xMinNumberBox.Value = setpointMapSetup.FixedXMin;
            yMinNumberBox.UseClip = false;
            yMinNumberBox.Value = setpointMapSetup.FixedYMin;
            yMaxNumberBox.UseClip = false;
            yMaxNumberBox.Value = setpointMapSetup.FixedYMax;
            zMinNumberBox.UseClip = false;
            zMinNumberBox.Value = setpointMapSetup.FixedZMin;
            zMaxNumberBox.UseClip = false;
            zMaxNumberBox.Value = setpointMapSetup.FixedZMax;

            // Assigning Checked the value it already has raises no event, and the handlers are
            // detached here anyway. The explicit handler calls below therefore set the Enabled
            // state, and they also write the UseFixed values just read back into the setup.
            XFixed_RadioButton.Checked = setpointMapSetup.UseFixedXValues;
            YFixed_RadioButton.Checked = setpointMapSetup.UseFixedYValues;
            ZFixed_RadioButton.Checked = setpointMapSetup.UseFixedZValues;

            // NumericUpDown throws ArgumentOutOfRangeException if IsoLineInterval lies outside the
            // Minimum..Maximum range loaded from resources.
            HeightLinesNumericUpDown.Value = setpointMapSetup.IsoLineInterval;
            ShowPointsCheckBox.Checked = setpointMapSetup.ShowPoints;

            // Ensure the enable/disable of controls is working right

            XScale_RadioButton_CheckedChanged(XFixed_RadioButton, EventArgs.Empty);
            YScale_RadioButton_CheckedChanged(YFixed_RadioButton, EventArgs.Empty);
            ZScale_RadioButton_CheckedChanged(ZFixed_RadioButton, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null rather than an empty list when there is no source, and SetupUI skips the
        /// provider fill on null. Otherwise async providers come first, then RTFDB, CAN and
        /// Temperature signal providers, deduplicated with DataProviderComparor(false). Each
        /// Contains is a linear scan, so cost grows with the square of the provider count.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetMapDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource == null)
            {
                return null;
            }

            List<IPWDataProvider> availableDataProviders = new List<IPWDataProvider>();

            // Add the AsyncDataProviders

            var availableAsyncDataProviders = dataProvidersSource?.AvailableAsyncDataProviders;

            // A null or empty async list adds nothing, and signal providers are still collected.
            if (availableAsyncDataProviders != null && availableAsyncDataProviders.Count > 0)
            {
                foreach (IPWDataProvider dataProvider in availableAsyncDataProviders)
                {
                    // The first provider judged equal is kept and later equal ones are dropped.
                    if (!availableDataProviders.Contains(dataProvider, new DataProviderComparor(false)))
                    {
                        availableDataProviders.Add(dataProvider);
                    }
                }
            }

            // Add the scalar signal data providers that are compatible to be used in a map

            var availableSignalDataProviders = dataProvidersSource?.AvailableSignalDataProviders;

            if (availableSignalDataProviders != null)
            {
                foreach (IPWDataProvider dataProvider in availableSignalDataProviders)
                {
                    if (dataProvider == null)
                    {
                        continue;
                    }

                    // Only RTFDB, CAN and Temperature signals are offered as map axes. Other signal types
                    // and null entries are skipped.
                    if (dataProvider.SignalType == PWSignalType.RTFDB ||
                        dataProvider.SignalType == PWSignalType.CAN ||
                        dataProvider.SignalType == PWSignalType.Temperature)
                    {
                        // Because async providers were added first, a signal provider equal to one
                        // of them is not added a second time.
                        if (!availableDataProviders.Contains(dataProvider, new DataProviderComparor(false)))
                        {
                            availableDataProviders.Add(dataProvider);
                        }
                    }
                }
            }

            // The order built here does not reach the UI, since SetupUI re-sorts by name.
            return availableDataProviders;
        }

        /// <summary>
        /// Tooltips are set once, with texts taken from resources.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                toolTip.SetToolTip(cmbX, Resources.IDS_TOOLTIP_SETPOINT_MAP_X);
                toolTip.SetToolTip(cmbY, Resources.IDS_TOOLTIP_SETPOINT_MAP_Y);
                toolTip.SetToolTip(cmbZ, Resources.IDS_TOOLTIP_SETPOINT_MAP_Z);
                toolTip.SetToolTip(xMinNumberBox, Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDXMIN);
                toolTip.SetToolTip(xMaxNumberBox, Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDXMAX);
                toolTip.SetToolTip(yMinNumberBox, Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDYMIN);
                toolTip.SetToolTip(yMaxNumberBox, Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDYMAX);
                toolTip.SetToolTip(zMinNumberBox, Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDZMIN);
                toolTip.SetToolTip(zMaxNumberBox, Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDZMAX);
                toolTip.SetToolTip(HeightLinesNumericUpDown, Resources.IDS_TOOLTIP_SETPOINT_MAP_HEIGHTLINESINTERVAL);
            });
        }

        /// <summary>
        /// Each fill starts with a None entry carrying a null provider. Choosing it sets that axis
        /// to null, which CheckValidity shows in red. Entry text is the sorted list key, which is
        /// the provider Name, and a null list leaves only None.
        /// </summary>
        private void FillComboBoxUI(ComboBox comboBox, SortedList<string, IPWDataProvider> sortedList)
        {
            this.InvokeOnUI(() =>
            {
                if (comboBox == null)
                {
                    return;
                }

                // Old entries are removed before None is added, so repeated rebuilds don't
                // accumulate items.
                comboBox?.Items?.Dispose();
                comboBox?.Items?.Clear();

                // First append the "None"

                comboBox.Items.Add(new ComboBoxDataProviderFormatter(null, Resources.IDS_NONE));

                if (sortedList == null)
                {
                    return;
                }

                foreach (KeyValuePair<string, IPWDataProvider> kvp in sortedList)
                {
                    string displayName = kvp.Key;
                    IPWDataProvider dataProvider = kvp.Value;

                    comboBox.Items.Add(new ComboBoxDataProviderFormatter(dataProvider, displayName));
                }
            });
        }

        /// <summary>
        /// Linear search with DataProviderComparor(false) that selects the first matching entry.
        /// With no match SelectedItem becomes null and the combo shows blank. It does not marshal
        /// to the UI thread itself; every caller already runs inside InvokeOnUI.
        /// </summary>
        private void SetSelectedComboBoxItemUI(ComboBox comboBox, IPWDataProvider dataProvider)
        {
            if (comboBox == null)
            {
                return;
            }

            var comparor = new DataProviderComparor(false);

            foreach (object item in comboBox.Items)
            {
                var uiItem = item as ComboBoxDataProviderFormatter;

                if (uiItem != null && comparor.Equals(uiItem.Value, dataProvider))
                {
                    comboBox.SelectedItem = item;

                    return;
                }
            }

            comboBox.SelectedItem = null;
        }

        /// <summary>
        /// An axis label turns alarm red while its provider is null, so with no setup all three are
        /// red. It reads the field, so it must run after SetSetpointMapSetup.
        /// </summary>
        private void CheckValidity()
        {
            lblX.BackColor = GetLabelColor(_setpointMapSetup?.XDataProvider);
            lblY.BackColor = GetLabelColor(_setpointMapSetup?.YDataProvider);
            lblZ.BackColor = GetLabelColor(_setpointMapSetup?.ZDataProvider);
        }

        private Color GetLabelColor(IPWDataProvider dataProvider)
        {
            return (dataProvider == null) ? ColorHelper.SELDAVIK_ALARM_RED : SystemColors.Control;
        }

        /// <summary>
        /// Only setups implementing INotifyPropertyChanged are watched. With any other setup,
        /// changes made elsewhere are not mirrored into the combos.
        /// </summary>
        private void HookSetpointMapSetup(IPWSetpointMapSetup setpointMapSetup)
        {
            if (setpointMapSetup is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnSetpointMapSetupPropertyChanged;
            }
        }

        private void UnhookSetpointMapSetup(IPWSetpointMapSetup setpointMapSetup)
        {
            if (setpointMapSetup is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnSetpointMapSetupPropertyChanged;
            }
        }

        /// <summary>
        /// Each Hook method has an Unhook partner that makes the same type test, so add and remove
        /// stay balanced.
        /// </summary>
        private void HookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnDataProvidersSourcePropertyChanged;
            }
        }

        private void UnhookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnDataProvidersSourcePropertyChanged;
            }
        }

        /// <summary>
        /// The setpoint list is watched only if it raises CollectionChanged. Otherwise new setpoint
        /// names appear only on the next SetupUI.
        /// </summary>
        private void HookSetpoints(IPWSetpointManager setpointManager)
        {
            if (setpointManager?.Setpoints is System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged)
            {
                notifyCollectionChanged.CollectionChanged += OnSetpointCollectionChanged;
            }
        }

        private void UnhookSetpoints(IPWSetpointManager setpointManager)
        {
            if (setpointManager?.Setpoints is System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged)
            {
                notifyCollectionChanged.CollectionChanged -= OnSetpointCollectionChanged;
            }
        }

        /// <summary>
        /// Must alternate with UnhookUIControls. Hooking twice would attach every handler twice, so
        /// each edit would be written twice. SetupUI always unhooks before it calls this.
        /// </summary>
        private void HookUIControls()
        {
            cmbX.SelectionChangeCommitted += cmbX_SelectionChangeCommitted;
            cmbY.SelectionChangeCommitted += cmbY_SelectionChangeCommitted;
            cmbZ.SelectionChangeCommitted += cmbZ_SelectionChangeCommitted;
            xMinNumberBox.TextChanged += xMinNumberBox_TextChanged;
            yMaxNumberBox.TextChanged += yMaxNumberBox_TextChanged;
            yMinNumberBox.TextChanged += yMinNumberBox_TextChanged;
            zMaxNumberBox.TextChanged += zMaxNumberBox_TextChanged;
            zMinNumberBox.TextChanged += zMinNumberBox_TextChanged;
            xMaxNumberBox.TextChanged += xMaxNumberBox_TextChanged;
            ShowPointsCheckBox.CheckedChanged += ShowPointsCheckBox_CheckedChanged;
            XAuto_RadioButton.CheckedChanged += XScale_RadioButton_CheckedChanged;
            XFixed_RadioButton.CheckedChanged += XScale_RadioButton_CheckedChanged;
            YFixed_RadioButton.CheckedChanged += YScale_RadioButton_CheckedChanged;
            YAuto_RadioButton.CheckedChanged += YScale_RadioButton_CheckedChanged;
            ZFixed_RadioButton.CheckedChanged += ZScale_RadioButton_CheckedChanged;
            ZAuto_RadioButton.CheckedChanged += ZScale_RadioButton_CheckedChanged;
            HeightLinesNumericUpDown.ValueChanged += HeightLinesNumericUpDown_ValueChanged;
        }

        /// <summary>
        /// Removing a handler that isn't attached does nothing, so this can run before the first
        /// HookUIControls, as in the constructor's SetupUI.
        /// </summary>
        private void UnhookUIControls()
        {
            cmbX.SelectionChangeCommitted -= cmbX_SelectionChangeCommitted;
            cmbY.SelectionChangeCommitted -= cmbY_SelectionChangeCommitted;
            cmbZ.SelectionChangeCommitted -= cmbZ_SelectionChangeCommitted;
            xMinNumberBox.TextChanged -= xMinNumberBox_TextChanged;
            yMaxNumberBox.TextChanged -= yMaxNumberBox_TextChanged;
            yMinNumberBox.TextChanged -= yMinNumberBox_TextChanged;
            zMaxNumberBox.TextChanged -= zMaxNumberBox_TextChanged;
            zMinNumberBox.TextChanged -= zMinNumberBox_TextChanged;
            xMaxNumberBox.TextChanged -= xMaxNumberBox_TextChanged;
            ShowPointsCheckBox.CheckedChanged -= ShowPointsCheckBox_CheckedChanged;
            XAuto_RadioButton.CheckedChanged -= XScale_RadioButton_CheckedChanged;
            XFixed_RadioButton.CheckedChanged -= XScale_RadioButton_CheckedChanged;
            YFixed_RadioButton.CheckedChanged -= YScale_RadioButton_CheckedChanged;
            YAuto_RadioButton.CheckedChanged -= YScale_RadioButton_CheckedChanged;
            ZFixed_RadioButton.CheckedChanged -= ZScale_RadioButton_CheckedChanged;
            ZAuto_RadioButton.CheckedChanged -= ZScale_RadioButton_CheckedChanged;
            HeightLinesNumericUpDown.ValueChanged -= HeightLinesNumericUpDown_ValueChanged;
        }

        /// <summary>
        /// Only the three axis provider properties are mirrored. Changes to fixed ranges,
        /// ShowPoints or the interval made elsewhere are not pushed into the controls. It reads the
        /// field rather than the sender.
        /// </summary>
        private void OnSetpointMapSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvokeOnUI(() =>
            {
                switch (e.PropertyName)
                {
                    case "XDataProvider":
                        {
                            SetSelectedComboBoxItemUI(cmbX, _setpointMapSetup?.XDataProvider);
                            CheckValidity();
                        }
                        break;

                    case "YDataProvider":
                        {
                            SetSelectedComboBoxItemUI(cmbY, _setpointMapSetup?.YDataProvider);
                            CheckValidity();
                        }
                        break;

                    case "ZDataProvider":
                        {
                            SetSelectedComboBoxItemUI(cmbZ, _setpointMapSetup?.ZDataProvider);
                            CheckValidity();
                        }
                        break;
                }
            });
        }

        private void OnDataProvidersSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of AvailableAsyncDataProviders triggers a rebuild; other property
            // changes on the source are ignored.
            if (e.PropertyName == nameof(IPWDataProvidersSource.AvailableAsyncDataProviders))
            {
                SetupUI(_setpointMapSetup, _dataProvidersSource);
            }
        }

        /// <summary>
        /// Any add, remove or reset rebuilds the whole UI, including the combo lists and the values
        /// loaded from the setup.
        /// </summary>
        private void OnSetpointCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetupUI(_setpointMapSetup, _dataProvidersSource);
        }

        /// <summary>
        /// SelectionChangeCommitted is raised by user selection, not by assigning SelectedItem, so
        /// SetSelectedComboBoxItemUI does not loop back here. The None entry writes null.
        /// </summary>
        private void cmbX_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_setpointMapSetup == null)
            {
                return;
            }

            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            if (!(comboBox.SelectedItem is ComboBoxDataProviderFormatter item))
            {
                return;
            }

            _setpointMapSetup.XDataProvider = item.Value;
        }

        /// <summary>
        /// Same as cmbX_SelectionChangeCommitted, for the Y axis.
        /// </summary>
        private void cmbY_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_setpointMapSetup == null)
            {
                return;
            }

            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            if (!(comboBox.SelectedItem is ComboBoxDataProviderFormatter item))
            {
                return;
            }

            _setpointMapSetup.YDataProvider = item.Value;
        }

        /// <summary>
        /// Same as cmbX_SelectionChangeCommitted, for the Z axis.
        /// </summary>
        private void cmbZ_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_setpointMapSetup == null)
            {
                return;
            }

            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            if (!(comboBox.SelectedItem is ComboBoxDataProviderFormatter item))
            {
                return;
            }

            _setpointMapSetup.ZDataProvider = item.Value;
        }

        /// <summary>
        /// Copies the checkbox state into ShowPoints.
        /// </summary>
        private void ShowPointsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (ShowPointsCheckBox.Checked)
            {
                _setpointMapSetup.ShowPoints = true;
            }
            else
            {
                _setpointMapSetup.ShowPoints = false;
            }
        }

        /// <summary>
        /// Shared by the Auto and Fixed radios. Switching raises CheckedChanged on both, so this
        /// runs twice and reaches the same result each time. The min and max boxes are editable
        /// only in Fixed mode.
        /// </summary>
        private void XScale_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            xMinNumberBox.Enabled = XFixed_RadioButton.Checked;
            xMaxNumberBox.Enabled = XFixed_RadioButton.Checked;
            _setpointMapSetup.UseFixedXValues = XFixed_RadioButton.Checked;
        }

        private void YScale_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            yMinNumberBox.Enabled = YFixed_RadioButton.Checked;
            yMaxNumberBox.Enabled = YFixed_RadioButton.Checked;
            _setpointMapSetup.UseFixedYValues = YFixed_RadioButton.Checked;
        }

        private void ZScale_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            zMinNumberBox.Enabled = ZFixed_RadioButton.Checked;
            zMaxNumberBox.Enabled = ZFixed_RadioButton.Checked;
            _setpointMapSetup.UseFixedZValues = ZFixed_RadioButton.Checked;
        }

        /// <summary>
        /// Runs on every text change, so the setup follows typing. When Value is NaN, PossibleValue
        /// is stored instead.
        /// </summary>
        private void zMinNumberBox_TextChanged(object sender, EventArgs e)
        {
            var val = zMinNumberBox.Value;

            if (Double.IsNaN(val))
            {
                val = zMinNumberBox.PossibleValue;
            }

            _setpointMapSetup.FixedZMin = val;
        }

        /// <summary>
        /// Same NaN fallback as zMinNumberBox_TextChanged, for the X minimum.
        /// </summary>
        private void xMinNumberBox_TextChanged(object sender, EventArgs e)
        {
            var val = xMinNumberBox.Value;

            if (Double.IsNaN(val))
            {
                val = xMinNumberBox.PossibleValue;
            }

            _setpointMapSetup.FixedXMin = val;
        }

        /// <summary>
        /// Same NaN fallback, for the X maximum.
        /// </summary>
        private void xMaxNumberBox_TextChanged(object sender, EventArgs e)
        {
            var val =xMaxNumberBox.Value;

            if (Double.IsNaN(val))
            {
                val = xMaxNumberBox.PossibleValue;
            }

            _setpointMapSetup.FixedXMax = val;
        }

        /// <summary>
        /// Same NaN fallback, for the Y minimum.
        /// </summary>
        private void yMinNumberBox_TextChanged(object sender, EventArgs e)
        {
            var val = yMinNumberBox.Value;

            if (Double.IsNaN(val))
            {
                val =yMinNumberBox.PossibleValue;
            }

            _setpointMapSetup.FixedYMin = val;
        }

        /// <summary>
        /// Same NaN fallback, for the Y maximum.
        /// </summary>
        private void yMaxNumberBox_TextChanged(object sender, EventArgs e)
        {
            var val = yMaxNumberBox.Value;

            if (Double.IsNaN(val))
            {
                val = yMaxNumberBox.PossibleValue;
            }

            _setpointMapSetup.FixedYMax = val;
        }

        /// <summary>
        /// Same NaN fallback, for the Z maximum.
        /// </summary>
        private void zMaxNumberBox_TextChanged(object sender, EventArgs e)
        {
            var val = zMaxNumberBox.Value;

            if (Double.IsNaN(val))
            {
                val = zMaxNumberBox.PossibleValue;
            }

            _setpointMapSetup.FixedZMax = val;
        }

        /// <summary>
        /// The decimal-to-int cast truncates toward zero, so a value of 2.5 stores 2.
        /// </summary>
        private void HeightLinesNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            _setpointMapSetup.IsoLineInterval = (int)HeightLinesNumericUpDown.Value;
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns the tooltip and is released in the Dispose override.
        /// </summary>
        private IContainer components;
        private ToolTip toolTip;
        private TableLayoutPanel tlpX;
        private TransparentLinedLabel tllXaxis;
        private Label label1;
        private UnitsTextBox xMaxNumberBox;
        private UnitsTextBox xMinNumberBox;
        private Label label3;
        private RadioButton XFixed_RadioButton;
        private RadioButton XAuto_RadioButton;
        private Label label2;
        private ComboBox_AutoDropDownWidth_RightAligned cmbX;
        private Label lblX;
        private TableLayoutPanel tlpY;
        private Label label11;
        private ComboBox_AutoDropDownWidth_RightAligned cmbY;
        private Label lblY;
        private TransparentLinedLabel llYaxis;
        private Label label13;
        private UnitsTextBox yMaxNumberBox;
        private UnitsTextBox yMinNumberBox;
        private Label label14;
        private RadioButton YFixed_RadioButton;
        private RadioButton YAuto_RadioButton;
        private TableLayoutPanel tlpZ;
        private Label label4;
        private ComboBox_AutoDropDownWidth_RightAligned cmbZ;
        private Label lblZ;
        private TransparentLinedLabel llZaxis;
        private Label label6;
        private UnitsTextBox zMaxNumberBox;
        private UnitsTextBox zMinNumberBox;
        private Label label12;
        private RadioButton ZFixed_RadioButton;
        private RadioButton ZAuto_RadioButton;
        private TableLayoutPanel tlpOthers;
        private CheckBox ShowPointsCheckBox;
        private TransparentLinedLabel llOthers;
        private NumericUpDown HeightLinesNumericUpDown;
        private Label isolineIntervalLabel;

        /// <summary>
        /// Releases the designer components and then calls the base, whose Dispose raises Disposed
        /// and so runs OnDisposed.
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
        /// Designer layout with texts and sizes from resources. The Auto radios start checked, the
        /// number boxes start at 0 with UseClip on, and the interval starts at 2. No handlers are
        /// attached here, which SetInitialState relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetpointMapDropDownSetupControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlpX = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbX = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth_RightAligned();
            this.lblX = new System.Windows.Forms.Label();
            this.tllXaxis = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.xMaxNumberBox = new Perception.Controls.UnitsTextBox();
            this.xMinNumberBox = new Perception.Controls.UnitsTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.XFixed_RadioButton = new System.Windows.Forms.RadioButton();
            this.XAuto_RadioButton = new System.Windows.Forms.RadioButton();
            this.tlpY = new System.Windows.Forms.TableLayoutPanel();
            this.label11 = new System.Windows.Forms.Label();
            this.cmbY = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth_RightAligned();
            this.lblY = new System.Windows.Forms.Label();
            this.llYaxis = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.label13 = new System.Windows.Forms.Label();
            this.yMaxNumberBox = new Perception.Controls.UnitsTextBox();
            this.yMinNumberBox = new Perception.Controls.UnitsTextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.YFixed_RadioButton = new System.Windows.Forms.RadioButton();
            this.YAuto_RadioButton = new System.Windows.Forms.RadioButton();
            this.tlpZ = new System.Windows.Forms.TableLayoutPanel();
            this.HeightLinesNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.isolineIntervalLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbZ = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth_RightAligned();
            this.lblZ = new System.Windows.Forms.Label();
            this.llZaxis = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.label6 = new System.Windows.Forms.Label();
            this.zMaxNumberBox = new Perception.Controls.UnitsTextBox();
            this.zMinNumberBox = new Perception.Controls.UnitsTextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.ZFixed_RadioButton = new System.Windows.Forms.RadioButton();
            this.ZAuto_RadioButton = new System.Windows.Forms.RadioButton();
            this.tlpOthers = new System.Windows.Forms.TableLayoutPanel();
            this.ShowPointsCheckBox = new System.Windows.Forms.CheckBox();
            this.llOthers = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tlpX.SuspendLayout();
            this.tlpY.SuspendLayout();
            this.tlpZ.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeightLinesNumericUpDown)).BeginInit();
            this.tlpOthers.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpX
            // 
            resources.ApplyResources(this.tlpX, "tlpX");
            this.tlpX.Controls.Add(this.label2, 0, 2);
            this.tlpX.Controls.Add(this.cmbX, 1, 1);
            this.tlpX.Controls.Add(this.lblX, 0, 1);
            this.tlpX.Controls.Add(this.tllXaxis, 0, 0);
            this.tlpX.Controls.Add(this.label1, 1, 4);
            this.tlpX.Controls.Add(this.xMaxNumberBox, 2, 5);
            this.tlpX.Controls.Add(this.xMinNumberBox, 2, 4);
            this.tlpX.Controls.Add(this.label3, 1, 5);
            this.tlpX.Controls.Add(this.XFixed_RadioButton, 0, 4);
            this.tlpX.Controls.Add(this.XAuto_RadioButton, 0, 3);
            this.tlpX.Name = "tlpX";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbX
            // 
            this.tlpX.SetColumnSpan(this.cmbX, 2);
            resources.ApplyResources(this.cmbX, "cmbX");
            this.cmbX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbX.FormattingEnabled = true;
            this.cmbX.Name = "cmbX";
            // 
            // lblX
            // 
            resources.ApplyResources(this.lblX, "lblX");
            this.lblX.Name = "lblX";
            // 
            // tllXaxis
            // 
            this.tlpX.SetColumnSpan(this.tllXaxis, 3);
            resources.ApplyResources(this.tllXaxis, "tllXaxis");
            this.tllXaxis.Name = "tllXaxis";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // xMaxNumberBox
            // 
            resources.ApplyResources(this.xMaxNumberBox, "xMaxNumberBox");
            this.xMaxNumberBox.Highest = 0D;
            this.xMaxNumberBox.Lowest = 0D;
            this.xMaxNumberBox.Name = "xMaxNumberBox";
            this.xMaxNumberBox.Units = null;
            this.xMaxNumberBox.UseClip = true;
            this.xMaxNumberBox.Value = 0D;
            // 
            // xMinNumberBox
            // 
            resources.ApplyResources(this.xMinNumberBox, "xMinNumberBox");
            this.xMinNumberBox.Highest = 0D;
            this.xMinNumberBox.Lowest = 0D;
            this.xMinNumberBox.Name = "xMinNumberBox";
            this.xMinNumberBox.Units = null;
            this.xMinNumberBox.UseClip = true;
            this.xMinNumberBox.Value = 0D;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // XFixed_RadioButton
            // 
            resources.ApplyResources(this.XFixed_RadioButton, "XFixed_RadioButton");
            this.XFixed_RadioButton.Name = "XFixed_RadioButton";
            this.XFixed_RadioButton.UseVisualStyleBackColor = true;
            // 
            // XAuto_RadioButton
            // 
            this.XAuto_RadioButton.Checked = true;
            this.tlpX.SetColumnSpan(this.XAuto_RadioButton, 3);
            resources.ApplyResources(this.XAuto_RadioButton, "XAuto_RadioButton");
            this.XAuto_RadioButton.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ControlText;
            this.XAuto_RadioButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.XAuto_RadioButton.Name = "XAuto_RadioButton";
            this.XAuto_RadioButton.TabStop = true;
            this.XAuto_RadioButton.UseVisualStyleBackColor = true;
            // 
            // tlpY
            // 
            resources.ApplyResources(this.tlpY, "tlpY");
            this.tlpY.Controls.Add(this.label11, 0, 2);
            this.tlpY.Controls.Add(this.cmbY, 1, 1);
            this.tlpY.Controls.Add(this.lblY, 0, 1);
            this.tlpY.Controls.Add(this.llYaxis, 0, 0);
            this.tlpY.Controls.Add(this.label13, 1, 4);
            this.tlpY.Controls.Add(this.yMaxNumberBox, 2, 5);
            this.tlpY.Controls.Add(this.yMinNumberBox, 2, 4);
            this.tlpY.Controls.Add(this.label14, 1, 5);
            this.tlpY.Controls.Add(this.YFixed_RadioButton, 0, 4);
            this.tlpY.Controls.Add(this.YAuto_RadioButton, 0, 3);
            this.tlpY.Name = "tlpY";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // cmbY
            // 
            this.tlpY.SetColumnSpan(this.cmbY, 2);
            resources.ApplyResources(this.cmbY, "cmbY");
            this.cmbY.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbY.FormattingEnabled = true;
            this.cmbY.Name = "cmbY";
            // 
            // lblY
            // 
            resources.ApplyResources(this.lblY, "lblY");
            this.lblY.Name = "lblY";
            // 
            // llYaxis
            // 
            this.tlpY.SetColumnSpan(this.llYaxis, 3);
            resources.ApplyResources(this.llYaxis, "llYaxis");
            this.llYaxis.Name = "llYaxis";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // yMaxNumberBox
            // 
            resources.ApplyResources(this.yMaxNumberBox, "yMaxNumberBox");
            this.yMaxNumberBox.Highest = 0D;
            this.yMaxNumberBox.Lowest = 0D;
            this.yMaxNumberBox.Name = "yMaxNumberBox";
            this.yMaxNumberBox.Units = null;
            this.yMaxNumberBox.UseClip = true;
            this.yMaxNumberBox.Value = 0D;
            // 
            // yMinNumberBox
            // 
            resources.ApplyResources(this.yMinNumberBox, "yMinNumberBox");
            this.yMinNumberBox.Highest = 0D;
            this.yMinNumberBox.Lowest = 0D;
            this.yMinNumberBox.Name = "yMinNumberBox";
            this.yMinNumberBox.Units = null;
            this.yMinNumberBox.UseClip = true;
            this.yMinNumberBox.Value = 0D;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // YFixed_RadioButton
            // 
            resources.ApplyResources(this.YFixed_RadioButton, "YFixed_RadioButton");
            this.YFixed_RadioButton.Name = "YFixed_RadioButton";
            this.YFixed_RadioButton.UseVisualStyleBackColor = true;
            // 
            // YAuto_RadioButton
            // 
            this.YAuto_RadioButton.Checked = true;
            this.tlpY.SetColumnSpan(this.YAuto_RadioButton, 3);
            resources.ApplyResources(this.YAuto_RadioButton, "YAuto_RadioButton");
            this.YAuto_RadioButton.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ControlText;
            this.YAuto_RadioButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.YAuto_RadioButton.Name = "YAuto_RadioButton";
            this.YAuto_RadioButton.TabStop = true;
            this.YAuto_RadioButton.UseVisualStyleBackColor = true;
            // 
            // tlpZ
            // 
            resources.ApplyResources(this.tlpZ, "tlpZ");
            this.tlpZ.Controls.Add(this.HeightLinesNumericUpDown, 2, 6);
            this.tlpZ.Controls.Add(this.isolineIntervalLabel, 0, 6);
            this.tlpZ.Controls.Add(this.label4, 0, 2);
            this.tlpZ.Controls.Add(this.cmbZ, 1, 1);
            this.tlpZ.Controls.Add(this.lblZ, 0, 1);
            this.tlpZ.Controls.Add(this.llZaxis, 0, 0);
            this.tlpZ.Controls.Add(this.label6, 1, 4);
            this.tlpZ.Controls.Add(this.zMaxNumberBox, 2, 5);
            this.tlpZ.Controls.Add(this.zMinNumberBox, 2, 4);
            this.tlpZ.Controls.Add(this.label12, 1, 5);
            this.tlpZ.Controls.Add(this.ZFixed_RadioButton, 0, 4);
            this.tlpZ.Controls.Add(this.ZAuto_RadioButton, 0, 3);
            this.tlpZ.Name = "tlpZ";
            // 
            // HeightLinesNumericUpDown
            // 
            resources.ApplyResources(this.HeightLinesNumericUpDown, "HeightLinesNumericUpDown");
            this.HeightLinesNumericUpDown.Name = "HeightLinesNumericUpDown";
            this.HeightLinesNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // isolineIntervalLabel
            // 
            this.tlpZ.SetColumnSpan(this.isolineIntervalLabel, 2);
            resources.ApplyResources(this.isolineIntervalLabel, "isolineIntervalLabel");
            this.isolineIntervalLabel.Name = "isolineIntervalLabel";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbZ
            // 
            this.tlpZ.SetColumnSpan(this.cmbZ, 2);
            resources.ApplyResources(this.cmbZ, "cmbZ");
            this.cmbZ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbZ.FormattingEnabled = true;
            this.cmbZ.Name = "cmbZ";
            // 
            // lblZ
            // 
            resources.ApplyResources(this.lblZ, "lblZ");
            this.lblZ.Name = "lblZ";
            // 
            // llZaxis
            // 
            this.tlpZ.SetColumnSpan(this.llZaxis, 3);
            resources.ApplyResources(this.llZaxis, "llZaxis");
            this.llZaxis.Name = "llZaxis";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // zMaxNumberBox
            // 
            resources.ApplyResources(this.zMaxNumberBox, "zMaxNumberBox");
            this.zMaxNumberBox.Highest = 0D;
            this.zMaxNumberBox.Lowest = 0D;
            this.zMaxNumberBox.Name = "zMaxNumberBox";
            this.zMaxNumberBox.Units = null;
            this.zMaxNumberBox.UseClip = true;
            this.zMaxNumberBox.Value = 0D;
            // 
            // zMinNumberBox
            // 
            resources.ApplyResources(this.zMinNumberBox, "zMinNumberBox");
            this.zMinNumberBox.Highest = 0D;
            this.zMinNumberBox.Lowest = 0D;
            this.zMinNumberBox.Name = "zMinNumberBox";
            this.zMinNumberBox.Units = null;
            this.zMinNumberBox.UseClip = true;
            this.zMinNumberBox.Value = 0D;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // ZFixed_RadioButton
            // 
            resources.ApplyResources(this.ZFixed_RadioButton, "ZFixed_RadioButton");
            this.ZFixed_RadioButton.Name = "ZFixed_RadioButton";
            this.ZFixed_RadioButton.UseVisualStyleBackColor = true;
            // 
            // ZAuto_RadioButton
            // 
            this.ZAuto_RadioButton.Checked = true;
            this.tlpZ.SetColumnSpan(this.ZAuto_RadioButton, 3);
            resources.ApplyResources(this.ZAuto_RadioButton, "ZAuto_RadioButton");
            this.ZAuto_RadioButton.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ControlText;
            this.ZAuto_RadioButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ZAuto_RadioButton.Name = "ZAuto_RadioButton";
            this.ZAuto_RadioButton.TabStop = true;
            this.ZAuto_RadioButton.UseVisualStyleBackColor = true;
            // 
            // tlpOthers
            // 
            resources.ApplyResources(this.tlpOthers, "tlpOthers");
            this.tlpOthers.Controls.Add(this.ShowPointsCheckBox, 0, 1);
            this.tlpOthers.Controls.Add(this.llOthers, 0, 0);
            this.tlpOthers.Name = "tlpOthers";
            // 
            // ShowPointsCheckBox
            // 
            this.tlpOthers.SetColumnSpan(this.ShowPointsCheckBox, 3);
            resources.ApplyResources(this.ShowPointsCheckBox, "ShowPointsCheckBox");
            this.ShowPointsCheckBox.Name = "ShowPointsCheckBox";
            this.ShowPointsCheckBox.UseVisualStyleBackColor = true;
            // 
            // llOthers
            // 
            this.tlpOthers.SetColumnSpan(this.llOthers, 3);
            resources.ApplyResources(this.llOthers, "llOthers");
            this.llOthers.Name = "llOthers";
            // 
            // SetpointMapDropDownSetupControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tlpOthers);
            this.Controls.Add(this.tlpZ);
            this.Controls.Add(this.tlpY);
            this.Controls.Add(this.tlpX);
            this.Name = "SetpointMapDropDownSetupControl";
            this.tlpX.ResumeLayout(false);
            this.tlpX.PerformLayout();
            this.tlpY.ResumeLayout(false);
            this.tlpY.PerformLayout();
            this.tlpZ.ResumeLayout(false);
            this.tlpZ.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeightLinesNumericUpDown)).EndInit();
            this.tlpOthers.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
