/*
 * A reusable base control in which a subclass maps each of its channel combo boxes to a channel
 * type and a 1-based phase, and this class handles the combo events. Opening a combo's drop-down
 * rebuilds its items from the measurement method: the current channel for that type and phase, a
 * None entry, then the hardware manager's available channels. Committing a choice, or leaving the
 * combo, writes the selected channel into the config setup info, between BeginChange and EndChange
 * notifications. A ConfigSetup property change on the measurement method makes the subclass refill
 * its combos, lay out its controls and repaint. If no config setup exists when a drop-down opens,
 * one is created from type T.
 */
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.ExtensionMethods;
using Perception.Controls.Extended_Controls;
using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// List entry for a channel combo; a null channel stands for the None choice, shown as "None"
    /// in both Text and ToString.
    /// </summary>
    internal class ChannelSelectionItem : ListViewItem, IDisposable
    {
        IPWChannel _channel;
        #region IDisposable Support
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        public ChannelSelectionItem(IPWChannel channel)
        {
            _channel = channel;
            Text = GetText();
        }

        public override string ToString()
        {
            return GetText();
        }

        private string GetText()
        {
            if (_channel == null)
                return "None";
            return _channel.Name;
        }

        public IPWChannel Channel { get { return _channel; } }

        /// <summary>
        /// Disposing only drops the channel reference; the channel object itself is not disposed
        /// here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _channel = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// T is instantiated by reflection in GetSelectedAndAvailableChannels, so it needs a public
    /// constructor taking (int, int, int, int, bool, bool) and one taking (int, bool), and it must
    /// implement IPWConfigurationSetupRequirements or the created requirements are null.
    /// </summary>
    public class CustomChannelSelection<T> : UserControl, IPWChangeEvent
    {
        /// <summary>
        /// Shared with subclasses; replace it through SetMeasurementMethod so the PropertyChanged
        /// subscription follows the current method.
        /// </summary>
        protected IPWMeasurementMethod _measurementMethod;
        /// <summary>
        /// True only while OnSelectionChangeCommitted runs, so that OnLostFocus does not write the
        /// same selection a second time.
        /// </summary>
        private bool _handlingSelectionChanged;

        public CustomChannelSelection()
        {
            InitializeComponent();
            Disposed += OnDisposed;
        }

        /// <summary>
        /// nPhase is 1-based; selected stays null when the config setup has fewer channels of that
        /// type than nPhase, and both outputs stay null when the method or hardware manager is
        /// missing.
        /// </summary>
        protected void GetSelectedAndAvailableChannels(PWChannelType channeltype, int nPhase, out IPWChannel selected, out IReadOnlyList<IPWChannel> available_channels)
        {
            available_channels = null;
            selected = null;
            DiagnosticsLogger.Assert(_measurementMethod != null, "No measurement method set in the 1PhaseMM user control...");

            if (_measurementMethod == null)
                return;

            IPWHardwareManager hardwareManager = _measurementMethod.PowerWizardChannelManager;
            DiagnosticsLogger.Assert(hardwareManager != null, "Cannot collect a hardware manager interface");
            if (hardwareManager == null)
                return;
            
            // With no config setup yet, an empty configuration is built from the requirements'
            // capability counts and set on the method, and the subclass is handed the new setup so
            // its combos are filled.
            if (_measurementMethod.ConfigSetup == null)
            {
                int NumberOfVoltageSources = _measurementMethod.Requirements.GetCapability(PWCapsInt.AnalogSpeedChannelCount);
                int NumberOfCurrentSources = _measurementMethod.Requirements.GetCapability(PWCapsInt.AnalogTorqueChannelCount);
                int NumberOfDigitalRpmSources = _measurementMethod.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount);
                int NumberOfAnalogRpmSources = _measurementMethod.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount);
                bool RequireSearchedChannelPerType = _measurementMethod.Requirements.GetCapability(PWCapsBool.AllTuplesRelated);
                bool AllowTwoInputsPerChannel = _measurementMethod.Requirements.GetCapability(PWCapsBool.UseDigitalSpeedPosition);
                IPWConfigurationSetupRequirements configrequirements = null;
                // When any of the four counts is positive, the six-argument constructor of T is
                // used; otherwise the two-argument one with a single source count.
                if (NumberOfVoltageSources + NumberOfCurrentSources + NumberOfAnalogRpmSources + NumberOfDigitalRpmSources > 0)
                {
                    configrequirements = Activator.CreateInstance(typeof(T), NumberOfCurrentSources, NumberOfVoltageSources, NumberOfAnalogRpmSources, NumberOfDigitalRpmSources, RequireSearchedChannelPerType, AllowTwoInputsPerChannel) as IPWConfigurationSetupRequirements;
                }
                else
                {
                    int NumberOfSources = _measurementMethod.Requirements.GetCapability(PWCapsInt.VoltageChannelCount);
                    configrequirements = Activator.CreateInstance(typeof(T), NumberOfSources, RequireSearchedChannelPerType) as IPWConfigurationSetupRequirements;
                }
                var configsetupinfo = hardwareManager.CreateEmptyConfiguration(configrequirements, null);
                _measurementMethod.CreateConfigSetup(configsetupinfo);
                SetConfigSetup(_measurementMethod.ConfigSetup);
            }
            DiagnosticsLogger.Assert(_measurementMethod.ConfigSetup != null, "Measurement method has no config setup");
            // The available list comes from the hardware manager for this type and phase, while
            // the selected channel is read from the setup's own channel list.
            available_channels = hardwareManager.GetAvailableChannels(_measurementMethod.ConfigSetup.ConfigSetupInfo, channeltype, nPhase);
            var channels = _measurementMethod.ConfigSetup.GetChannels(channeltype, true);
            // Example: nPhase 2 with two channels of the type selects channels[1]; with one
            // channel nothing is selected.
            if(channels.Count >= nPhase)
            {
                selected = channels[nPhase-1];
            }
        }

        protected IPWMeasurementMethod MeasurementMethod
        {
            get { return _measurementMethod; }
        }

        /// <summary>
        /// The old method is unhooked before the field changes so its PropertyChanged no longer
        /// reaches this control; null is accepted on both sides.
        /// </summary>
        protected void SetMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            UnhookMeasurementMethod(_measurementMethod);
            _measurementMethod = measurementMethod;
            HookMeasurementMethod(_measurementMethod);
        }

        /// <summary>
        /// Runs on each drop-down, so the list is rebuilt from current data every time it opens.
        /// </summary>
        protected void ChannelSelectionHandler(object sender, EventArgs e)
        {
            var phaseIndex = GetPhaseFromControl(sender);
            var channelType = GetTypeFromControl(sender);
            // A subclass can return None from GetTypeFromControl to make a control ignore
            // drop-downs.
            if(channelType == PWChannelType.None)
            {
                return;
            }
            GetSelectedAndAvailableChannels(channelType, phaseIndex, out var selectedChannel, out var availableChannels);
            var combo = sender as ComboBox;
            if(combo != null)
            {
                // When a channel is selected it becomes item 0 and is selected, so the None entry
                // always follows it; otherwise None is the first item and nothing is selected.
                combo.Items.Clear();
                if(selectedChannel != null)
                {
                    combo.Items.Add(new ChannelSelectionItem(selectedChannel));
                    combo.SelectedIndex = 0;
                }
                combo.Items.Add(new ChannelSelectionItem(null));
                // availableChannels is null when no measurement method or hardware manager is set,
                // and then no further channels are listed.
                foreach(var channel in availableChannels ?? Enumerable.Empty<IPWChannel>())
                {
                    combo.Items.Add(new ChannelSelectionItem(channel));
                }
            }
        }

        /// <summary>
        /// The channel type picks which typed SetChannel overload is called; a channel of the wrong
        /// type, the None entry, or text that matches no item all pass null for that phase.
        /// </summary>
        protected void SelectedChannelChanged(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null) return;
            var selectedChannel = (cb?.SelectedItem as ChannelSelectionItem)?.Channel;
            var type = GetTypeFromControl(sender);
            var nPhase = GetPhaseFromControl(sender);
            var configInfo = MeasurementMethod?.ConfigSetup?.ConfigSetupInfo;
            if (configInfo == null)
            {
                DiagnosticsLogger.Assert(false, "ConfigSetupInfo == null");
                return;
            }

            // Example: a Voltage combo for phase 2 set to a voltage channel calls SetChannel with
            // that channel and 2.
            switch (type)
            {
                case PWChannelType.Voltage:
                    configInfo.SetChannel(selectedChannel as IPWVoltageChannel, nPhase);
                    break;
                case PWChannelType.Current:
                    configInfo.SetChannel(selectedChannel as IPWCurrentChannel, nPhase);
                    break;
                case PWChannelType.DigitalSpeed:
                    configInfo.SetChannel(selectedChannel as IPWDigitalSpeedChannel, nPhase);
                    break;
                case PWChannelType.DigitalTorque:
                    configInfo.SetChannel(selectedChannel as IPWDigitalTorqueChannel, nPhase);
                    break;
                case PWChannelType.AnalogSpeed:
                    configInfo.SetChannel(selectedChannel as IPWAnalogSpeedChannel, nPhase);
                    break;
                case PWChannelType.AnalogTorque:
                    configInfo.SetChannel(selectedChannel as IPWAnalogTorqueChannel, nPhase);
                    break;
                default:
                    DiagnosticsLogger.Assert(false, "PW: Trying to set an unknown channel type for customer selection");
                    break;
            }
        }

        /// <summary>
        /// channelIndex is 0-based, unlike the 1-based phase used elsewhere; every channel of the
        /// type is listed and the one at channelIndex is shown as the combo text.
        /// </summary>
        protected bool FillChannelCombo(IPWConfigSetup configSetup, ComboBox_AutoDropDownWidth cmb_Channel, int channelIndex, PWChannelType channelType)
        {
            // Clearing first leaves the combo empty on every false return.
            cmb_Channel.Items.Clear();
            if (configSetup == null)
                return false;
            var channels = configSetup.GetChannels(channelType, true);
            if (channels == null)
                return false;
            // Example: with two current channels, index 1 shows the second channel's name and
            // index 2 returns false.
            if (channelIndex >= channels.Count)
                return false;
            foreach (var channel in channels)
            {
                cmb_Channel.Items.Add(new ChannelSelectionItem(channel));
            }
            cmb_Channel.Text = channels[channelIndex]?.Name;
            return true;
        }

        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            // Only methods implementing INotifyPropertyChanged are observed; others never trigger
            // a refresh.
            var notifypropmm = measurementMethod as INotifyPropertyChanged;
            if (notifypropmm != null)
            {
                notifypropmm.PropertyChanged += NotifyMeasurementMethodProperty_PropertyChanged;
            }
        }

        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            var notifypropmm = measurementMethod as INotifyPropertyChanged;
            if (notifypropmm != null)
            {
                notifypropmm.PropertyChanged -= NotifyMeasurementMethodProperty_PropertyChanged;
            }
        }

        protected void HookComboBox(ComboBox comboBox)
        {
            // Subclasses hook each combo once; UnhookComboBox removes the same three handlers.
            comboBox.DropDown += OnDropDown;
            comboBox.SelectionChangeCommitted += OnSelectionChangeCommitted;
            comboBox.LostFocus += OnLostFocus;
        }

        protected void UnhookComboBox(ComboBox comboBox)
        {
            comboBox.DropDown -= OnDropDown;
            comboBox.SelectionChangeCommitted -= OnSelectionChangeCommitted;
            comboBox.LostFocus -= OnLostFocus;
        }

        /// <summary>
        /// Other property names are ignored; the refresh order is refill combos, position controls,
        /// then repaint.
        /// </summary>
        protected virtual void NotifyMeasurementMethodProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(IPWMeasurementMethod.ConfigSetup))
            {
                SetConfigSetup(_measurementMethod?.ConfigSetup);
                PositionLabels();
                Invalidate();
            }
        }

        private void OnDropDown(object sender, EventArgs e)
        {
            ChannelSelectionHandler(sender, e);
        }

        /// <summary>
        /// The flag is set before and cleared after the write, so a LostFocus raised in between
        /// returns early.
        /// </summary>
        private void OnSelectionChangeCommitted(object sender, EventArgs e)
        {
            _handlingSelectionChanged = true;
            NotifyBeginChange();
            SelectedChannelChanged(sender, e);
            NotifyEndChange();
            _handlingSelectionChanged = false;
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
            // Outside a commit, leaving the combo also stores whatever it currently shows, wrapped
            // in the same change notifications.
            if (_handlingSelectionChanged)
                return;
            NotifyBeginChange();
            SelectedChannelChanged(sender, e);
            NotifyEndChange();
        }

        /// <summary>
        /// Detaches from the measurement method's PropertyChanged when the control is disposed.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            SetMeasurementMethod(null);
        }

        #region personalizable in other user controls

        /// <summary>
        /// Subclass hooks; these defaults do nothing, report every control as Current, and report
        /// phase 1.
        /// </summary>
        protected virtual void SetConfigSetup(IPWConfigSetup configSetup)
        {
        }
        protected virtual void PositionLabels()
        {
        }
        protected virtual PWChannelType GetTypeFromControl(object control)
        {
            return PWChannelType.Current;
        }
        protected virtual int GetPhaseFromControl(object callingControl)
        {
            return 1;
        }

        #endregion

        #region Change notification framework

        event EventHandler _beginChange;
        /// <summary>
        /// Implemented explicitly, so subscribers reach these events only through IPWChangeEvent;
        /// the private events hold the handlers.
        /// </summary>
        event EventHandler IPWChangeEvent.BeginChange
        {
            add
            {
                _beginChange += value;
            }
            remove
            {
                _beginChange -= value;

            }
        }

        event EventHandler _endChange;
        event EventHandler IPWChangeEvent.EndChange
        {
            add
            {
                _endChange += value;
            }
            remove
            {
                _endChange -= value;
            }
        }

        /// <summary>
        /// Each raise passes this control as sender, and does nothing when no handler is attached.
        /// </summary>
        private void NotifyBeginChange()
        {
            _beginChange?.Invoke(this, EventArgs.Empty);
        }

        private void NotifyEndChange()
        {
            _endChange?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.None;
        }

        #endregion
    }
}
