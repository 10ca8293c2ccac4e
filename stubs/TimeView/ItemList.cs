// Part of the TimeView stand-in: the 1-based collections of the object model, with an active item.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TimeView
{
    internal class ItemList<T> : IEnumerable where T : class
    {
        internal readonly List<T> Items = new List<T>();
        private readonly Func<T, string> m_Name;
        private T m_Active;

        internal ItemList(Func<T, string> name)
        {
            m_Name = name;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>By 1-based index or by name (case-insensitive); null when absent.</summary>
        internal T Get(object indexOrName)
        {
            string name = indexOrName as string;
            if (name != null)
                return Items.Find(i => string.Equals(m_Name(i), name, StringComparison.OrdinalIgnoreCase));
            int index = Convert.ToInt32(indexOrName);
            return index >= 1 && index <= Items.Count ? Items[index - 1] : null;
        }

        internal T Active
        {
            get { return m_Active != null && Items.Contains(m_Active) ? m_Active : (Items.Count > 0 ? Items[0] : null); }
            set { m_Active = value; }
        }

        internal int ActiveIndex
        {
            get { return Items.IndexOf(Active) + 1; }
            set { m_Active = Get(value); }
        }

        internal void Add(T item)
        {
            Items.Add(item);
            if (m_Active == null)
                m_Active = item;
        }

        internal void Remove(T item)
        {
            Items.Remove(item);
            if (ReferenceEquals(m_Active, item))
                m_Active = null;
        }

        public IEnumerator GetEnumerator()
        {
            return Items.ToArray().GetEnumerator();
        }
    }
}
