// Stand-in for the acquisition engine (Perception.ILO): enum of the power status of a current transformer.

namespace Perception.ILO.Engine
{
    public enum CtrlCTPowerStatus
    {
        CTUnknown,
        CTOk,
        CTnotOk
    }
}
