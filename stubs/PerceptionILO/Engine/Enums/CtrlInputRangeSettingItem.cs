// Stand-in for the acquisition engine (Perception.ILO): enum of the input-range setting items of a channel.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlInputRangeSettingItem
    {
        Span = 1,
        Offset = 2,
        Range = 4
    }
}
