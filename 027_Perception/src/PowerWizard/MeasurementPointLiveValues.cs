using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The live values of a measurement point on the diagram: the meters of its main meter setup,
    /// averaged over the diagram's data slicer, and the load indication (capacitive or inductive)
    /// of its main meter configuration.
    /// </summary>
    internal class MeasurementPointLiveValues : LiveValuesControl
    {
        private LoadIndicationViewModel _loadIndication;

        /// <summary>
        /// The load indication of the point's main meter configuration; empty without one.
        /// </summary>
        internal LoadIndicationViewModel LoadIndication => _loadIndication;

        internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, Canvas canvas)
        {
            IPWMainMeterSetup mainMetersSetup = measurementPoint?.MainMetersSetup;
            DataAverager averager = CreateAverager(powerWizardSetup?.Diagram?.DataSlicer);
            _loadIndication = new LoadIndicationViewModel(averager, mainMetersSetup?.ConfigSetupInfo, powerWizardFrozen);
            ShowMeters(mainMetersSetup?.MeterSetup, powerWizardSetup, measurementPoint?.Identifier, powerWizardFrozen);
        }

        protected override void Release()
        {
            _loadIndication?.Dispose();
            _loadIndication = null;
            base.Release();
        }
    }
}
