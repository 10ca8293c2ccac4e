using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The live values of a measurement point on the diagram: the meters of its main meter setup,
    /// averaged over the diagram's data slicer, and the load indication (capacitive or inductive)
    /// of its main meter configuration. A click on a meter counts as a click on this control.
    /// </summary>
    internal class MeasurementPointLiveValues : UserControl
    {
        private readonly PowerWizardMeterValuesControl meterValuesControl;
        private DataAverager _averager;
        private LoadIndicationViewModel _loadIndication;
        private Canvas _canvas;

        public MeasurementPointLiveValues()
        {
            meterValuesControl = new PowerWizardMeterValuesControl { Dock = DockStyle.Fill, Name = "meterValuesControl" };
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(meterValuesControl);
            Size = new Size(245, 321);
            ResumeLayout(false);

            meterValuesControl.ControlAdded += OnChildControlAdded;
            Disposed += (sender, e) => Release();
        }

        /// <summary>
        /// The load indication of the point's main meter configuration; empty without one.
        /// </summary>
        internal LoadIndicationViewModel LoadIndication => _loadIndication;

        internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, Canvas canvas)
        {
            Release();
            _canvas = canvas;

            IPWDataSlicer dataSlicer = powerWizardSetup?.Diagram?.DataSlicer;
            IPWMainMeterSetup mainMetersSetup = measurementPoint?.MainMetersSetup;
            _averager = dataSlicer == null ? null : new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings);
            _loadIndication = new LoadIndicationViewModel(_averager, mainMetersSetup?.ConfigSetupInfo, powerWizardFrozen);

            meterValuesControl.SetupControl(_averager, mainMetersSetup?.MeterSetup, powerWizardSetup?.Diagram as IPWDataProvidersSource, measurementPoint?.Identifier, powerWizardFrozen, true);
            HookChildClicks(meterValuesControl);
        }

        private void Release()
        {
            _loadIndication?.Dispose();
            _loadIndication = null;
            _averager?.Dispose();
            _averager = null;
        }

        private void OnChildControlAdded(object sender, ControlEventArgs e)
        {
            HookChildClicks(e.Control);
        }

        /// <summary>
        /// Clicks on the meters reach this control's Click and DoubleClick handlers.
        /// </summary>
        private void HookChildClicks(Control control)
        {
            foreach (Control child in control.Controls)
            {
                child.Click -= OnChildClick;
                child.Click += OnChildClick;
                child.DoubleClick -= OnChildDoubleClick;
                child.DoubleClick += OnChildDoubleClick;
                HookChildClicks(child);
            }
        }

        private void OnChildClick(object sender, EventArgs e)
        {
            OnClick(e);
        }

        private void OnChildDoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }
    }
}
