/*
 * Lists the docking panes a workbook can show, from trees and status panes to meter views and
 * setup panes.
 */
namespace Perception
{
    /// <summary>
    /// The docking panes of a workbook.
    /// </summary>
    public enum PaneType
    {
        /// <summary>
        /// Being first, None is the default value 0 and names no pane.
        /// </summary>
        None,
        HardwareTree,
        RecordingTree,
        VariableTree,
        SensorTree,
        ProblemTree,
        PropertyTree,
        Status,
        AcqState,
        StoragePerformance,
        AcquisitionControl,
        UserKeyGroup,
        PerceptionKeys,
        UpDown,
        DataStatus,
        DataToolWindow,
        SingleUpdater,
        SingleMeter_PowerOutput,
        SingleMeter_InverterOutput,
        SingleMeter_Mechanical,
        SingleMeter_InverterInput,
        SingleMeter_PowerInput,
        MoreMeters_VoltageFFT,
        MoreMeters_VoltageSequences,
        MoreMeters_CurrentFFT,
        MoreMeters_CurrentSequences,
        MetersCalculatorSetup_Mode,
        InputFilterSetup,
    }
}
