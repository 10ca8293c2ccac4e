// Stand-in for the acquisition engine (Perception.ILO): enum of the external power status of a probe.

namespace Perception.ILO.Engine
{
    public enum CtrlBatExternalPowerStatus
    {
        Unknown,
        Present,
        Absent
    }
}
