// Stand-in for the acquisition engine (Perception.ILO): the capabilities of one setting item: when it may be
// written, its value type, how it is entered, its bounds and its value list with the selectable entries.
using System;

namespace Perception.ILO.Engine
{
    public struct Capabilities
    {
        public CtrlSettingUsage SettingUsage;
        public CtrlSettingType SettingsType;
        public CtrlEntryType EntryType;
        public object LowerBound;
        public object UpperBound;
        public object StepSize;
        public Array ValueListItems;
        public Array ValueListItemsEnabled;

        /// <summary>A setting the item does not have: usage undefined, no bounds, no list.</summary>
        public static Capabilities NotSupported => new Capabilities();

        /// <summary>A yes/no setting that may be switched only while the acquisition is idle.</summary>
        public static Capabilities BoolSelectableWhenIdle => new Capabilities
        {
            SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle,
            SettingsType = CtrlSettingType.CtrlSettingType_Bool,
            EntryType = CtrlEntryType.CtrlEntryTypeList,
            LowerBound = false,
            UpperBound = true,
            ValueListItems = new object[] { false, true },
            ValueListItemsEnabled = new[] { CtrlEntryEnabled.CTRL_ENTRY_ENABLED, CtrlEntryEnabled.CTRL_ENTRY_ENABLED }
        };

        /// <summary>A list setting whose entries are all selectable.</summary>
        internal static Capabilities List(CtrlSettingUsage usage, CtrlSettingType type, Array items)
        {
            var enabled = new CtrlEntryEnabled[items.Length];
            for (int i = 0; i < enabled.Length; i++)
                enabled[i] = CtrlEntryEnabled.CTRL_ENTRY_ENABLED;
            return new Capabilities
            {
                SettingUsage = usage,
                SettingsType = type,
                EntryType = type == CtrlSettingType.CtrlSettingType_Int ? CtrlEntryType.CtrlEntryTypeListInteger : CtrlEntryType.CtrlEntryTypeList,
                LowerBound = items.Length > 0 ? items.GetValue(0) : null,
                UpperBound = items.Length > 0 ? items.GetValue(items.Length - 1) : null,
                ValueListItems = items,
                ValueListItemsEnabled = enabled
            };
        }

        /// <summary>
        /// True when the value list holds the value (compared as a number) and its entry is not disabled.
        /// </summary>
        public bool IsListItemAllowed(int value)
        {
            if (ValueListItems == null)
                return false;
            for (int i = ValueListItems.GetLowerBound(0); i <= ValueListItems.GetUpperBound(0); i++)
            {
                object item = ValueListItems.GetValue(i);
                if (item == null || Convert.ToInt64(item) != value)
                    continue;
                return ValueListItemsEnabled == null
                    || (CtrlEntryEnabled)ValueListItemsEnabled.GetValue(i) != CtrlEntryEnabled.CTRL_ENTRY_DISABLED;
            }
            return false;
        }
    }
}
