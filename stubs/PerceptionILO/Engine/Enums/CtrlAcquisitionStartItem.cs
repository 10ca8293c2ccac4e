// Stand-in for the acquisition engine (Perception.ILO): enum of the start-setting items of a group.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionStartItem
    {
        AUTO
    }
}
