// Stand-in for the acquisition engine (Perception.ILO): enum of the kinds of sources a mainframe offers to real-time formulas (flags for queries).
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum RTFSourceType
    {
        SOURCE_TYPE_UNKNOWN = 0,
        InstrumentChannel = 1,
        Formula = 2,
        Constant = 4
    }
}
