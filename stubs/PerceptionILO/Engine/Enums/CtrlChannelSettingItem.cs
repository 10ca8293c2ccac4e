// Stand-in for the acquisition engine (Perception.ILO): enum of the common setting items of a channel.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlChannelSettingItem
    {
        HWSummary = 1,
        SamplingEnabled = 2,
        ctrlChannelSettingItemSignalConditionerMode = 4,
        StorageEnabled = 8,
        Name = 0x10
    }
}
