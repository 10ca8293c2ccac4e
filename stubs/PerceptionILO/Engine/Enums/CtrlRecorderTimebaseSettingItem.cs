// Stand-in for the acquisition engine (Perception.ILO): enum of the timebase setting items of a recorder.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlRecorderTimebaseSettingItem
    {
        SampleRate = 1
    }
}
