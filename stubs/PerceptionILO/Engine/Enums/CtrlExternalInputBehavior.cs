// Stand-in for the acquisition engine (Perception.ILO): enum of how an external input reacts.

namespace Perception.ILO.Engine
{
    public enum CtrlExternalInputBehavior
    {
        Both,
        icPositiveEdge,
        icNegativeEdge
    }
}
