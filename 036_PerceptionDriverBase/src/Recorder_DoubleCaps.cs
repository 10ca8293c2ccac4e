namespace Perception.Driver.Base
{
    /// <summary>
    /// The floating-point settings of a recorder whose capabilities a driver reports.
    /// </summary>
    public enum Recorder_DoubleCaps
    {
        HighSamplingFrequency,
        LowSamplingFrequency,
        RecordingTimeHistory,
        RecordingTimeHistoryLowRate,
        PostTriggerRecordingTime,
        DevCalVerDueDate,
        DevCalVerWarnDuetime,
        DevCalVerMsgDuetime
    }
}
