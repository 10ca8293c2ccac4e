using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Base of the live values on the diagram (of a measurement point or an efficiency block): the
    /// meters of a meter setup, averaged over a data slicer. A click on a meter counts as a click on
    /// this control.
    /// </summary>
    internal abstract class LiveValuesControl : UserControl
    {
        private readonly PowerWizardMeterValuesControl meterValuesControl;
        private DataAverager _averager;

        protected LiveValuesControl()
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
        /// Releases what the last setup made, then makes the averager over dataSlicer (null without one).
        /// </summary>
        protected DataAverager CreateAverager(IPWDataSlicer dataSlicer)
        {
            Release();
            _averager = dataSlicer == null ? null : new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings);
            return _averager;
        }

        /// <summary>
        /// Shows the meters of meterSetup over the averager that CreateAverager made.
        /// </summary>
        protected void ShowMeters(IPWMeterSetup meterSetup, IPWSetup powerWizardSetup, string identifier, IPWFrozen powerWizardFrozen)
        {
            meterValuesControl.SetupControl(_averager, meterSetup, powerWizardSetup?.Diagram as IPWDataProvidersSource, identifier, powerWizardFrozen, true);
            HookChildClicks(meterValuesControl);
        }

        protected virtual void Release()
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
