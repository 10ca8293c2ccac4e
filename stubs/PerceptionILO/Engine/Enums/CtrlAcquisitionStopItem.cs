// Stand-in for the acquisition engine (Perception.ILO): enum of the stop-setting items of a group.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionStopItem
    {
        AUTO
    }
}
