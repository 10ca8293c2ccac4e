// Stand-in for the acquisition engine (Perception.ILO): enum of the trigger setting items of a channel.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlChannelTriggerSettingItem
    {
        Mode = 1,
        Levels = 2,
        Direction = 4
    }
}
