// Stand-in for the acquisition engine (Perception.ILO): the named properties of an engine data source (colour,
// number format, recording file), as the recording contracts offer them: by name or 1-based index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RecordingInterface;

namespace Perception.ILO.Engine
{
    internal class PropertyBag : IProperties
    {
        readonly List<Property> m_Items = new List<Property>();

        /// <summary>Raised after a property was added, changed or deleted.</summary>
        internal event Action Changed;

        internal void Set(string name, object value)
        {
            AddProperty(name, out IProperty property);
            property.Value = value;
        }

        public void AddProperty(string Name, out IProperty Result)
        {
            lock (m_Items)
            {
                var existing = m_Items.FirstOrDefault(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase));
                if (existing == null)
                {
                    existing = new Property(this, Name);
                    m_Items.Add(existing);
                }
                Result = existing;
            }
        }

        public IProperty this[object IndexOrName]
        {
            get
            {
                lock (m_Items)
                {
                    if (IndexOrName is string name)
                        return m_Items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                    int index = Convert.ToInt32(IndexOrName);
                    return index >= 1 && index <= m_Items.Count ? m_Items[index - 1] : null;
                }
            }
        }

        public int Count
        {
            get { lock (m_Items) return m_Items.Count; }
        }

        public Array Names
        {
            get { lock (m_Items) return m_Items.Select(p => p.Name).ToArray(); }
        }

        public IEnumerator GetEnumerator()
        {
            lock (m_Items) return m_Items.ToList().GetEnumerator();
        }

        void Delete(Property property)
        {
            lock (m_Items) m_Items.Remove(property);
            Changed?.Invoke();
        }

        int IndexOf(Property property)
        {
            lock (m_Items) return m_Items.IndexOf(property) + 1;
        }

        class Property : IProperty
        {
            readonly PropertyBag m_Bag;
            object m_Value;

            internal Property(PropertyBag bag, string name)
            {
                m_Bag = bag;
                Name = name;
            }

            public string Name { get; }

            public object Value
            {
                get => m_Value;
                set
                {
                    if (Equals(m_Value, value))
                        return;
                    m_Value = value;
                    m_Bag.Changed?.Invoke();
                }
            }

            public int Index => m_Bag.IndexOf(this);

            public void Delete() => m_Bag.Delete(this);
        }
    }
}
