// Stand-in for the acquisition engine (Perception.ILO): enum of when a recording stops.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlRecordingStopMode
    {
        None = 0,
        OnManualStop = 1,
        OnRecordingTimeReached = 2,
        OnRecordingCountReached = 4,
        OnCANAcqStopSignal = 8,
        Abortable = 0x10,
        SetupTransitionalTime = 0x20
    }
}
