// Stand-in for the acquisition engine (Perception.ILO): enum of the PTP accurate-clock status of a mainframe.

namespace Perception.ILO.Engine
{
    public enum CtrlPtpAccurateClockStatus
    {
        perfCtrlPtpAccurateClockStatusUnknown,
        perfCtrlPtpAccurateClockStatusAccurate,
        perfCtrlPtpAccurateClockStatusNotAccurate
    }
}
