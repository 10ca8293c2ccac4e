// Stand-in for the acquisition engine (Perception.ILO): enum of the progress flags of the Initializing event.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlAcquisitionSystemInitAction
    {
        csNone = 0,
        csInitFailed = 1,
        csWarning = 2,
        csInitializing = 4
    }
}
