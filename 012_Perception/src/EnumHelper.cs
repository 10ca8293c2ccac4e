/*
 * Static helpers for an enum type parameter. TryGetEnumValue converts a raw value to a defined
 * member of T. IsFlagSet tests bits by widening both values to long or ulong, depending on whether
 * the enum's underlying type is signed or unsigned. Both return false when T is not an enum.
 */
using System;

namespace Perception
{
    abstract class EnumHelper<T>
    {
        /// <summary>
        /// Underlying types grouped by sign, so IsFlagSet can widen signed values to long and
        /// unsigned values to ulong without overflow.
        /// </summary>
        static Type[] m_TypesSigned = new Type[] { typeof(sbyte), typeof(short), typeof(int), typeof(long) };
        static Type[] m_TypesUnsigned = new Type[] { typeof(byte), typeof(ushort), typeof(uint), typeof(ulong) };

        /// <summary>
        /// Succeeds only when Value is defined in T. The value is turned into text and parsed, so
        /// both a member name and a numeric value work. Parse failures return false and leave
        /// EnumValue unchanged.
        /// </summary>
        public static bool TryGetEnumValue(object Value, ref T EnumValue)
        {
            if (!typeof(T).IsEnum || !Enum.IsDefined(typeof(T), Value))
                return false;

            try
            {
                EnumValue = (T) Enum.Parse(typeof(T), Convert.ToString(Value));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when every bit of Flag is set in Value. For example, Value 0b0110 and Flag 0b0100
        /// give true, while Flag 0b0101 gives false. A zero Flag always gives true, and an
        /// underlying type in neither list gives false.
        /// </summary>
        public static bool IsFlagSet(T Value, T Flag)
        {
            if (!typeof(T).IsEnum)
                return false;

            Type t = Enum.GetUnderlyingType(typeof(T));
            if (Array.IndexOf<Type>(m_TypesSigned, t) >= 0)
            {
                long lValue = (long)Convert.ChangeType(Value, typeof(long));
                long lFlag = (long)Convert.ChangeType(Flag, typeof(long));

                return (lValue & lFlag) == lFlag;
            }
            else if (Array.IndexOf<Type>(m_TypesUnsigned, t) >= 0)
            {
                ulong lValue = (ulong)Convert.ChangeType(Value, typeof(ulong));
                ulong lFlag = (ulong)Convert.ChangeType(Flag, typeof(ulong));

                return (lValue & lFlag) == lFlag;
            }

            return false;
        }
    }
}
