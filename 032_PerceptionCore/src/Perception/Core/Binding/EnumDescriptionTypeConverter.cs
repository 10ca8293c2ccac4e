namespace Perception.Core.Binding
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// Turns the members of an enum into their display text: the Description of the member's
    /// DescriptionAttribute (LocalizedDescriptionAttribute reads it from resources), else the
    /// member's name. Also a TypeConverter, for property grids and bindings.
    /// </summary>
    public class EnumDescriptionTypeConverter<T> : EnumConverter where T : struct
    {
        public EnumDescriptionTypeConverter()
            : base(typeof(T))
        {
        }

        /// <summary>
        /// The display text of the value.
        /// </summary>
        public string Convert(T value)
        {
            string name = Enum.GetName(typeof(T), value);
            if (name == null)
            {
                return value.ToString();
            }
            FieldInfo field = typeof(T).GetField(name);
            DescriptionAttribute description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null || string.IsNullOrEmpty(description.Description) ? name : description.Description;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
            {
                return Convert((T)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                foreach (T member in (T[])Enum.GetValues(typeof(T)))
                {
                    if (Convert(member) == text)
                    {
                        return member;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
