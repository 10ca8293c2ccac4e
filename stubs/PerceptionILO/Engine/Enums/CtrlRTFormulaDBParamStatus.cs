// Stand-in for the acquisition engine (Perception.ILO): enum of the status of a function parameter the engine checked.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBParamStatus
    {
        OK,
        ADJUSTED
    }
}
