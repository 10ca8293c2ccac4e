// Stand-in for the acquisition engine (Perception.ILO): enum of the link status of a remote probe.

namespace Perception.ILO.Engine
{
    public enum CtrlLinkStatus
    {
        Unknown,
        Offline,
        Bad,
        Good
    }
}
