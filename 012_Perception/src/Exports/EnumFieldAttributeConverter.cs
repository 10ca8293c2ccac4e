/*
 * Looks up an enum value's field by name and returns the attribute of the requested type that the
 * field carries; for any other target type it uses ordinary enum conversion.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Perception.Exports
{
    /// <summary>
    /// Converts an enum value to an attribute that its field carries (e.g. the
    /// ResourceDescriptionAttribute naming the resource that describes the value).
    /// </summary>
    internal class EnumFieldAttributeConverter : EnumConverter
    {
        public EnumFieldAttributeConverter(Type type)
            : base(type)
        {
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(Attribute).IsAssignableFrom(destinationType) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null && typeof(Attribute).IsAssignableFrom(destinationType))
            {
                // Enum.GetName gives null for a value with no named field, such as a combination
                // of flags; the empty name then finds no field, so the result is null.
                FieldInfo field = EnumType.GetField(Enum.GetName(EnumType, value) ?? string.Empty);
                // Null also when the field lacks that attribute.
                return field == null ? null : Attribute.GetCustomAttribute(field, destinationType);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
