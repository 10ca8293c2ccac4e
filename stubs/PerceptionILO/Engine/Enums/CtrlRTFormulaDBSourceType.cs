// Stand-in for the acquisition engine (Perception.ILO): enum of the kinds of input sources of a real-time formula node.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBSourceType
    {
        RTFORMULADB_SOURCE_INVALID,
        RTFORMULADB_SOURCE_PHYSICAL,
        RTFORMULADB_SOURCE_ANALOG,
        RTFORMULADB_SOURCE_CONSTANT
    }
}
