/*
 * Lets the user pick one of the hardware manager's in-use zeroable channels and zero it, undo its
 * zero, or run a timed shunt sequence on it, while the digital meter shows that channel's data
 * source. The constructor only prepares the controls; InitSettings must then be called to fill the
 * transducer combo box and subscribe to the manager's PropertyChanged. Each change of
 * AcquisitionState re-evaluates which controls are enabled, and only the Idle state allows any
 * action. The shunt sequence runs on a worker task that queues its button-text and enable changes
 * back onto the UI, and disposal unsubscribes both the manager and the control events.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.DigitalMeter;
using Perception.Controls.Extended_Controls;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Perception.PowerWizard.Controls
{
    public partial class ZeroBalanceTorqueShuntForm : PerceptionForm
    {
        #region Private Fields

        /// <summary>
        /// Assigned only by InitSettings. While a manager is held, the form is subscribed to its
        /// PropertyChanged, and it is unhooked before being replaced and again on disposal.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;

        #endregion Private Fields

        #region Public Constructors

        public ZeroBalanceTorqueShuntForm()
        {
            // Must run first, because InitUI and HookUI use the controls that the designer part
            // creates.
            InitializeComponent();

            InitUI();
            HookUI();
            // The Dispose override is in the designer part, so teardown is attached to the
            // Disposed event instead.
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // The stored manager is unhooked before the field is cleared; a null manager fails the
            // type test and is skipped.
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            UnhookUI();
            _powerWizardHardwareManager = null;
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Initialize the user interface of the dialog.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                meter.NameFontColor = Color.White;
                meter.UnitsFontColor = Color.White;
                meter.BackColor = Color.Transparent;
                meter.BorderColor = ColorHelper.SELDAVIK_DARK_BLUE;
                meter.NameBackColor = ColorHelper.SELDAVIK_RACING_GREEN;
                meter.UnitsBackColor = Color.FromArgb(119, 174, 84);
                meter.UpdateOnValueChange = true;

                // Update UI properties.
                btnZero.Image = ImageHelper.GetResizedImageFromIcon(Properties.Resources.ZeroBalanceIcon, 24, 24);
                btnUndoZero.Image = ImageHelper.GetResizedImageFromIcon(Properties.Resources.ZeroBalanceUndoIcon, 24, 24);
                toolTip1.SetToolTip(lblTransducer, Properties.Resources.IDS_TOOLTIP_SHUNT_LABEL);
                toolTip1.SetToolTip(cmbTransducer, Properties.Resources.IDS_TOOLTIP_SHUNT_SELECT);
                toolTip1.SetToolTip(pbWarning, Properties.Resources.IDS_TOOLTIP_SHUNT_WARNING);
                toolTip1.SetToolTip(btnShuntNow, Properties.Resources.IDS_TOOLTIP_SHUNT_SEQUENCE);
                toolTip1.SetToolTip(btnZero, Properties.Resources.IDS_TOOLTIP_SHUNT_ZERO);
                toolTip1.SetToolTip(btnUndoZero, Properties.Resources.IDS_TOOLTIP_SHUNT_UNDO_ZERO);
                toolTip1.SetToolTip(btnClose, Properties.Resources.IDS_TOOLTIP_SHUNT_CLOSE);

                // This idle label is queued here and restored by the finally block of
                // StartShuntSequence when a sequence ends.
                SetShuntButtonText(Properties.Resources.IDS_SHUNT_NOW);
            });
        }

        /// <summary>
        /// Set the text for the shunt sequence button.
        /// </summary>
        /// <param name="text">The string to set the text to.</param>
        private void SetShuntButtonText(string text)
        {
            // Also called from the shunt worker task, so the text change is always routed through
            // QueueOnUI rather than set directly.
            this.QueueOnUI(() =>
            {
                btnShuntNow.Text = text;
            });
        }

        /// <summary>
        /// Enable or disable the shunt dialog.
        /// </summary>
        private void SetShuntDialogEnabled(bool enabled)
        {
            this.QueueOnUI(() =>
            {
                // Sets the form's own Enabled, which disables every child control at once.
                Enabled = enabled;
            });
        }

        /// <summary>
        /// A null channel (the selected item has no digital shunt support) returns before the form
        /// is disabled, so nothing changes.
        /// </summary>
        private void StartShuntSequence(IPWDigitalShuntChannel digitalShuntChannel)
        {
            if (digitalShuntChannel == null)
            {
                return;
            }

            // The sequence runs on a worker thread so the UI stays live while the meter shows the
            // shunt response. It takes 13 seconds in all: 5 s with the shunt on, 3 s hold, then 5
            // s after the shunt is switched off. Each countdown shows i = 5..1 (or 3..1) and then
            // sleeps one second.
            // The whole form is disabled, not just the button, so no other operation can start
            // while the shunt is active.
            SetShuntDialogEnabled(false);

            Task.Factory.StartNew(() =>
            {
                // Tracks whether the hardware may be left shunted. It is set before Shunt(true),
                // so a failure inside that call also triggers the switch-off attempt in the catch
                // block.
                var shuntOn = false;
                try
                {
                    shuntOn = true;
                    digitalShuntChannel.Shunt(true);

                    // For example, IDS_SHUNT_ON is formatted with 5, 4, 3, 2 and 1 in turn, one
                    // second apart.
                    for (int i = 5; i > 0; i--)
                    {
                        SetShuntButtonText(string.Format(Properties.Resources.IDS_SHUNT_ON, i));

                        Thread.Sleep(1000);
                    }

                    for (int i = 3; i > 0; i--)
                    {
                        SetShuntButtonText(string.Format(Properties.Resources.IDS_SHUNT_HOLD, i));

                        Thread.Sleep(1000);
                    }

                    // The shunt is switched off before the last countdown, so those 5 seconds show
                    // the meter returning from the shunted value.
                    digitalShuntChannel.Shunt(false);
                    shuntOn = false;

                    for (int i = 5; i > 0; i--)
                    {
                        SetShuntButtonText(string.Format(Properties.Resources.IDS_SHUNT_OFF, i));

                        Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    if (shuntOn)
                    {
                        try
                        {
                            // A second failure here is swallowed, so the message shown is the one
                            // from the original exception.
                            digitalShuntChannel.Shunt(false);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // This runs on the worker task, so the message box is queued onto the UI.
                    this.QueueOnUI(() => MessageBox.Show(ex.Message));
                }
                finally
                {
                    // The dialog is enabled again only here, after the last countdown or an error.
                    // Closing, zeroing and changing channel stay blocked for the whole sequence.
                    SetShuntDialogEnabled(true);
                    SetShuntButtonText(Properties.Resources.IDS_SHUNT_NOW);
                }
            });
        }

        /// <summary>
        /// Guarded against null, although both button handlers already return early on a null
        /// channel.
        /// </summary>
        private void ZeroBalanceChannel(IPWZeroChannel zeroChannel)
        {
            if (zeroChannel != null)
            {
                zeroChannel.Zero();
            }
        }

        private void UndoZeroBalanceChannel(IPWZeroChannel zeroChannel)
        {
            if (zeroChannel != null)
            {
                zeroChannel.UndoZero();
            }
        }

        /// <summary>
        /// Only Idle counts as stopped. For example, while acquisition runs with three items, the
        /// combo box and all three buttons are disabled. When Idle with a single item, the combo
        /// box stays disabled because there is nothing to switch to, and each button depends on the
        /// selected wrapper.
        /// </summary>
        private void SetAcquisitionStateUI(PWAcquisitionState acquisitionState)
        {
            this.QueueOnUI(() =>
            {
                var selectedChannel = cmbTransducer?.SelectedItem as ZeroChannelWrapper;
                var isAcquisitionStopped = (acquisitionState == PWAcquisitionState.Idle);

                cmbTransducer.Enabled = cmbTransducer.Items.Count > 1 && isAcquisitionStopped;
                // Shunt requires that the selected channel also implements IPWDigitalShuntChannel;
                // zero and undo only need a channel.
                btnShuntNow.Enabled = isAcquisitionStopped && selectedChannel?.ShuntChannel != null && cmbTransducer.Items.Count > 0;
                btnZero.Enabled = isAcquisitionStopped && selectedChannel?.Channel != null && cmbTransducer.Items.Count > 0;
                btnUndoZero.Enabled = isAcquisitionStopped && selectedChannel?.Channel != null && cmbTransducer.Items.Count > 0;
            });
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected item is not a ZeroChannelWrapper.
        /// </summary>
        private IPWZeroChannel GetSelectedZeroChannel()
        {
            // Get the selected zero channel if possible
            if (cmbTransducer?.SelectedItem is ZeroChannelWrapper selectedTransducer)
            {
                return selectedTransducer.Channel;
            }

            return null;
        }

        /// <summary>
        /// The manager must not be null, because its Channels property is read directly;
        /// InitSettings returns before calling this when given null. Skipped entries are null
        /// channels and channels not in use.
        /// </summary>
        internal static IReadOnlyList<IPWZeroChannel> GetZeroChannels(IPWHardwareManager powerWizardHardwareManager)
        {
            var zeroChannels = new List<IPWZeroChannel>();
            var channels = powerWizardHardwareManager.Channels;

            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    if (channel == null || !channel.InUse)
                    {
                        continue;
                    }

                    // The order of these four calls fixes the order of the combo items for each
                    // hardware channel: analog torque, digital torque, voltage, then analog speed.
                    AddChannels(zeroChannels, channel?.Setup, PWChannelType.AnalogTorque);
                    AddChannels(zeroChannels, channel?.Setup, PWChannelType.DigitalTorque);
                    AddChannels(zeroChannels, channel?.Setup, PWChannelType.Voltage);
                    AddChannels(zeroChannels, channel?.Setup, PWChannelType.AnalogSpeed);
                }
            }

            return zeroChannels;
        }

        private static void AddChannels(List<IPWZeroChannel> zeroChannels, IPWConfigSetup setup, PWChannelType channelType)
        {
            // A null setup or a null result adds nothing. The Contains check drops duplicates, so
            // a channel returned for two channel types appears only once, at its first position.
            var channels = setup?.GetChannels(channelType);
            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    if (channel is IPWZeroChannel zeroChannel && !zeroChannels.Contains(zeroChannel))
                    {
                        zeroChannels.Add(zeroChannel);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the old items and subscription before storing the new manager. When given null,
        /// the combo box is left empty and no subscription is made.
        /// </summary>
        internal void InitSettings(IPWHardwareManager powerWizardHardwareManager)
        {
            cmbTransducer.DisposeAndClearItems();
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _powerWizardHardwareManager = powerWizardHardwareManager;

            if (_powerWizardHardwareManager == null)
            {
                return;
            }

            // Hooked before the list is filled, so AcquisitionState changes are seen from this
            // point on.
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);

            var zeroChannels = GetZeroChannels(powerWizardHardwareManager);
            foreach (var zeroChannel in zeroChannels)
            {
                if (zeroChannel != null)
                {
                    var zeroChannelWrapper = new ZeroChannelWrapper(zeroChannel);
                    cmbTransducer.Items.Add(zeroChannelWrapper);
                }
            }

            // A single item disables the combo box because there is no alternative to choose.
            cmbTransducer.Enabled = cmbTransducer.Items.Count > 1;

            // Set the initial selected item and update the UI
            if (cmbTransducer.Items.Count > 0)
            {
                cmbTransducer.SelectedIndex = 0;
                // Setting SelectedIndex in code does not raise SelectionChangeCommitted in
                // WinForms, so the handler is called directly to set the tooltip, the meter source
                // and the button states.
                cmbTransducer_SelectionChangeCommitted(cmbTransducer, EventArgs.Empty);
            }

            // Set the sensor buttons state.
            SetAcquisitionStateUI(_powerWizardHardwareManager.AcquisitionState);
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // A manager that does not implement INotifyPropertyChanged is never hooked, so button
            // states then change only when InitSettings runs.
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                // Removing a handler that was never added is a no-op for C# events, so this works
                // even when the hook did not happen.
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        /// <summary>
        /// Paired with UnhookUI, which OnDisposed calls.
        /// </summary>
        private void HookUI()
        {
            btnShuntNow.Click += btnShuntNow_Click;
            btnZero.Click += btnZero_Click;
            btnUndoZero.Click += btnUndoZero_Click;
            cmbTransducer.SelectionChangeCommitted += cmbTransducer_SelectionChangeCommitted;
        }

        private void UnhookUI()
        {
            btnShuntNow.Click -= btnShuntNow_Click;
            btnZero.Click -= btnZero_Click;
            btnUndoZero.Click -= btnUndoZero_Click;
            cmbTransducer.SelectionChangeCommitted -= cmbTransducer_SelectionChangeCommitted;
        }

        #endregion Private Methods

        #region Event Handlers

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is matched as a literal string, so other property changes are
            // ignored.
            if (e.PropertyName == "AcquisitionState")
            {
                // Reads the state from the sender, not from the field.
                var powerWizardHardwareManager = sender as IPWHardwareManager;
                if (powerWizardHardwareManager != null)
                {
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                }
            }
        }
        private void btnShuntNow_Click(object sender, EventArgs e)
        {
            if (cmbTransducer.SelectedItem is ZeroChannelWrapper selectedItem &&
                selectedItem != null)
            {
                // ShuntChannel is null for channels without digital shunt support;
                // StartShuntSequence then does nothing.
                StartShuntSequence(selectedItem.ShuntChannel);
            }
        }

        private void btnZero_Click(object sender, EventArgs e)
        {
            var zeroChannel = GetSelectedZeroChannel();
            if (zeroChannel == null)
            {
                return;
            }

            ZeroBalanceChannel(zeroChannel);
        }

        private void btnUndoZero_Click(object sender, EventArgs e)
        {
            var zeroChannel = GetSelectedZeroChannel();
            if (zeroChannel == null)
            {
                return;
            }

            UndoZeroBalanceChannel(zeroChannel);
        }

        /// <summary>
        /// Event to handle the selection change for transducer combobox.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void cmbTransducer_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The acquisition state is not checked here. When the user changes the selection,
            // acquisition is already Idle, because SetAcquisitionStateUI disables the combo box
            // otherwise.
            var selectedItem = cmbTransducer?.SelectedItem as ZeroChannelWrapper;

            // Set the sensor buttons state.
            btnShuntNow.Enabled = selectedItem?.ShuntChannel != null && cmbTransducer.Items.Count > 0;
            btnZero.Enabled = selectedItem?.Channel != null && cmbTransducer.Items.Count > 0;
            btnUndoZero.Enabled = selectedItem?.Channel != null && cmbTransducer.Items.Count > 0;

            if (selectedItem == null)
            {
                return; // Nothing selected.
            }

            var zeroChannel = selectedItem.Channel;

            if (zeroChannel == null)
            {
                return; // no channel selected
            }

            // Set the tool tip to show which transducer we are zeroing/shunting
            toolTip1.SetToolTip(cmbTransducer, selectedItem.ToString());

            // Set the meter to show the torque being zero/shunted.
            meter.SetPoolEntryNames(
                zeroChannel.DataSourceName,
                null);
        }

        /// <summary>
        /// Mouse move event handler for form, used to show the major controls tool tips.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        private void TorqueShuntForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Shows the tooltip of the direct child under the pointer, centred on it for 3000 ms.
            // For a 100x30 button, the tooltip is placed at (50, 15) within the button.
            var control = GetChildAtPoint(e.Location);
            var tempControl = new Control();

            if (control != null)
            {
                var tooltipText = toolTip1.GetToolTip(control);
                toolTip1.ShowAlways = true;
                toolTip1.Show(tooltipText, control, control.Width / 2, control.Height / 2, 3000);
                tempControl = control;
            }
            else if (tempControl != null)
            {
                toolTip1.Hide(tempControl);
                tempControl = null;
            }
        }


        #endregion Event Handlers
    }

    /// <summary>
    /// Combo box item for one zeroable channel. ToString supplies the display text, and
    /// ShuntChannel exposes the same channel when it supports digital shunt.
    /// </summary>
    internal class ZeroChannelWrapper
    {
        internal ZeroChannelWrapper(IPWZeroChannel zeroChannel)
        {
            Channel = zeroChannel;
            // The sensor name is read once, when the wrapper is created.
            SensorName = zeroChannel?.Sensor;
        }

        public override string ToString()
        {
            // Gives "Name: Sensor" with each sensor-name part splitter replaced by a space.
            // Channel must be non-null here, and InitSettings wraps only non-null channels.
            return $"{Channel.Name}: {SensorName}".Replace($"{SensorManagement.SensorManager.SENSORNAMEPARTSPLITTER}", " ");
        }

        public IPWZeroChannel Channel { get; set; }
        /// <summary>
        /// Evaluated by a type test on each access, so it is null whenever Channel lacks shunt
        /// support, which keeps Shunt Now disabled.
        /// </summary>
        public IPWDigitalShuntChannel ShuntChannel { get { return Channel as IPWDigitalShuntChannel; } }
        public string SensorName { get; set; }
    }
}
