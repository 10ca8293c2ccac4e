// Stand-in for the acquisition engine (Perception.ILO): enum of the value type of a setting.

namespace Perception.ILO.Engine
{
    public enum CtrlSettingType
    {
        CtrlSettingType_Unknown,
        CtrlSettingType_Int,
        CtrlSettingType_Float,
        CtrlSettingType_String,
        CtrlSettingType_Bool
    }
}
