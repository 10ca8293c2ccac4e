// Stand-in for the acquisition engine (Perception.ILO): enum of where a channel's sensor comes from.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelSensorDataSource
    {
        ctrlSensorSource_Generic,
        ctrlSensorSource_Database
    }
}
