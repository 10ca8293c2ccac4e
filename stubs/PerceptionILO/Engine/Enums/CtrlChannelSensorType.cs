// Stand-in for the acquisition engine (Perception.ILO): enum of the sensor types of a channel.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelSensorType
    {
        ctrlSensorType_None,
        ctrlSensorType_Voltage,
        ctrlSensorType_Current,
        ctrlSensorType_Temperature
    }
}
