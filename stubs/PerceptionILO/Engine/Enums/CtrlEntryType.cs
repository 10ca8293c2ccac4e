// Stand-in for the acquisition engine (Perception.ILO): enum of how a setting is entered.

namespace Perception.ILO.Engine
{
    public enum CtrlEntryType
    {
        CtrlEntryType_Value,
        CtrlEntryTypeList,
        CtrlEntryTypeListInteger,
        CtrlEntryTypeComboBox,
        CtrlEntryType_SelectOnly,
        CtrlEntryType_SelectAndValue,
        CTRL_ENTRY_TYPE_MIN2_MAX_LIST,
        CTRL_ENTRY_TYPE_LIST_MAXFIXED
    }
}
