// Stand-in for the acquisition engine (Perception.ILO): enum of when a setting may be written (and its scope).
// 0 sets no limit: a setting writable in every state (idle, real time, storing) has the value of aquUndefined.

namespace Perception.ILO.Engine
{
    public enum CtrlSettingUsage
    {
        aquUndefined,
        CtrlSettingUsage_Idle_RealTime_Storage = aquUndefined,
        aquReadOnly,
        CtrlSettingUsage_NotVisible,
        CtrlSettingUsage_Idle,
        CtrlSettingUsage_RealTime,
        Device,
        Project,
        User
    }
}
