namespace Perception.Driver.Base
{
    /// <summary>
    /// The text settings of an analog channel whose capabilities a driver reports.
    /// </summary>
    public enum AnalogChannel_StringCaps
    {
        Name,
        PhysicalName,
        ChannelName,
        Comments,
        ConfigOptions,
        PortIdentifier,
        AmplifierIdentifier,
        SensorSerialNumber,
        TedsOrInterfaceFilePath,
        ScLinearizationList,
        ScMeasuringGroupList,
        ScSensorTypeList,
        ScUserScalingList,
        ACChannelStringCaps_Sensors
    }
}
