/*
 * Subscribes this control to the electrical config setup, its current and voltage channels, the
 * hardware manager and its own header buttons, and reacts to their events by rebuilding transducer
 * rows, enabling the tables or toggling section visibility. Each Hook method has an Unhook partner
 * that removes the same handlers, and the main file calls them in pairs whenever a stored
 * reference is replaced. The collapsed properties only show or hide a section and swap its header
 * icon. The advanced setters switch a transducer table between its per-channel rows (row 1 onward)
 * and its combined row 0. Before the combined row is shown, CombineTransducers reduces all
 * channels to one sensor name.
 */
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.Help;
using Perception.Controls.Search;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.SensorManagement;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;
using Perception.Controls;

namespace Perception.PowerWizard
{
    public partial class ElectricalConfigSetupProperties : UserControl
    {
        /// <summary>
        /// Enables both transducer tables only when a setup is present and acquisition is idle.
        /// With a null hardware manager the lifted comparison is false, so the tables are disabled.
        /// </summary>
        private void SetEnabledUI(IPWElectricalConfigSetup electricalConfigSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                bool enabled = electricalConfigSetup != null
                    && powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;

                tlpTransducer_Current.Enabled = enabled;
                tlpTransducer_Voltage.Enabled = enabled;
            });
        }

        #region Voltage Transducer

        /// <summary>
        /// Setting true hides the voltage setup table and shows the expand icon; false shows the
        /// table and the collapse icon. Only visibility changes, so rows and channel data are
        /// untouched.
        /// </summary>
        private bool TransducersVoltageCollapsed
        {
            get
            {
                return this._transducersVoltageCollapsed;
            }
            set
            {
                this._transducersVoltageCollapsed = value;
                this.cbVoltage.Image = (this.TransducersVoltageCollapsed) ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
                tlpTransducer_Voltage_Setup.Visible = !TransducersVoltageCollapsed;
            }
        }

        /// <summary>
        /// Write-only switch between per-channel voltage rows (true) and the single combined row
        /// (false). On false the channels are reconciled by CombineTransducers before the rows are
        /// hidden, so the combined search control shows the common sensor. A null setup gives a
        /// null list, which CombineTransducers returns on at once.
        /// </summary>
        private bool TransducersVoltageAdvanced
        {
            set
            {
                if (!value)
                {
                    IReadOnlyList<IPWChannel> channels = _electricalConfigSetup?.GetChannels(PWChannelType.Voltage);
                    CombineTransducers(PWChannelType.Voltage, channels, scTransducersVoltages);
                }
                SetVoltageTransducerVisibility(value);
            }
        }

        /// <summary>
        /// Row 0 holds the combined label and search control, and rows 1 onward hold one row per
        /// channel. True shows the per-channel rows and hides row 0's controls; false does the
        /// opposite. Empty cells give null from GetControlFromPosition and are skipped. Layout is
        /// suspended so the many visibility changes end in one layout pass.
        /// </summary>
        private void SetVoltageTransducerVisibility(bool value)
        {
            this.SuspendLayout();
            lblTransducersVoltages.Visible = !value;
            scTransducersVoltages.Visible = !value;

            for (int rowIndex = 1; rowIndex < tlpTransducer_Voltage.RowCount; rowIndex++)
                for (int columnIndex = 0; columnIndex < tlpTransducer_Voltage.ColumnCount; columnIndex++)
                {
                    Control control = tlpTransducer_Voltage.GetControlFromPosition(columnIndex, rowIndex);
                    if (control != null)
                        control.Visible = value;
                }

            this.ResumeLayout();
        }

        #endregion

        #region Span

        /// <summary>
        /// Collapses or expands the span section by hiding electricalSpanProperties and swapping
        /// the header icon.
        /// </summary>
        private bool SpanCollapsed
        {
            get
            {
                return this._spanCollapsed;
            }
            set
            {
                this._spanCollapsed = value;
                this.cbSpan.Image = (this.SpanCollapsed) ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
                this.electricalSpanProperties.Visible = !this.SpanCollapsed;
            }
        }

        #endregion

        #region Current Transducer

        /// <summary>
        /// Current counterpart of TransducersVoltageCollapsed, hiding tlpTransducer_Current_Setup
        /// when true.
        /// </summary>
        private bool TransducersCurrentCollapsed
        {
            get
            {
                return this._transducersCurrentCollapsed;
            }
            set
            {
                this._transducersCurrentCollapsed = value;
                this.cbCurrent.Image = (this.TransducersCurrentCollapsed) ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
                tlpTransducer_Current_Setup.Visible = !TransducersCurrentCollapsed;
            }
        }

        /// <summary>
        /// Current counterpart of TransducersVoltageAdvanced: false combines the current channels
        /// first, then shows the combined row.
        /// </summary>
        private bool TransducersCurrentAdvanced
        {
            set
            {
                if (!value)
                {
                    IReadOnlyList<IPWChannel> channels = _electricalConfigSetup?.GetChannels(PWChannelType.Current);
                    CombineTransducers(PWChannelType.Current, channels, scTransducersCurrents);
                }
                SetCurrentTransducerVisibility(value);
            }
        }

        /// <summary>
        /// Same row walk as SetVoltageTransducerVisibility, applied to the current table.
        /// </summary>
        private void SetCurrentTransducerVisibility(bool value)
        {
            this.SuspendLayout();
            lblTransducersCurrents.Visible = !value;
            scTransducersCurrents.Visible = !value;

            for (int rowIndex = 1; rowIndex < tlpTransducer_Current.RowCount; rowIndex++)
                for (int columnIndex = 0; columnIndex < tlpTransducer_Current.ColumnCount; columnIndex++)
                {
                    Control control = tlpTransducer_Current.GetControlFromPosition(columnIndex, rowIndex);
                    if (control != null)
                        control.Visible = value;
                }

            this.ResumeLayout();
        }

        #endregion

        #region Common

        /// <summary>
        /// The first non-null channel's Sensor becomes the candidate name, and the scan stops at
        /// the first channel whose Sensor differs. If all match, the channels are left alone and
        /// the combined control shows that name. If they differ, every channel is assigned the
        /// candidate, or an empty name when the candidate is a unique sensor. Example: sensors "A"
        /// and "B" with A not unique give both channels "A"; with A unique both get "". The method
        /// returns false on every path, including a null list.
        /// </summary>
        internal static bool CombineTransducers(PWChannelType channelType, IReadOnlyList<IPWChannel> channels, SearchControl combinedSearchControl)
        {
            if (channels == null) return false;

            string transducerName = String.Empty;
            bool isFristTransducer = false;
            bool isTransducersEqual = true;
            if (channels != null)
                foreach (IPWChannel item in channels)
                    if (item != null)
                    {
                        if (!isFristTransducer)
                        {
                            transducerName = item.Sensor;
                            isFristTransducer = true;
                        }
                        else if (String.Compare(item.Sensor, transducerName) != 0)
                        {
                            isTransducersEqual = false;
                            break;

                        }
                    }

            if (!isTransducersEqual)
            {
                if (!String.IsNullOrEmpty(transducerName) && IsUniqueSensor(transducerName))
                    transducerName = String.Empty;

                foreach (IPWChannel item in channels)
                    PowerWizardChannelSearchControlProvider.SetSensor(item, channelType, transducerName);
            }

            combinedSearchControl.SetText(transducerName);
            return false;
        }

        #endregion

        #region Hook & Unhook

        /// <summary>
        /// Both read the Preferences singleton on each access, so they reflect the current values
        /// rather than a cached copy.
        /// </summary>
        private bool UseUniqueTransducers => Preferences.Instance.UseUniqueTransducers;
        private bool UseVoltageTransducers => Preferences.Instance.UseVoltageTransducers;

        /// <summary>
        /// Subscribes only to the interfaces the setup implements; a null setup matches neither
        /// type pattern, so nothing is hooked. SetConfigSetup unhooks the old setup before calling
        /// this, so reassigning the same setup does not double the handlers.
        /// </summary>
        private void HookConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            // Hook Property changed
            if (electricalConfigSetup is INotifyPropertyChanged inpc)
                inpc.PropertyChanged += OnElectricalConfigSetupPropertyChanged;

            // Hook Disposing
            if (electricalConfigSetup is IPWDisposing ipwd)
                ipwd.Disposing += OnConfigSetupDisposing;
        }

        /// <summary>
        /// Looks the name up in the SensorManager singleton. It returns false when there is no
        /// manager, no match, or the match is not a Sensor, so CombineTransducers keeps such a
        /// name.
        /// </summary>
        private static bool IsUniqueSensor(string sensor)
        {
            SensorManager sensorManager = SensorManager.Instance;
            if (sensorManager != null)
            {
                Sensor o = sensorManager.GetSensorByUniqueName(sensor) as Sensor;
                if (o != null)
                    return o.UniqueSensor;
            }
            return false;
        }

        /// <summary>
        /// Current and voltage channels get separate handlers so a sensor change updates the
        /// matching table. The same list instances must later reach UnhookConfigSetupChannels,
        /// which is why the main file stores them.
        /// </summary>
        private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> currentChannels, IReadOnlyList<IPWChannel> voltageChannels)
        {
            if (currentChannels != null)
                foreach (IPWChannel item in currentChannels)
                    if (item is INotifyPropertyChanged channel)
                        channel.PropertyChanged += OnCurrentChannelPropertyChanged;

            if (voltageChannels != null)
                foreach (IPWChannel item in voltageChannels)
                    if (item is INotifyPropertyChanged channel)
                        channel.PropertyChanged += OnVoltageChannelPropertyChanged;
        }

        /// <summary>
        /// Removes exactly the handlers HookConfigSetup added; removing a handler that was never
        /// added does nothing.
        /// </summary>
        private void UnhookConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            // Unhook Property changed
            if (electricalConfigSetup is INotifyPropertyChanged inpc)
                inpc.PropertyChanged -= OnElectricalConfigSetupPropertyChanged;

            // Unhook Disposing
            if (electricalConfigSetup is IPWDisposing ipwd)
                ipwd.Disposing -= OnConfigSetupDisposing;
        }

        private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> currentChannels, IReadOnlyList<IPWChannel> voltageChannels)
        {
            if (currentChannels != null)
                foreach (IPWChannel item in currentChannels)
                    if (item is INotifyPropertyChanged channel)
                        channel.PropertyChanged -= OnCurrentChannelPropertyChanged;

            if (voltageChannels != null)
                foreach (IPWChannel item in voltageChannels)
                    if (item is INotifyPropertyChanged channel)
                        channel.PropertyChanged -= OnVoltageChannelPropertyChanged;
        }

        /// <summary>
        /// Subscribes to AcquisitionState changes and disposal; a null manager is tolerated as in
        /// HookConfigSetup.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Hook Property changed
            if (powerWizardHardwareManager is INotifyPropertyChanged inpc)
                inpc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;

            // Hook Disposing
            if (powerWizardHardwareManager is IPWDisposing ipwd)
                ipwd.Disposing += OnPowerWizardHardwareManagerDisposing;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Unhook Property changed
            if (powerWizardHardwareManager is INotifyPropertyChanged inpc)
                inpc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;

            // Unhook Disposing
            if (powerWizardHardwareManager is IPWDisposing ipwd)
                ipwd.Disposing -= OnPowerWizardHardwareManagerDisposing;
        }

        /// <summary>
        /// Called once from the constructor and reversed by UnHookUIControls from OnDisposed.
        /// pbCurrent gets both a click and a hover handler.
        /// </summary>
        private void HookUIControls()
        {
            cbSpan.Click += cbSpan_Click;
            cbCurrent.Click += cbCurrent_Click;
            cbVoltage.Click += cbVoltage_Click;
            pbCurrent.Click += pbCurrent_Click;
            pbCurrent.MouseHover += warningControl_MouseHover;
        }

        private void UnHookUIControls()
        {
            cbSpan.Click -= cbSpan_Click;
            cbCurrent.Click -= cbCurrent_Click;
            cbVoltage.Click -= cbVoltage_Click;
            pbCurrent.Click -= pbCurrent_Click;
            pbCurrent.MouseHover -= warningControl_MouseHover;
        }

        #endregion

        #region EventHandlers

        private void OnElectricalConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Rebuilds the channel hooks and the transducer rows from the stored setup, because the
            // channel lists may have changed with ConfigSetupInfo.
            if (e.PropertyName == nameof(IPWElectricalConfigSetup.ConfigSetupInfo))
            {
                // Works from the stored setup rather than the sender, so events from a setup that
                // is no longer current still rebuild from the current one.
                SetConfigSetupChannels(_electricalConfigSetup);
                SetupUI(_electricalConfigSetup, _powerWizardHardwareManager);
            }
        }

        /// <summary>
        /// Unhooks only the disposing setup's events; _electricalConfigSetup keeps the reference,
        /// and unhooking it again later does nothing.
        /// </summary>
        private void OnConfigSetupDisposing(object sender, EventArgs e)
        {
            UnhookConfigSetup(sender as IPWElectricalConfigSetup);
        }
        
        /// <summary>
        /// Reacts only to Sensor changes. Passing UseUniqueTransducers means that in per-channel
        /// mode only the sender's row is updated; otherwise every row of the current table is.
        /// </summary>
        private void OnCurrentChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWChannel.Sensor))
                SetSearchControlTextUI(sender as IPWChannel, tlpTransducer_Current, UseUniqueTransducers);
        }
        
        private void OnVoltageChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWChannel.Sensor))
                SetSearchControlTextUI(sender as IPWChannel, tlpTransducer_Voltage, UseUniqueTransducers);
        }

        /// <summary>
        /// Re-evaluates enabling on each acquisition state change, using the stored fields rather
        /// than the sender.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWHardwareManager.AcquisitionState))
                SetEnabledUI(_electricalConfigSetup, _powerWizardHardwareManager);
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        /// <summary>
        /// For UseVoltageTransducers the voltage rows are rebuilt with the collapsed flag as their
        /// visibility, so SetVoltageTransducerVisibility must follow to restore per-channel or
        /// combined display; this path does not call CombineTransducers. For UseUniqueTransducers
        /// both tables switch through the advanced setters inside InvokeOnUI, combining channels
        /// when the preference turns off.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Preferences.UseVoltageTransducers):
                    FillVoltageTransducersUI(_electricalConfigSetup?.GetChannels(PWChannelType.Voltage), UseVoltageTransducers);
                    SetVoltageTransducerVisibility(UseUniqueTransducers);
                    break;
                case nameof(Preferences.UseUniqueTransducers):
                    this.InvokeOnUI(() =>
                    {
                        TransducersVoltageAdvanced = UseUniqueTransducers;
                        TransducersCurrentAdvanced = UseUniqueTransducers;
                    });
                    break;
            }
        }

        #region UI EventHandlers

        /// <summary>
        /// Each header button click flips its section's collapsed state; the setter updates the
        /// icon and visibility.
        /// </summary>
        private void cbSpan_Click(object sender, EventArgs e)
        {
            SpanCollapsed = !SpanCollapsed;
        }

        private void cbVoltage_Click(object sender, EventArgs e)
        {
            TransducersVoltageCollapsed = !TransducersVoltageCollapsed;
        }

        private void cbCurrent_Click(object sender, EventArgs e)
        {
            TransducersCurrentCollapsed = !TransducersCurrentCollapsed;
        }

        private void pbCurrent_Click(object sender, EventArgs e)
        {
            // Opens the help document through PerceptionHelp; nothing in this control changes.
            PerceptionHelp.OpenCTcablingDocument();
        }

        /// <summary>
        /// Shows the tooltip already registered for the hovered control straight away. A sender
        /// that is not a Control, or one with no tooltip text, is ignored.
        /// </summary>
        private void warningControl_MouseHover(object sender, EventArgs e)
        {
            if (!(sender is Control control)) return;

            string toolTip = this.toolTip.GetToolTip(control);
            if (String.IsNullOrEmpty(toolTip)) return;

            this.toolTip.Show(toolTip, control);
        }

        #endregion

        #endregion
    }
}
