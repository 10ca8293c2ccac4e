// Stand-in for the acquisition engine (Perception.ILO): enum of the trigger-bus setting items of a recorder.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlRecorderTriggerBusSettingItem
    {
        ExternalTriggerIn = 1,
        ExternalTriggerOut = 2,
        AutoTrigger = 4,
        AlarmOut = 8
    }
}
