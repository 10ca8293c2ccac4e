using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The live values of an efficiency block on the diagram: the meters of its main meter setup,
    /// averaged over the block's data slicer. A click on a meter counts as a click on this control.
    /// </summary>
    internal class EfficiencyLiveValues : UserControl
    {
        private readonly PowerWizardMeterValuesControl meterValuesControl;
        private DataAverager _averager;
        private Canvas _canvas;

        public EfficiencyLiveValues()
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

        internal void SetupControl(IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, Canvas canvas)
        {
            Release();
            _canvas = canvas;

            IPWDataSlicer dataSlicer = efficiencyBlock?.DataSlicer ?? powerWizardSetup?.Diagram?.DataSlicer;
            IPWMainMeterSetup mainMetersSetup = efficiencyBlock?.MainMetersSetup;
            _averager = dataSlicer == null ? null : new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings);

            meterValuesControl.SetupControl(_averager, mainMetersSetup?.MeterSetup, powerWizardSetup?.Diagram as IPWDataProvidersSource, efficiencyBlock?.Name, powerWizardFrozen, true);
            HookChildClicks(meterValuesControl);
        }

        private void Release()
        {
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
