// Stand-in for the acquisition engine (Perception.ILO): enum of whether an entry of a setting's value list is selectable.

namespace Perception.ILO.Engine
{
    public enum CtrlEntryEnabled
    {
        CTRL_ENTRY_DISABLED,
        CTRL_ENTRY_ENABLED
    }
}
