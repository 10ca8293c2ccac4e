// Stand-in for the acquisition engine (Perception.ILO): enum of which sample rates of a timebase group are stored.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlRateStorageSelection
    {
        None = 0,
        StorageSampleRate = 1,
        StorageReducedRate = 2
    }
}
