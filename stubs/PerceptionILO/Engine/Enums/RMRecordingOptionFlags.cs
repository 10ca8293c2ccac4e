// Stand-in for the acquisition engine (Perception.ILO): enum of the recording options of the recording manager.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum RMRecordingOptionFlags
    {
        RM_OPTION_NONE = 0,
        RM_OPTION_SINGLEFILE = 1,
        RM_OPTION_SPLITRECORDINGS = 2,
        RM_OPTION_USEROLLOVER = 4,
        RM_OPTION_STOREOFFATSTART = 8,
        RM_OPTION_STORESETTINGSINVWB = 0x10
    }
}
