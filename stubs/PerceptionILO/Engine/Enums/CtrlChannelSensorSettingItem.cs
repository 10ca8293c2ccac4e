// Stand-in for the acquisition engine (Perception.ILO): enum of the sensor setting items of a channel.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelSensorSettingItem
    {
        ctrlSensorUniqueId
    }
}
