using System.Collections;
using System.Collections.Generic;

namespace Perception.FormulaDatabase
{
    public delegate void LinesChangedEvent(int startLine, int endLine);

    /// <summary>
    /// The lines of the post-processing formula list, 1-based. Inserting and deleting lines
    /// renumbers the lines after them; LinesChanged reports the lines that changed unless events
    /// are suppressed.
    /// </summary>
    public class Formulas : IEnumerable<Formula>
    {
        readonly List<Formula> m_Lines = new List<Formula>();
        bool m_Suppressed;

        public event LinesChangedEvent LinesChanged;

        public int Count
        {
            get { return m_Lines.Count; }
        }

        /// <summary>The formula on the 1-based line; null outside the list.</summary>
        public Formula this[int line]
        {
            get { return line >= 1 && line <= m_Lines.Count ? m_Lines[line - 1] : null; }
        }

        /// <summary>Inserts count empty lines before the 1-based line (Count + 1 appends).</summary>
        public void Insert(int line, int count)
        {
            if (count <= 0)
                return;
            int index = System.Math.Max(0, System.Math.Min(line - 1, m_Lines.Count));
            for (int i = 0; i < count; i++)
                m_Lines.Insert(index + i, new Formula(this, 0));
            Renumber(index);
            FireLinesChanged(index + 1, m_Lines.Count);
        }

        /// <summary>Deletes count lines from the 1-based line on.</summary>
        public void Delete(int line, int count)
        {
            int index = line - 1;
            if (index < 0 || index >= m_Lines.Count || count <= 0)
                return;
            count = System.Math.Min(count, m_Lines.Count - index);
            int oldCount = m_Lines.Count;
            m_Lines.RemoveRange(index, count);
            Renumber(index);
            FireLinesChanged(line, oldCount);
        }

        public void Clear()
        {
            int oldCount = m_Lines.Count;
            m_Lines.Clear();
            if (oldCount > 0)
                FireLinesChanged(1, oldCount);
        }

        /// <summary>While suppressed, changes raise no events.</summary>
        public void SupressEvents(bool suppress)
        {
            m_Suppressed = suppress;
        }

        /// <summary>Reports every line as changed.</summary>
        public void FireAllLinesChanged()
        {
            if (!m_Suppressed)
                LinesChanged?.Invoke(1, m_Lines.Count);
        }

        internal void FireLinesChanged(int startLine, int endLine)
        {
            if (!m_Suppressed)
                LinesChanged?.Invoke(startLine, endLine);
        }

        void Renumber(int fromIndex)
        {
            for (int i = fromIndex; i < m_Lines.Count; i++)
                m_Lines[i].LineNumber = i + 1;
        }

        public IEnumerator<Formula> GetEnumerator()
        {
            return m_Lines.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
