// Stand-in for the acquisition engine (Perception.ILO): enum of the stop-trigger sources of the acquisition setup.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlStopTriggerSourceMask
    {
        None = 0,
        External = 1,
        RTFDBEvent = 2
    }
}
