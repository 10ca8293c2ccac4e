// Stand-in for the acquisition engine (Perception.ILO): enum of when a recording starts.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlRecordingStartMode
    {
        None = 0,
        icStartOnHardwareInput = 1
    }
}
