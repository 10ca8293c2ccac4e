// Stand-in for the acquisition engine (Perception.ILO): enum of the master-timebase setting items of a mainframe.

namespace Perception.ILO.Engine
{
    public enum CtrlMainFrameMasterTimebaseSettingItem
    {
        perfCtrlMainFrameMasterTimebaseSettingItemMasterSlaveStatus
    }
}
