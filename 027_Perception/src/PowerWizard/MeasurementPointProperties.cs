/*
 * Shows the properties of one measurement point. The table panel is enabled from the point's
 * Enabled flag, and the panel hosts an electrical or mechanical config-setup editor, picked by the
 * runtime type of the point's measurement method's ConfigSetup. SetupControl stores a new point
 * and setup, moves the PropertyChanged and Disposing subscriptions from the old point and method
 * to the new ones, and then rebuilds the UI. Later notifications for Enabled, MeasurementMethod
 * and ConfigSetup rerun only the matching UI step. The two editors are created once and reused,
 * and at most one of them sits in cell (0,0) of the table panel.
 */
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    public class MeasurementPointProperties : UserControl
    {
        #region Private members

        /// <summary>
        /// Current measurement point; it is replaced only through SetMeasurementPoint so that its
        /// PropertyChanged and Disposing subscriptions move with it.
        /// </summary>
        private IPWMeasurementPoint _measurementPoint;
        /// <summary>
        /// Measurement method read from the current point, kept separately so its own events can be
        /// unhooked when the point reports a new method.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod;
        /// <summary>
        /// Both editors are created with this control and reused for every config setup shown; they
        /// are disposed in OnDisposed.
        /// </summary>
        private ElectricalConfigSetupProperties _electricalConfigSetupProperties = new ElectricalConfigSetupProperties();
        private MechanicalConfigSetupProperties _mechanicalConfigSetupProperties = new MechanicalConfigSetupProperties();
        /// <summary>
        /// Whichever of the two editors is currently placed in the table panel, or null when
        /// neither is.
        /// </summary>
        private UserControl _configSetupControl;
        /// <summary>
        /// Passed on to whichever editor is configured, so it must be stored before
        /// SetConfigSetupUI runs.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        #endregion Private members

        #region Component Designer Variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        private TableLayoutPanel tableLayoutPanel;

        #endregion Component Designer Variables

        public MeasurementPointProperties()
        {
            InitializeComponent();
            // Double buffering and painting everything in WM_PAINT reduce flicker, and
            // ResizeRedraw is turned off so a resize does not force a full repaint.
            SetStyle(ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();
            // Unhooking events and disposing the child editors happen in OnDisposed, which runs
            // when this control is disposed.
            Disposed += OnDisposed;
            HookUIControls();
        }

        public void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
        {
            // The setup is stored before SetupUI so the chosen editor receives it, and the method
            // is read from the new point once that point has been hooked.
            UnHookUIControls();
            SetMeasurementPoint(measurementPoint);
            SetPowerWizardSetup(powerWizardSetup);
            SetMeasurementMethod(measurementPoint);
            SetupUI(_measurementPoint, _measurementMethod);
            HookUIControls();
        }

        #region Private member functions
        private void OnDisposed(object sender, EventArgs e)
        {
            // Passing null through the setters unhooks the old point and method and subscribes
            // nothing new.
            UnHookUIControls();
            SetMeasurementMethod(null);
            SetMeasurementPoint(null);
            SetPowerWizardSetup(null);
            _electricalConfigSetupProperties?.Dispose();
            _mechanicalConfigSetupProperties?.Dispose();
            _configSetupControl?.Dispose();
            _electricalConfigSetupProperties = null;
            _mechanicalConfigSetupProperties = null;
            _configSetupControl = null;
        }

        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            // The previous point is unhooked first so a replaced point no longer drives this
            // control; a null on either side is skipped by the type tests in the hook methods.
            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = measurementPoint;
            HookMeasurementPoint(_measurementPoint);
        }

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// Applies both parts of the display; a null method gives a null config setup, which
        /// removes any hosted editor.
        /// </summary>
        private void SetupUI(IPWMeasurementPoint measurementPoint, IPWMeasurementMethod measurementMethod)
        {
            // Always do this on the UI thread
            this.InvokeOnUI(() =>
            {
                SetEnabledUI(measurementPoint);
                SetConfigSetupUI(measurementMethod?.ConfigSetup);
            });
        }

        private void InitUI()
        {
            // Always do this on the UI thread
            this.InvokeOnUI(() =>
            {

            });
        }

        private void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementMethod(_measurementMethod);
            // A null point yields a null method, so afterwards nothing is hooked.
            _measurementMethod = measurementPoint?.MeasurementMethod;
            HookMeasurementMethod(_measurementMethod);
        }

        private void SetEnabledUI(IPWMeasurementPoint measurementPoint)
        {
            // Always do this on the UI thread
            this.InvokeOnUI(() =>
            {
                // A null point counts as disabled; only the table panel is affected here, while
                // SetConfigSetupUI sets Enabled on the whole control.
                bool enabled = measurementPoint?.Enabled ?? false;
                tableLayoutPanel.Enabled = enabled;
            });
        }

        private void SetConfigSetupUI(IPWConfigSetup configSetup)
        {
            // Always do this on the UI thread
            this.InvokeOnUI(() =>
            {
                // Layout is suspended so removing one editor and adding another is laid out once,
                // at ResumeLayout.
                this.SuspendLayout();
                
                // The whole control is enabled only for a config setup whose info exists and
                // reports Valid; a mechanical setup with Valid false still gets its editor shown,
                // but disabled.
                this.Enabled = configSetup != null && configSetup.ConfigSetupInfo != null && configSetup.ConfigSetupInfo.Valid;

                UserControl configSetupControl = null;
                // An object that implements both interfaces takes the electrical branch because
                // that test comes first.
                if (configSetup is IPWElectricalConfigSetup)
                {
                    _electricalConfigSetupProperties.SetupControl(configSetup as IPWElectricalConfigSetup, _powerWizardSetup);
                    configSetupControl = _electricalConfigSetupProperties;
                }
                else if (configSetup is IPWMechanicalConfigSetup)
                {
                    _mechanicalConfigSetupProperties.SetupControl(configSetup as IPWMechanicalConfigSetup, _powerWizardSetup);
                    configSetupControl = _mechanicalConfigSetupProperties;
                }
                else
                {
                    // For a null or unrecognised setup both editors are cleared and
                    // configSetupControl stays null, so the editor currently shown is taken out
                    // below.
                    _electricalConfigSetupProperties.SetupControl(null, _powerWizardSetup);
                    _mechanicalConfigSetupProperties.SetupControl(null, _powerWizardSetup);
                }

                // When the same editor is selected again it stays in place; only a change of
                // editor removes the old one and inserts the new one.
                if (!ReferenceEquals(_configSetupControl, configSetupControl))
                {
                    tableLayoutPanel.Controls.Remove(_configSetupControl);
                    _configSetupControl = null;

                    if (configSetupControl != null)
                    {
                        _configSetupControl = configSetupControl;
                        // Growing and shrinking with its content and docking to the top let the
                        // table cell follow the editor's size.
                        _configSetupControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                        _configSetupControl.AutoSize = true;
                        _configSetupControl.Dock = DockStyle.Top;
                        tableLayoutPanel.Controls.Add(_configSetupControl, 0, 0);
                    }
                }
                
                this.ResumeLayout();

            });
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            // Only the interfaces the object implements are subscribed, so a point without change
            // notification is shown once and not refreshed afterwards.
            if (measurementPoint is INotifyPropertyChanged measurementPointPNC)
                measurementPointPNC.PropertyChanged += OnMeasurementPointPropertyChanged;

            if (measurementPoint is IPWDisposing measurementPointPWD)
                measurementPointPWD.Disposing += OnMeasurementPointDisposing;
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged measurementPointPNC)
                measurementPointPNC.PropertyChanged -= OnMeasurementPointPropertyChanged;

            if (measurementPoint is IPWDisposing measurementPointPWD)
                measurementPointPWD.Disposing -= OnMeasurementPointDisposing;
        }

        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged measurementMethodPNC)
                measurementMethodPNC.PropertyChanged += OnMeasurementMethodPropertyChanged;

            if (measurementMethod is IPWDisposing measurementMethodPWD)
                measurementMethodPWD.Disposing += OnMeasurementMethodDisposing;
        }

        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged measurementMethodPNC)
                measurementMethodPNC.PropertyChanged -= OnMeasurementMethodPropertyChanged;

            if (measurementMethod is IPWDisposing measurementMethodPWD)
                measurementMethodPWD.Disposing -= OnMeasurementMethodDisposing;
        }

        private void HookUIControls()
        {
        }

        private void UnHookUIControls()
        {
        }
        #endregion Private member functions

        #region Event handling

        /// <summary>
        /// Enabled only toggles the table panel; a new MeasurementMethod rebinds to that method and
        /// rebuilds the editor from its config setup.
        /// </summary>
        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Enabled":
                    SetEnabledUI(_measurementPoint);
                    break;

                case "MeasurementMethod":
                    SetMeasurementMethod(_measurementPoint);
                    SetConfigSetupUI(_measurementPoint?.MeasurementMethod?.ConfigSetup);
                    break;
            }
        }

        private void OnMeasurementPointDisposing(object sender, EventArgs e)
        {
            // Only the sender's subscriptions are removed; _measurementPoint still refers to it
            // until the next SetupControl or disposal.
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
        }

        private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ConfigSetup":
                    // Other property names raised by the method are ignored.
                    SetConfigSetupUI(_measurementMethod?.ConfigSetup);
                    break;
            }
        }

        private void OnMeasurementMethodDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementMethod(sender as IPWMeasurementMethod);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementPointProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // MeasurementPointProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "MeasurementPointProperties";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
