/*
 * Builds a panel with a cycle source caption along the top and decides whether the panel is
 * enabled from its cycle event and the hardware manager. It subscribes to the manager's property
 * changes and re-evaluates the enabling through the virtual SetEnabledUI each time
 * AcquisitionState changes. Derived panels therefore only override that method to add their own
 * conditions. Disposing the panel detaches it from the manager and drops its references.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Base of the cycle event setup panels (CycleEventChannelSetup): the caption of the cycle source
    /// and the enabling of the panel. The panel is enabled while it has a cycle event; derived panels
    /// add their own rules in SetEnabledUI, which runs again whenever the hardware manager's
    /// acquisition state changes.
    /// </summary>
    public class CycleEventSetup : UserControl
    {
        private IPWCycleEvent _cycleEvent;
        private IPWHardwareManager _powerWizardHardwareManager;

        protected IPWMeasurementPoint _measurementPoint;

        protected Label lblCycleSource;
        protected ToolTip toolTip;
        private IContainer components;

        /// <summary>
        /// With no cycle event this panel is disabled from the start, and with no setup it
        /// subscribes to no manager.
        /// </summary>
        public CycleEventSetup()
            : this(null, null, null)
        {
        }

        public CycleEventSetup(IPWCycleEvent cycleEvent, IPWSetup powerWizardSetup, IPWMeasurementPoint measurementPoint)
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            lblCycleSource.ForeColor = Color.White;
            lblCycleSource.BackColor = ColorHelper.SELDAVIK_MACHINE_GRAY;

            _cycleEvent = cycleEvent;
            _measurementPoint = measurementPoint;
            // The setup may be null; the null-conditional then leaves the manager null, and
            // SetPowerWizardHardwareManager subscribes to nothing.
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            // Runs once here, after the fields are set, because later runs only follow
            // AcquisitionState changes. A derived override runs at this point, before the derived
            // constructor body.
            SetEnabledUI(_cycleEvent, _powerWizardHardwareManager);

            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            SetPowerWizardHardwareManager(null);
            _cycleEvent = null;
            _measurementPoint = null;
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // The old manager is unsubscribed before the new one is stored, so replacing or
            // clearing it never leaves a handler on a manager this panel no longer uses. Passing
            // null only detaches.
            if (_powerWizardHardwareManager is INotifyPropertyChanged oldManager)
            {
                oldManager.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }

            _powerWizardHardwareManager = powerWizardHardwareManager;

            if (_powerWizardHardwareManager is INotifyPropertyChanged newManager)
            {
                newManager.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWHardwareManager.AcquisitionState))
            {
                SetEnabledUI(_cycleEvent, _powerWizardHardwareManager);
            }
        }

        /// <summary>
        /// Enables the panel while it has a cycle event.
        /// </summary>
        protected virtual void SetEnabledUI(IPWCycleEvent cycleEvent, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() => Enabled = cycleEvent != null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            lblCycleSource = new Label();
            toolTip = new ToolTip(components);
            SuspendLayout();
            lblCycleSource.AutoEllipsis = true;
            lblCycleSource.Dock = DockStyle.Top;
            lblCycleSource.Name = "lblCycleSource";
            lblCycleSource.Size = new Size(250, 20);
            lblCycleSource.TextAlign = ContentAlignment.MiddleLeft;
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(lblCycleSource);
            Name = "CycleEventSetup";
            Size = new Size(250, 50);
            ResumeLayout(false);
        }
    }
}
