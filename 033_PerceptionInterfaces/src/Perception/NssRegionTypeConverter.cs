/*
 * Extends the standard enum conversion of NssRegion so a region can turn into its
 * NssRegionDescriptionAttribute, and such an attribute can turn back into a region. Both
 * directions work by reflection over the enum's public fields and the attribute placed on each.
 * Names and any other types are left to EnumConverter.
 */
namespace Perception
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using Perception.Interfaces.Attributes;

    /// <summary>
    /// Converts a single NssRegion to its NssRegionDescriptionAttribute, and an attribute back to the
    /// region with that storage (and stream, when the attribute names one); null when none matches.
    /// Names convert as for any enum.
    /// </summary>
    public class NssRegionTypeConverter : EnumConverter
    {
        public NssRegionTypeConverter()
            : base(typeof(NssRegion))
        {
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(NssRegionDescriptionAttribute) || base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(NssRegionDescriptionAttribute) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(NssRegionDescriptionAttribute))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            if (!(value is NssRegion))
            {
                // A value that is not an NssRegion, including null, gives null instead of going to
                // the base converter.
                return null;
            }

            // Only a single region has a field of its own; a combination has no description.
            FieldInfo field = typeof(NssRegion).GetField(Enum.GetName(typeof(NssRegion), value) ?? string.Empty);
            // A named region without the attribute also converts to null.
            return field == null ? null : (NssRegionDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(NssRegionDescriptionAttribute));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            NssRegionDescriptionAttribute wanted = value as NssRegionDescriptionAttribute;
            if (wanted == null)
            {
                // Strings and every other source type are left to EnumConverter.
                return base.ConvertFrom(context, culture, value);
            }

            // The first field found whose Store matches, ignoring case, wins; a wanted attribute
            // with an empty Stream matches on Store alone.
            foreach (FieldInfo field in typeof(NssRegion).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var description = (NssRegionDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(NssRegionDescriptionAttribute));
                if (description == null || !string.Equals(description.Store, wanted.Store, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(wanted.Stream) || string.Equals(description.Stream, wanted.Stream, StringComparison.OrdinalIgnoreCase))
                {
                    return field.GetValue(null);
                }
            }

            // Null when no field's attribute matches the store and stream.
            return null;
        }
    }
}
