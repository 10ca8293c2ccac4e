/*
 * Shows a collapsible reference-pulse section that hosts a MechanicalDigitalSpeedProperties panel
 * for a mechanical config setup. The whole control is visible only when the setup's requirements
 * report a positive digital-speed channel count and the setup returns at least one digital-speed
 * channel. The inner panel is editable only while the hardware manager's acquisition state is
 * Idle. SetupControl subscribes to the manager's PropertyChanged and Disposing events so that
 * AcquisitionState changes re-evaluate this. A header button toggles the collapsed state, and the
 * section starts collapsed.
 */
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    public class MechanicalAdditionalProperties : UserControl
    {
        #region Private members
        /// <summary>
        /// Stored without event subscriptions; its channels are read only when SetupUI runs.
        /// </summary>
        private IPWMechanicalConfigSetup _mechanicalConfigSetup;
        /// <summary>
        /// Kept with PropertyChanged and Disposing subscriptions so acquisition-state changes reach
        /// SetEnabledUI.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        /// <summary>
        /// Backing field for DigitalSpeedPropertiesCollapsed; change it through the property so the
        /// button image and panel visibility follow.
        /// </summary>
        private bool _digitalSpeedPropertiesCollapsed;

        #endregion Private members

        #region Component Designer Variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        private Panel pnlReferencePulse;
        private Button cbReferencePulse;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllReferencePulse;
        protected MechanicalDigitalSpeedProperties _mechanicalDigitalSpeedProperties;
        private Panel pnlHeader;

        #endregion Component Designer Variables

        public MechanicalAdditionalProperties()
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();
            // With null arguments GetChannels returns null, so the control starts hidden and the
            // inner panel disabled until SetupControl supplies a setup.
            SetupUI(null, null);
            Disposed += OnDisposed;
            HookUIControls();
        }

        #region Private member functions
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            // Nulling the manager unhooks its events, and the config setup has no subscriptions to
            // remove.
            SetPowerWizardHardwareManager(null);
            SetMechanicalConfigSetup(null);
        }

        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
        {
            SetMechanicalConfigSetup(mechanicalConfigSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            // The inner panel is configured before SetupUI so it already holds the new setup when
            // this control's visibility and enabled state are decided.
            _mechanicalDigitalSpeedProperties.SetupControl(_mechanicalConfigSetup, powerWizardSetup);

            SetupUI(_mechanicalConfigSetup, _powerWizardHardwareManager);
        }

        private void SetMechanicalConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            _mechanicalConfigSetup = mechanicalConfigSetup;
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetupUI(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            // Always do this on the UI thread
            this.InvokeOnUI(() =>
            {
                IReadOnlyList<IPWChannel> channels = GetChannels(mechanicalConfigSetup);
                
                // Hidden when there is no setup, no digital-speed capability or an empty channel
                // list; for example, capability 2 with two channels returned shows the control.
                Visible = channels != null && channels.Count > 0;

                SetEnabledUI(powerWizardHardwareManager);
            });
        }

        private void InitUI()
        {
            // Always do this on the UI thread
            this.InvokeOnUI(() =>
            {
                // Starts collapsed, which swaps the designer's collapse image for the expand image
                // and hides the inner panel.
                DigitalSpeedPropertiesCollapsed = true;
                toolTip.SetToolTip(tllReferencePulse, Properties.Resources.IDS_TOOLTIP_REFERENCEPULSE);
                toolTip.SetToolTip(cbReferencePulse, Properties.Resources.IDS_TOOLTIP_REFERENCEPULSE_COLLAPSE_EXPAND);
            });
        }

        private IReadOnlyList<IPWChannel> GetChannels(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            if (mechanicalConfigSetup == null)
                return null;

            IReadOnlyList<IPWChannel> channels = null;
            // Channels are queried only when the requirements report a digital-speed channel count
            // above zero; a count of 0 leaves the result null.
            if (mechanicalConfigSetup.ConfigSetupInfo.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0)
                channels = mechanicalConfigSetup?.GetChannels(PWChannelType.DigitalSpeed);

            return channels;
        }

        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            // Always do this on the UI thread
            this.InvokeOnUI(() =>
            {
                // Editable only while acquisition is Idle. A null manager or
                // any other state disables the inner panel.
                bool enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;
                _mechanicalDigitalSpeedProperties.Enabled = enabled;
            });
        }

        private bool DigitalSpeedPropertiesCollapsed 
        {
            get { return _digitalSpeedPropertiesCollapsed; }
            set
            {
                _digitalSpeedPropertiesCollapsed = value;
                // The property is read after the field is written, so the image and visibility
                // reflect the new value: collapsed shows the expand image and hides the panel.
                cbReferencePulse.Image = DigitalSpeedPropertiesCollapsed ? global::Perception.PowerWizard.Properties.Resources.expand_simple_blue_16x16 : global::Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
                _mechanicalDigitalSpeedProperties.Visible = !DigitalSpeedPropertiesCollapsed;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Only the interfaces the manager implements are subscribed; a manager without change
            // notification is not re-evaluated after SetupControl.
            if (powerWizardHardwareManager is INotifyPropertyChanged powerWizardHardwareManagerPNC)
                powerWizardHardwareManagerPNC.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;

            if (powerWizardHardwareManager is IPWDisposing powerWizardHardwareManagerPWD)
                powerWizardHardwareManagerPWD.Disposing += OnPowerWizardHardwareManagerDisposing;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged powerWizardHardwareManagerPNC)
                powerWizardHardwareManagerPNC.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;

            if (powerWizardHardwareManager is IPWDisposing powerWizardHardwareManagerPWD)
                powerWizardHardwareManagerPWD.Disposing -= OnPowerWizardHardwareManagerDisposing;
        }

        private void HookUIControls()
        {
            cbReferencePulse.Click += new EventHandler(cbReferencePulse_Click);
        }

        private void UnHookUIControls()
        {
            // Removing a newly created delegate works because delegates for the same target and
            // method compare equal.
            cbReferencePulse.Click -= new EventHandler(cbReferencePulse_Click);
        }
        #endregion Private member functions

        #region Event handling

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only AcquisitionState changes re-evaluate editability; other properties are
                // ignored.
                case "AcquisitionState":
                    SetEnabledUI(_powerWizardHardwareManager);
                    break;
            }
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            // Drops the sender's subscriptions; _powerWizardHardwareManager keeps its reference
            // until it is replaced or the control is disposed.
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        private void cbReferencePulse_Click(object sender, EventArgs e)
        {
            // Each click flips between collapsed and expanded through the property, so the image
            // and visibility update together.
            DigitalSpeedPropertiesCollapsed = !DigitalSpeedPropertiesCollapsed;
        }
        #endregion Event handling

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechanicalAdditionalProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlReferencePulse = new System.Windows.Forms.Panel();
            this._mechanicalDigitalSpeedProperties = new Perception.PowerWizard.MechanicalDigitalSpeedProperties();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.tllReferencePulse = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cbReferencePulse = new System.Windows.Forms.Button();
            this.pnlReferencePulse.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlReferencePulse
            // 
            resources.ApplyResources(this.pnlReferencePulse, "pnlReferencePulse");
            this.pnlReferencePulse.Controls.Add(this._mechanicalDigitalSpeedProperties);
            this.pnlReferencePulse.Controls.Add(this.pnlHeader);
            this.pnlReferencePulse.Name = "pnlReferencePulse";
            // 
            // _mechanicalDigitalSpeedProperties
            // 
            resources.ApplyResources(this._mechanicalDigitalSpeedProperties, "tlpInvert");
            this._mechanicalDigitalSpeedProperties.Name = "tlpInvert";
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.tllReferencePulse);
            this.pnlHeader.Controls.Add(this.cbReferencePulse);
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Name = "pnlHeader";
            // 
            // tllReferencePulse
            // 
            resources.ApplyResources(this.tllReferencePulse, "tllReferencePulse");
            this.tllReferencePulse.LineColor = System.Drawing.Color.LightGray;
            this.tllReferencePulse.Name = "tllReferencePulse";
            // 
            // cbReferencePulse
            // 
            resources.ApplyResources(this.cbReferencePulse, "cbReferencePulse");
            this.cbReferencePulse.Image = global::Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
            this.cbReferencePulse.Name = "cbReferencePulse";
            // 
            // MechanicalAdditionalProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlReferencePulse);
            this.Name = "MechanicalAdditionalProperties";
            resources.ApplyResources(this, "$this");
            this.pnlReferencePulse.ResumeLayout(false);
            this.pnlReferencePulse.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
