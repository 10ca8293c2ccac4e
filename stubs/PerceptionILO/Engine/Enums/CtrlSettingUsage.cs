// Stand-in for the acquisition engine (Perception.ILO): enum of when a setting may be written (and its scope).

namespace Perception.ILO.Engine
{
    public enum CtrlSettingUsage
    {
        aquUndefined,
        aquReadOnly,
        CtrlSettingUsage_NotVisible,
        CtrlSettingUsage_Idle,
        CtrlSettingUsage_RealTime,
        CtrlSettingUsage_Idle_RealTime_Storage,
        Device,
        Project,
        User
    }
}
