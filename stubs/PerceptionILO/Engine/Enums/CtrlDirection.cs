// Stand-in for the acquisition engine (Perception.ILO): enum of the edge or port of an external input.

namespace Perception.ILO.Engine
{
    public enum CtrlDirection
    {
        Rising,
        Falling,
        icDigitalIn,
        icDigitalOut,
        Trigger0Out
    }
}
