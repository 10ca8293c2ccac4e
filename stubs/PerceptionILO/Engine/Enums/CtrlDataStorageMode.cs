// Stand-in for the acquisition engine (Perception.ILO): enum of the data storage modes of the acquisition setup (bits 0x100 ring buffer, 0x200 infinite frames).
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlDataStorageMode
    {
        Continuous = 1,
        FastSweep = 2,
        Dual = 4,
        SwitchableASAP = 8,
        ContinuousManual = 0x10,
        Spread = 0x20,
        RingBufferStorage = 0x100,
        InfiniteFramesStorage = 0x200,
        MultipleSweeps = 0x240,
        ContinuousRecordingSlowSweeps = 0x101
    }
}
