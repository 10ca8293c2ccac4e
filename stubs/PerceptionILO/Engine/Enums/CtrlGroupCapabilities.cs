// Stand-in for the acquisition engine (Perception.ILO): enum of the capability items of a group.

namespace Perception.ILO.Engine
{
    public enum CtrlGroupCapabilities
    {
        CTRL_GROUP_CAPABILITIES_SAMPLINGRATE = 501,
        CTRL_GROUP_CAPABILITIES_INPUTRANGE = 502,
        CTRL_GROUP_CAPABILITIES_OUTPUTRANGE = 504
    }
}
