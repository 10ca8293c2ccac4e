// Stand-in for the acquisition engine (Perception.ILO): enum of the trigger sources of the acquisition setup.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlTriggerSourceMask
    {
        None = 0,
        External = 1,
        Auto = 2,
        RTab = 4,
        RTFDB = 8
    }
}
