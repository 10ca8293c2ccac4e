// Stand-in for the acquisition engine (Perception.ILO): the base of the engine's collections, 1-based like
// the engine's COM collections, safe to enumerate while the engine changes them.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public abstract class EngineCollection<T> : IEnumerable<T> where T : class
    {
        readonly List<T> m_Items = new List<T>();

        public int Count
        {
            get { lock (m_Items) return m_Items.Count; }
        }

        /// <summary>The item at a 1-based index, null outside 1..Count.</summary>
        public T this[int index]
        {
            get
            {
                lock (m_Items)
                    return index >= 1 && index <= m_Items.Count ? m_Items[index - 1] : null;
            }
        }

        internal bool Contains(T item)
        {
            lock (m_Items) return m_Items.Contains(item);
        }

        internal bool Add(T item)
        {
            lock (m_Items)
            {
                if (item == null || m_Items.Contains(item))
                    return false;
                m_Items.Add(item);
                return true;
            }
        }

        internal bool Remove(T item)
        {
            lock (m_Items) return m_Items.Remove(item);
        }

        internal List<T> ToList()
        {
            lock (m_Items) return new List<T>(m_Items);
        }

        public IEnumerator<T> GetEnumerator() => ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
