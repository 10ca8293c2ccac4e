namespace Perception.Core.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// Reading of serialized values that may be missing (older files) or stored as another type
    /// than the one read now (an enum stored as its number, a number as text, ...).
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// The stored value of that name as a T, or the default when there is none or it cannot
        /// be turned into a T.
        /// </summary>
        public static T GetValue<T>(SerializationInfo info, string name, T defaultValue)
        {
            bool found;
            return TryGetValue(info, name, defaultValue, out found);
        }

        /// <summary>
        /// As GetValue; found tells whether the value was stored and could be read.
        /// </summary>
        public static T TryGetValue<T>(SerializationInfo info, string name, T defaultValue, out bool found)
        {
            found = false;
            if (info == null || name == null)
            {
                return defaultValue;
            }
            SerializationInfoEnumerator entries = info.GetEnumerator();
            while (entries.MoveNext())
            {
                if (entries.Name == name)
                {
                    T value;
                    if (TryConvert(entries.Value, out value))
                    {
                        found = true;
                        return value;
                    }
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Stores a dictionary as two arrays, NAME.Keys and NAME.Values.
        /// </summary>
        public static void AddValue<TKey, TValue>(SerializationInfo info, string name, IDictionary<TKey, TValue> dictionary)
        {
            TKey[] keys = new TKey[dictionary == null ? 0 : dictionary.Count];
            TValue[] values = new TValue[keys.Length];
            if (dictionary != null)
            {
                dictionary.Keys.CopyTo(keys, 0);
                dictionary.Values.CopyTo(values, 0);
            }
            info.AddValue(name + ".Keys", keys);
            info.AddValue(name + ".Values", values);
        }

        /// <summary>
        /// The dictionary stored with AddValue; empty when there is none.
        /// </summary>
        public static Dictionary<TKey, TValue> GetValue<TKey, TValue>(SerializationInfo info, string name)
        {
            TKey[] keys = GetValue<TKey[]>(info, name + ".Keys", null);
            TValue[] values = GetValue<TValue[]>(info, name + ".Values", null);
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            if (keys != null && values != null)
            {
                for (int i = 0; i < keys.Length && i < values.Length; i++)
                {
                    dictionary[keys[i]] = values[i];
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Turns a stored value into a T: as it is, an enum from its number or name, a nullable
        /// from its value, or a convertible value (numbers, text, booleans) through the invariant
        /// culture.
        /// </summary>
        public static bool TryConvert<T>(object stored, out T value)
        {
            value = default(T);
            if (stored is T)
            {
                value = (T)stored;
                return true;
            }
            if (stored == null)
            {
                // Only a reference or nullable type can be null.
                return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                object converted;
                if (target.IsEnum)
                {
                    string text = stored as string;
                    converted = text != null ? Enum.Parse(target, text, true) : Enum.ToObject(target, Convert.ChangeType(stored, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
                }
                else if (target == typeof(string))
                {
                    converted = Convert.ToString(stored, CultureInfo.InvariantCulture);
                }
                else if (stored is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    converted = Convert.ChangeType(stored, target, CultureInfo.InvariantCulture);
                }
                else
                {
                    return false;
                }
                value = (T)converted;
                return true;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
