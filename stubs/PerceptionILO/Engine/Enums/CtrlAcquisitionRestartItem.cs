// Stand-in for the acquisition engine (Perception.ILO): enum of the restart-setting items of a group.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionRestartItem
    {
        AUTO
    }
}
