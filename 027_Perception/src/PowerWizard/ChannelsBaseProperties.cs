/*
 * Lists channels in a two-column table, one row per channel, with a bold name label in column 0
 * and a subclass-built properties control in column 1. Subclasses supply the channels, their
 * names, the property controls and the channel subscriptions, while this class owns the config
 * setup and hardware manager references. SetupControl stores both and builds the table; afterwards
 * a ConfigSetupInfo change rebuilds it and an AcquisitionState change re-evaluates whether it is
 * enabled. Each setter unhooks the previous object before hooking the new one, and disposal sets
 * both to null so no handlers stay attached. UI work goes through InvokeOnUI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    public abstract class ChannelsBaseProperties : UserControl
    {
        private IPWConfigSetup _configSetup;
        private IPWHardwareManager _powerWizardHardwareManager;

        public ChannelsBaseProperties()
        {
            // InitializeComponent must run first because it creates tlpChannelProperties, which
            // InitUI and SetupUI use. The abstract members called here run before any subclass
            // constructor body, so they must cope with uninitialized subclass fields and a null
            // setup; SetupUI(null, null) also leaves the table disabled.
            InitializeComponent();
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();
            SetupUI(null, null);
            Disposed += OnDisposed;
            HookUIControls();
        }

        /// <summary>
        /// Passing null to each setter runs its unhook step on the current object and clears the
        /// reference.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            SetPowerWizardHardwareManager(null);
            SetConfigSetupChannels(null);
            SetConfigSetup(null);
        }

        /// <summary>
        /// Both references are stored before SetupUI because SetupUI is given the fields. A null
        /// powerWizardSetup leaves the manager null, which keeps the table disabled.
        /// </summary>
        internal void SetupControl(IPWConfigSetup configSetup, IPWSetup powerWizardSetup)
        {
            SetConfigSetup(configSetup);
            SetConfigSetupChannels(configSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetupUI(_configSetup, _powerWizardHardwareManager);
        }

        /// <summary>
        /// The old setup is unhooked before the field changes, so swapping setups leaves no handler
        /// on the previous one; the manager setter follows the same order.
        /// </summary>
        private void SetConfigSetup(IPWConfigSetup configSetup)
        {
            UnhookConfigSetup(_configSetup);
            _configSetup = configSetup;
            HookConfigSetup(_configSetup);
        }

        /// <summary>
        /// Called with the new setup from SetupControl, with the current one after a
        /// ConfigSetupInfo change and with null on dispose; an implementation can swap its channel
        /// handlers through HookOrUnhookChannels.
        /// </summary>
        protected abstract void SetConfigSetupChannels(IPWConfigSetup configSetup);

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetupUI(IPWConfigSetup configSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                var channels = GetChannels(configSetup);
                FillChannelsPropertiesUI(channels);
                SetEnabledUI(powerWizardHardwareManager);
            });
        }

        protected abstract IReadOnlyList<IPWChannel> GetChannels(IPWConfigSetup configSetup);

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                // Only the row styles present at this point are switched to AutoSize.
                foreach (RowStyle rowStyle in tlpChannelProperties.RowStyles)
                {
                    rowStyle.SizeType = SizeType.AutoSize;
                }
                InitUIAbstract();
            });
        }

        protected abstract void InitUIAbstract();

        private void FillChannelsPropertiesUI(IReadOnlyList<IPWChannel> channels)
        {
            this.InvokeOnUI(() =>
            {
                // Clean table.
                for (int rowIndex = 0; rowIndex < tlpChannelProperties.RowCount; rowIndex++)
                {
                    // Cells may be empty, so GetControlFromPosition can return null and each later
                    // step uses ?. to skip it. The label's Font is read before the label is
                    // disposed and disposed afterwards, since every label gets its own bold Font
                    // in CreateChannelPropertiesRow.
                    var oldLabel = tlpChannelProperties.GetControlFromPosition(0, rowIndex) as Label;
                    var oldChannelProperties = tlpChannelProperties.GetControlFromPosition(1, rowIndex);
                    tlpChannelProperties.Controls.Remove(oldLabel);
                    tlpChannelProperties.Controls.Remove(oldChannelProperties);
                    Font oldLabelFont = oldLabel?.Font;
                    oldLabel?.Dispose();
                    oldLabelFont?.Dispose();
                    oldChannelProperties?.Dispose();
                }

                if (channels != null)
                {
                    // Setup table.
                    tlpChannelProperties.RowCount = channels.Count;
                    // RowCount is already the new count here; row i holds channels[i].
                    for (int i = 0; i < channels.Count; i++)
                    {
                        var channel = channels[i];
                        string channelName = GetChannelName(channels, i);
                        CreateChannelPropertiesRow(tlpChannelProperties, channel, i, channelName);
                    }
                }
                else
                {
                    // A null channel list leaves an empty table.
                    tlpChannelProperties.RowCount = 0;
                }
            });
        }

        protected abstract string GetChannelName(IReadOnlyList<IPWChannel> powerWizardChannels, int channelIndex);

        private void CreateChannelPropertiesRow(DoubleBufferedTableLayoutPanel tableLayoutPanel, IPWChannel channel, int rowIndex, string channelName)
        {
            // The bold Font created below belongs to this row and is disposed by
            // FillChannelsPropertiesUI when the row is cleared.
            var label = new Label();
            label.Dock = DockStyle.Fill;
            label.Margin = new Padding(3, 0, 3, 3);
            label.Font = new Font(label.Font, FontStyle.Bold);
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            label.ForeColor = Color.White;
            label.Text = $@"{channelName}:";
            label.Height = 21;
            tableLayoutPanel.Controls.Add(label, 0, rowIndex);

            // The created control must be a UserControl; otherwise the as-cast yields null and
            // setting Dock throws a NullReferenceException. Dock Top with AutoSize and
            // GrowAndShrink lets the row height follow the control's content.
            var channelProperties = CreateChannelPropertiesControl(channel) as UserControl;
            channelProperties.Dock = DockStyle.Top;
            channelProperties.AutoSize = true;
            channelProperties.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            channelProperties.Margin = new Padding(0);
            tableLayoutPanel.Controls.Add(channelProperties, 1, rowIndex);
        }

        internal abstract IChannelPropertiesControl CreateChannelPropertiesControl(IPWChannel channel);

        /// <summary>
        /// A null manager compares unequal to Idle, so the table is disabled until a manager
        /// reports Idle.
        /// </summary>
        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                bool controlEnabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle; // Enable controls only when the sensor is not running.
                tlpChannelProperties.Enabled = controlEnabled;
            });
        }

        /// <summary>
        /// Matches rows by reference on the Channel property and tells each matching control to
        /// refresh; cells whose control is not an IChannelPropertiesControl are skipped.
        /// </summary>
        protected void SetChannelPropertiesUI(IPWChannel powerWizardChannel)
        {
            this.InvokeOnUI(() =>
            {
                for (int rowIndex = 0; rowIndex < tlpChannelProperties.RowCount; rowIndex++)
                {
                    var channelProperties = tlpChannelProperties.GetControlFromPosition(1, rowIndex) as IChannelPropertiesControl;
                    if (channelProperties != null && channelProperties.Channel == powerWizardChannel)
                        channelProperties.UpdateChannelProperties();
                }
            });
        }

        /// <summary>
        /// A null list does nothing and channels without INotifyPropertyChanged are skipped. To
        /// unhook, the same handler delegate must be passed with hook false; removing a handler
        /// that was never added has no effect.
        /// </summary>
        protected void HookOrUnhookChannels(IReadOnlyList<IPWChannel> channels, PropertyChangedEventHandler handler, bool hook)
        {
            if (channels == null)
                return;
            foreach (var powerWizardChannel in channels)
            {
                var notifyPropertyChange = powerWizardChannel as INotifyPropertyChanged;
                if (notifyPropertyChange != null)
                {
                    if (hook)
                        notifyPropertyChange.PropertyChanged += handler;
                    else
                        notifyPropertyChange.PropertyChanged -= handler;
                }
            }
        }

        private void HookConfigSetup(IPWConfigSetup configSetup)
        {
            // A null setup, or one implementing neither interface, is simply not hooked; the
            // manager hooks below behave the same way.
            var notifyConfigSetupChange = configSetup as INotifyPropertyChanged;
            if (notifyConfigSetupChange != null)
                notifyConfigSetupChange.PropertyChanged += OnConfigSetupPropertyChanged;
            var disposingConfigSetup = configSetup as IPWDisposing;
            if (disposingConfigSetup != null)
                disposingConfigSetup.Disposing += OnConfigSetupDisposing;
        }

        private void UnhookConfigSetup(IPWConfigSetup configSetup)
        {
            var notifyConfigSetupChange = configSetup as INotifyPropertyChanged;
            if (notifyConfigSetupChange != null)
                notifyConfigSetupChange.PropertyChanged -= OnConfigSetupPropertyChanged;
            var disposingConfigSetup = configSetup as IPWDisposing;
            if (disposingConfigSetup != null)
                disposingConfigSetup.Disposing -= OnConfigSetupDisposing;
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var notifyManagerChange = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyManagerChange != null)
                notifyManagerChange.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            var disposingManager = powerWizardHardwareManager as IPWDisposing;
            if (disposingManager != null)
                disposingManager.Disposing += OnPowerWizardHardwareManagerDisposing;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var notifyManagerChange = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyManagerChange != null)
                notifyManagerChange.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            var disposingManager = powerWizardHardwareManager as IPWDisposing;
            if (disposingManager != null)
                disposingManager.Disposing -= OnPowerWizardHardwareManagerDisposing;
        }

        private void HookUIControls()
        {
        }

        private void UnHookUIControls()
        {
        }

        /// <summary>
        /// This re-routes the channel hooks and rebuilds the table with SetupUI.
        /// </summary>
        private void OnConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property name is ignored.
            if (e.PropertyName == (nameof(IPWMechanicalConfigSetup.ConfigSetupInfo)))
            {
                SetConfigSetupChannels(_configSetup);
                SetupUI(_configSetup, _powerWizardHardwareManager);
            }
        }

        private void OnConfigSetupDisposing(object sender, EventArgs e)
        {
            // The sender is cast to IPWMechanicalConfigSetup, so a disposing setup of another type
            // passes null and nothing is unhooked. _configSetup keeps its reference; only the
            // subscriptions are removed.
            UnhookConfigSetup(sender as IPWMechanicalConfigSetup);
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // SetEnabledUI reads the stored manager, not the sender.
            if (e.PropertyName == (nameof(IPWHardwareManager.AcquisitionState)))
                SetEnabledUI(_powerWizardHardwareManager);
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            // As with the setup, the field keeps referring to the manager; only its handlers are
            // removed.
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        #region Designer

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
            // components holds the toolTip created in InitializeComponent, so disposing it
            // releases the tooltip as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelsBaseProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlpChannelProperties = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.SuspendLayout();
            // 
            // tlpChannelProperties
            // 
            resources.ApplyResources(this.tlpChannelProperties, "tlpChannelProperties");
            this.tlpChannelProperties.Name = "tlpChannelProperties";
            // 
            // ChannelsBaseProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tlpChannelProperties);
            this.Name = "ChannelsBaseProperties";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Both fields are protected, so subclasses can use the tooltip and the table directly.
        /// </summary>
        protected System.Windows.Forms.ToolTip toolTip;
        protected DoubleBufferedTableLayoutPanel tlpChannelProperties;

        #endregion
    }
}
