// Stand-in for the acquisition engine (Perception.ILO): enum of the user-scaling setting items of a channel.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlUserScalingSettingItem
    {
        Multiplier = 1,
        Offset = 2,
        Units = 4
    }
}
