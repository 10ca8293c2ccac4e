// Stand-in for the acquisition engine (Perception.ILO): enum of the info setting items of a channel.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlChannelInfoSettingItem
    {
        Type = 1,
        PhysicalName = 2,
        Serial = 4,
        SoftwareVersion = 8
    }
}
