/*
 * Names the integer capabilities that a driver can report for a recorder. They cover sweep,
 * storage, recording and trigger settings, and the properties of differential and optical inputs.
 */
namespace Perception.Driver.Base
{
    /// <summary>
    /// The integer settings of a recorder whose capabilities a driver reports.
    /// </summary>
    public enum Recorder_IntCaps
    {
        SweepMode,
        StorageMode,
        RecordingMode,
        SweepCount,
        SweepLength,
        SweepLengthSlowRate,
        TriggerPosition,
        TriggerPositionSlowRate,
        SlowRateTriggerBus1Mode,
        SlowRateTriggerBus2Mode,
        SlowRateTriggerBus3Mode,
        HighSamplingRateTriggerBus1Mode,
        HighSamplingRateTriggerBus2Mode,
        HighSamplingRateTriggerBus3Mode,
        ExternalTriggerInMode,
        DevDifferentialInputWithoutCurrent,
        DevDifferentialInputWithCurrent,
        DevDifferentialInputThermocouple,
        DevDifferentialInputVoltage,
        DevOpticalPropertiesSerialNumberIndicator,
        DevOpticalPropertiesRawIntensity,
        DevOpticalPropertiesRawWavelength,
        DevOpticalPropertiesRawTemperature,
        DevOpticalPropertiesRawPressure,
        DevOpticalPropertiesFBGSOnDetected,
        /// <summary>
        /// Comes after every capability, so its implicit value, 25, is their count and can size an
        /// array indexed by them.
        /// </summary>
        MAX_VALUE
    }
}
