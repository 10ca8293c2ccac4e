// Stand-in for the acquisition engine (Perception.ILO): enum of the field-bus setting items of a mainframe.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlFieldBusSettingItem
    {
        ConfigurationMode = 1,
        Latency = 2,
        NaN = 4,
        boardLevelMask = 7
    }
}
