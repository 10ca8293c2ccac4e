namespace Perception.Driver.Base
{
    /// <summary>
    /// The on/off settings of an analog channel whose capabilities a driver reports.
    /// </summary>
    public enum AnalogChannel_BooleanCaps
    {
        AutoBalancingSupported,
        BiasVoltageEnabled,
        ExConnectionModeSupported,
        ExSupplyModeSupported,
        GainSupported,
        ResistorInsertionEnabled,
        ResistorInsertionStopped,
        ResistorInsertionSupported,
        SampleRateChangeAutoFilterReset,
        ScFilterFrequencyCapabilities,
        UserCallbackWhenNewCalData
    }
}
