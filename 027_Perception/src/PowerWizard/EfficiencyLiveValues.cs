using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The live values of an efficiency block on the diagram: the meters of its main meter setup,
    /// averaged over the block's data slicer.
    /// </summary>
    internal class EfficiencyLiveValues : LiveValuesControl
    {
        internal void SetupControl(IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen, Canvas canvas)
        {
            CreateAverager(efficiencyBlock?.DataSlicer ?? powerWizardSetup?.Diagram?.DataSlicer);
            ShowMeters(efficiencyBlock?.MainMetersSetup?.MeterSetup, powerWizardSetup, efficiencyBlock?.Name, powerWizardFrozen);
        }
    }
}
