// Stand-in for the acquisition engine (Perception.ILO): the base of the engine's setup objects, which raise
// PropertyChanged with the name of each property that changes, and are saved as XML attributes (one per
// property) in the engine's settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Perception.ILO.Engine.Setup
{
    internal abstract class NotifyingObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            Notify(name);
        }

        internal void Notify(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>The named properties as the attributes of an element.</summary>
        internal XElement ToXml(string element, params string[] properties) =>
            new XElement(element, properties.Select(n => new XAttribute(n, Convert.ToString(GetType().GetProperty(n).GetValue(this), CultureInfo.InvariantCulture))));

        /// <summary>Sets the properties an element of ToXml names; attributes of unknown properties are skipped.</summary>
        internal void FromXml(XElement element)
        {
            foreach (var attribute in element?.Attributes() ?? Enumerable.Empty<XAttribute>())
            {
                var property = GetType().GetProperty(attribute.Name.LocalName);
                if (property != null && property.CanWrite)
                    property.SetValue(this, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
        }
    }
}
