/*
 * Holds the value rules a driver reports for one setting, filled either at once by the full
 * constructor or property by property. GetCapabilities hands them out typed: the bounds, the step
 * and each entry of the value list pass through one conversion helper that takes enums by their
 * number first.
 */
using System;
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// What values a setting takes: its type, usage, range and step, and the list of values with
    /// which of them are enabled. Key is the setting's item in its settings block.
    /// </summary>
    public class Capabilities
    {
        public Capabilities(int key)
        {
            Key = key;
        }

        public Capabilities(int key, PlazaSettingType type, PlazaSettingUsage usage, object lowerBound, object upperBound, object stepSize,
            PlazaEntryType entryType, Array valueList, PlazaEntryEnabled[] valueListItemEnabled)
            : this(key)
        {
            Type = type;
            Usage = usage;
            LowerBound = lowerBound;
            UpperBound = upperBound;
            StepSize = stepSize;
            EntryType = entryType;
            ValueList = valueList;
            ValueListItemEnabled = valueListItemEnabled;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public int Key { get; private set; }

        public PlazaSettingType Type { get; set; }

        public PlazaSettingUsage Usage { get; set; }

        public object LowerBound { get; set; }

        public object UpperBound { get; set; }

        public object StepSize { get; set; }

        public PlazaEntryType EntryType { get; set; }

        public Array ValueList { get; set; }

        public PlazaEntryEnabled[] ValueListItemEnabled { get; set; }

        /// <summary>
        /// The capabilities with bounds, step and values converted to T (enum values by number).
        /// </summary>
        public void GetCapabilities<T>(out PlazaSettingType type, out PlazaSettingUsage usage, out T lower, out T upper, out T stepSize,
            out PlazaEntryType entryType, out T[] valueList, out PlazaEntryEnabled[] valueListItemEnabled)
        {
            type = Type;
            usage = Usage;
            lower = Convert<T>(LowerBound);
            upper = Convert<T>(UpperBound);
            stepSize = Convert<T>(StepSize);
            entryType = EntryType;
            // Stays null when no value list was given, rather than becoming an empty array.
            valueList = null;
            if (ValueList != null)
            {
                valueList = new T[ValueList.Length];
                for (int i = 0; i < valueList.Length; i++)
                    valueList[i] = Convert<T>(ValueList.GetValue(i));
            }
            // The same array is handed out, so changes the caller makes to it show here too.
            valueListItemEnabled = ValueListItemEnabled;
        }

        static T Convert<T>(object value)
        {
            // Null becomes default(T), e.g. 0 for int, so an unset bound reads as zero.
            if (value == null)
                return default(T);
            // Enums are taken by their number first, so an enum value numbered 3 asked for as
            // double gives 3.0.
            if (value is Enum)
                value = System.Convert.ToInt64(value);
            // The invariant culture makes a string bound such as "0.5" convert the same under any
            // locale; a value that cannot be converted to T throws.
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
