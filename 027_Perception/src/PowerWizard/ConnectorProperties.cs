/*
 * Binds one enable checkbox and three child property panels to a measurement point, that point's
 * measurement method, and the hardware manager taken from the setup. SetupControl stores these
 * three objects and passes the point and setup down to each child panel. It then refreshes the
 * checkbox state, the cycle-detect panel's visibility, and whether the checkbox can be used. Each
 * stored object is subscribed for PropertyChanged and Disposing when it implements those
 * interfaces, and each handler redoes only the part of the UI tied to the changed property. A user
 * toggle of the checkbox writes Enabled back to the point inside a deferred deploy.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    internal partial class ConnectorProperties : UserControl
    {
        /// <summary>
        /// Current point, replaced only through SetMeasurementPoint so that its event subscriptions
        /// move with the field; its Enabled and MeasurementMethod drive the checkbox and the panel
        /// visibility.
        /// </summary>
        private IPWMeasurementPoint _measurementPoint;
        /// <summary>
        /// Never passed in directly: it is always read from the point's MeasurementMethod, and read
        /// again when the point reports that property changed.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod;
        /// <summary>
        /// Source of AcquisitionState, which decides whether the enable checkbox can be clicked.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;

        public ConnectorProperties()
        {
            InitializeComponent();
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            // The fields are still null here, so these calls unhook and hook nothing; they only
            // put the three references in their empty state before any setup.
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetPowerWizardHardwareManager(null);
            Disposed += OnDisposed;
            // The checkbox handler is attached last, once the designer has created cbEnable.
            HookUIControls();
        }

        /// <summary>
        /// Adds WS_EX_COMPOSITED to the window style so Windows paints this control and its
        /// children together with double buffering, which reduces flicker when the child panels
        /// redraw.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;    // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        /// <summary>
        /// Drops every subscription so the point, method and hardware manager no longer call into a
        /// disposed control; setting null unhooks the old object and then hooks nothing.
        /// </summary>
        private void OnDisposed(Object sender, System.EventArgs e)
        {
            UnHookUIControls();
            SetPowerWizardHardwareManager(null);
            SetMeasurementMethod(null);
            SetMeasurementPoint(null);
        }

        /// <summary>
        /// The fields must be set before the refresh calls at the end, because those calls read
        /// _measurementPoint and _powerWizardHardwareManager. A null setup leaves the hardware
        /// manager null, so the checkbox ends up disabled.
        /// </summary>
        internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
        {
            SetMeasurementPoint(measurementPoint);
            SetMeasurementMethod(measurementPoint);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            measurementMethodProperties.SetupControl(measurementPoint, powerWizardSetup);
            measurementPointProperties.SetupControl(measurementPoint, powerWizardSetup);
            cycleDetectProperties.SetupControl(measurementPoint, powerWizardSetup);
            SetMeasurementPointEnabledUI(_measurementPoint);
            SetVisibleUI(_measurementPoint);
            SetEnabledUI(_powerWizardHardwareManager);
        }

        /// <summary>
        /// The previous object is unhooked before it is replaced, so a reused control keeps no
        /// handler on an old point. Passing the same point again unhooks and rehooks it, which
        /// leaves exactly one subscription.
        /// </summary>
        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = measurementPoint;
            HookMeasurementPoint(_measurementPoint);
        }

        /// <summary>
        /// Takes the point, not a method, and stores the point's MeasurementMethod; a null point
        /// gives a null method.
        /// </summary>
        private void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementMethod(_measurementMethod);
            _measurementMethod = measurementPoint?.MeasurementMethod;
            HookMeasurementMethod(_measurementMethod);
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void SetMeasurementPointEnabledUI(IPWMeasurementPoint measurementPoint)
        {
            // CheckedChanged is detached while the box is set from the model, so showing the
            // point's value does not write Enabled back and start a deferred deploy. A null point
            // shows as unchecked.
            this.InvokeOnUI(() =>
            {
                UnHookUIControls();
                cbEnable.Checked = measurementPoint?.Enabled ?? false;
                HookUIControls();
            });
        }

        private void SetVisibleUI(IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                // The cycle-detect panel is shown only when the point has a method with a non-null
                // ConfigSetup; a null anywhere along that chain hides it.
                cycleDetectProperties.Visible = measurementPoint?.MeasurementMethod?.ConfigSetup != null;
            });
        }

        private void SetEnabledUI(IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // A null manager yields null, which does not equal Idle, so the checkbox is
                // disabled. The checkbox is enabled only in the Idle state; every other state
                // disables it.
                bool enabled = powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;
                cbEnable.Enabled = enabled;
            });
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            // An object is subscribed only for the interfaces it implements; a null reference
            // matches neither pattern, so nothing is hooked. The other hook and unhook methods
            // follow the same rule.
            if (measurementPoint is INotifyPropertyChanged canNotify)
            {
                canNotify.PropertyChanged += OnMeasurementPointPropertyChanged;
            }

            if (measurementPoint is IPWDisposing canDisp)
            {
                canDisp.Disposing += OnMeasurementPointDisposing;
            }
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged canNotify)
            {
                canNotify.PropertyChanged -= OnMeasurementPointPropertyChanged;
            }

            if (measurementPoint is IPWDisposing canDisp)
            {
                canDisp.Disposing -= OnMeasurementPointDisposing;
            }
        }

        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged canNotify)
            {
                canNotify.PropertyChanged += OnMeasurementMethodPropertyChanged;
            }

            if (measurementMethod is IPWDisposing canDisp)
            {
                canDisp.Disposing += OnMeasurementMethodDisposing;
            }
        }

        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged canNotify)
            {
                canNotify.PropertyChanged -= OnMeasurementMethodPropertyChanged;
            }

            if (measurementMethod is IPWDisposing canDisp)
            {
                canDisp.Disposing -= OnMeasurementMethodDisposing;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged canNotify)
            {
                canNotify.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing canDisp)
            {
                canDisp.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged canNotify)
            {
                canNotify.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            if (powerWizardHardwareManager is IPWDisposing canDisp)
            {
                canDisp.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void HookUIControls()
        {
            cbEnable.CheckedChanged += cbEnable_CheckedChanged;
        }

        private void UnHookUIControls()
        {
            cbEnable.CheckedChanged -= cbEnable_CheckedChanged;
        }

        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Enabled and MeasurementMethod are handled; other property names are ignored. A
            // new method is rehooked before visibility is recomputed, because the visibility check
            // reads that method.
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementPoint.Enabled):
                    SetMeasurementPointEnabledUI(_measurementPoint);
                    break;
                case nameof(IPWMeasurementPoint.MeasurementMethod):
                    SetMeasurementMethod(_measurementPoint);
                    SetVisibleUI(_measurementPoint);
                    break;
            }
        }

        /// <summary>
        /// Detaches from the object being disposed, taken from the sender rather than from the
        /// field.
        /// </summary>
        private void OnMeasurementPointDisposing(object sender, System.EventArgs e)
        {
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
        }

        private void OnMeasurementMethodDisposing(object sender, System.EventArgs e)
        {
            UnhookMeasurementMethod(sender as IPWMeasurementMethod);
        }

        private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // ConfigSetup alone decides the cycle-detect panel's visibility, which is
                // recomputed from the stored point.
                case nameof(IPWMeasurementMethod.ConfigSetup):
                    SetVisibleUI(_measurementPoint);
                    break;
            }
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWHardwareManager.AcquisitionState):
                    SetEnabledUI(_powerWizardHardwareManager);
                    break;
            }
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, System.EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        private void cbEnable_CheckedChanged(object sender, System.EventArgs e)
        {
            // Ignored when no point is set, for example a toggle before SetupControl has run.
            if (_measurementPoint == null) return;

            /* if status changed from the configuration being valid to invalid, and vice versa, set the redoCalculation flag */
            var wasValid = IsValid(_measurementPoint);
            // Deploys are deferred across the write, and validity is sampled before and after it.
            // The flag passed on is true if the point counted as valid on either side. Enabling a
            // valid point gives false|true = true, while disabling an invalid one gives
            // false|false = false.
            Deployer.Instance.BeginDeferDeploy();
            _measurementPoint.Enabled = cbEnable.Checked;
            var nowValid = IsValid(_measurementPoint);
            Deployer.Instance.EndDeferDeploy(wasValid | nowValid);
        }

        /// <summary>
        /// A missing or disabled point counts as invalid whatever Valid says; only an enabled point
        /// reports its own Valid value.
        /// </summary>
        private bool IsValid(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint == null) return false;
            if (!measurementPoint.Enabled) return false;
            return measurementPoint.Valid;
        }
    }
}
