/*
 * Hosts an acquisition user control and keeps it bound to a setup object and that setup's hardware
 * manager. Construction subscribes to a global status event, pushes the current status once
 * outside the designer, collapses the inner control and runs SetupUI with nulls, so the control
 * starts disabled. SetupControl swaps in a new setup and its manager: each setter unhooks the old
 * object's PropertyChanged before hooking the new one, and then the UI is refreshed.
 * AcquisitionState changes on the manager are routed back into the acquisition-state UI. UI work
 * goes through InvokeOnUI.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Common;
using Perception.ILO.Engine;
using Perception.EngineCommon;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.PowerWizard.Interfaces;

using Perception.Controls.Aquisition_Control.Controls;

namespace Perception.PowerWizard
{
    internal partial class AcquisitionControl : UserControl
    {
        #region Construction

        public AcquisitionControl()
        {
            // InitializeComponent must run first, because InitUI and SetupUI below use
            // acquisitionUserControl, which is created there.
            InitializeComponent();

            // this is always desirable (Double-Buffering)
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // this is only desirable if the parent of a control overrides OnPaint with a double buffer, which PowerWizardForm does
            SetStyle(ControlStyles.ResizeRedraw, false);

            // The subscription is on a shared singleton and would outlive this control, so
            // AcquisitionControl_Disposed removes it.
            Perception.Common.StartManager.Instance.StatusDescriptionChanged += new StringEventHandler(Instance_StatusDescriptionChanged);

            // In the designer, the current status is not pushed into the control.
            if (!IsInDesignMode)
            {
                Instance_StatusDescriptionChanged(Perception.Common.StartManager.Instance.StatusDescription);
            }

            // Initialize the UI for the first time
            InitUI();

            // Setup the UI for the first time
            SetupUI(null, null);

            // The Disposed handler releases the global subscription and both object subscriptions.
            Disposed += new EventHandler(AcquisitionControl_Disposed);

            // HookUIControls unhooks first, so repeated calls do not stack subscriptions.
            HookUIControls();
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            // enable double-buffering
            get
            {
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                // ORs one extended-style bit into the base parameters and keeps the bits the base
                // class already set.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        private void AcquisitionControl_Disposed(object sender, EventArgs e)
        {
            // Removing with a fresh delegate works because delegates to the same method and target
            // compare equal.
            Perception.Common.StartManager.Instance.StatusDescriptionChanged -= new StringEventHandler(Instance_StatusDescriptionChanged);

            UnhookUIControls();

            // Passing null unhooks the current objects and hooks nothing, because null fails the
            // INotifyPropertyChanged type checks.
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
        }

        #endregion

        #region Methods (Public)

        internal void SetupControl(IPWSetup powerWizardSetup)
        {
            SetPowerWizardSetup(powerWizardSetup);
            // A null setup yields a null manager, so both fields clear and SetupUI then disables
            // the control.
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetupUI(_powerWizardSetup, _powerWizardHardwareManager);
        }

        #endregion

        #region Interface (Private)

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            // The order is unhook old, assign, hook new. Passing the object already held leaves
            // exactly one subscription.
            UnhookPowerWizardSetup(_powerWizardSetup);
            _powerWizardSetup = powerWizardSetup;
            HookPowerWizardSetup(_powerWizardSetup);
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetupUI(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Enabled only when both are present; a setup whose manager is null leaves the
                // control disabled.
                Enabled = powerWizardSetup != null && powerWizardHardwareManager != null;

                if (powerWizardHardwareManager != null)
                {
                    // Brings the acquisition UI in line with the manager's current state, not only
                    // with later change events.
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState, true);
                }
                // The group is null when the engine or its groups are missing.
                acquisitionUserControl.Group = GetPowerWizardGroup();
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                acquisitionUserControl.Collapsed = true;
            });
        }

        bool IsInDesignMode
        {
            get
            {
                if (this.DesignMode)
                    return true;
                // DesignMode can be false during construction, so the license usage mode is
                // checked as well.
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        private void SetAcquisitionStateUI(PWAcquisitionState state, bool groupAvailable)
        {
            this.InvokeOnUI(() =>
            {
            });
        }

        private CtrlGroup GetPowerWizardGroup()
        {
            // The null-conditional chain returns null instead of throwing when no engine or group
            // collection exists.
            return EngineHelper.Engine?.Groups?.GroupAll;
        }

        private void HookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            // Objects that don't implement INotifyPropertyChanged are not hooked, and their
            // changes never reach this control.
            if (powerWizardSetup is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += new PropertyChangedEventHandler(NotifyPowerWizardSetup_PropertyChanged);
            }
        }

        private void UnhookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            if (powerWizardSetup is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= new PropertyChangedEventHandler(NotifyPowerWizardSetup_PropertyChanged);
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += new PropertyChangedEventHandler(NotifyPowerWizardHardwareManager_PropertyChanged);
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= new PropertyChangedEventHandler(NotifyPowerWizardHardwareManager_PropertyChanged);
            }
        }

        #endregion

        #region UIControlHooks (Private)

        void HookUIControls()
        {
            UnhookUIControls();
        }

        void UnhookUIControls()
        {
        }

        #endregion

        #region EventHandlers

        private void Instance_StatusDescriptionChanged(string message)
        {
            this.InvokeOnUI(() =>
            {
            });
        }

        private void NotifyPowerWizardSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                default:
                    break;
            }
        }

        private void NotifyPowerWizardHardwareManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only AcquisitionState changes are acted on, and other property names fall
                // through to default.
                case nameof(IPWHardwareManager.AcquisitionState):
                    // The new state is read from the sender, so it is the object that raised the
                    // event that sets the UI.
                    if (sender is IPWHardwareManager powerWizardHardwareManager)
                    {
                        SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState, true);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

    }
}
