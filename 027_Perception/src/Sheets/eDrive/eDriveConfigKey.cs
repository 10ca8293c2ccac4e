namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The numeric setup values of the classic eDrive setup as RPC clients name them (the int key of
    /// an IKeyValuePairs item). RPCClassicToCreatorConverter maps each to the Power Wizard's names.
    /// </summary>
    public enum eDriveConfigKey
    {
        PowersourceCycleProvider = 0,
        PowersourceCycleProviderCycles,
        PowersourceCycleProviderLevel,
        PowersourceCycleProviderHysteresis,
        PowersourceElectricalSetupVoltage,
        PowersourceElectricalSetupCurrent,
        GridCycleProvider,
        GridCycleProviderCycles,
        GridCycleProviderLevel,
        GridCycleProviderHysteresis,
        GridElectricalSetupVoltage,
        GridElectricalSetupCurrent,
        MotorCycleProvider,
        MotorMechanicalTorqueSpan,
        MotorMechanicalTorqueSpan2,
        MotorMechanicalSpeedSpan,
        MotorMechanicalSpeedSpan2,
        MotorReferencePulseAngleOffset,
        MotorReferencePulseAngleOffset2,
        BrakeCycleProvider,
        BrakeCycleProviderCycles,
        BrakeCycleProviderLevel,
        BrakeCycleProviderHysteresis,
        BrakeElectricalSetupVoltage,
        BrakeElectricalSetupCurrent,
        LoadCycleProvider,
        LoadCycleProviderCycles,
        LoadCycleProviderLevel,
        LoadCycleProviderHysteresis,
        LoadElectricalSetupVoltage,
        LoadElectricalSetupCurrent,
        AcquisitionSampleRate
    }
}
