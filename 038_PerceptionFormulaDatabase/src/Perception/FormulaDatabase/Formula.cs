/*
 * Holds one formula line's name, expression and units as strings that are never null, and reports
 * each real change to the owning Formulas as a change of that single line, which passes it on to
 * LinesChanged unless events are suppressed.
 */
namespace Perception.FormulaDatabase
{
    /// <summary>
    /// One line of the post-processing formula list: a name, its expression and units.
    /// </summary>
    public class Formula
    {
        readonly Formulas m_Owner;
        string m_Name = string.Empty;
        string m_Expression = string.Empty;
        string m_Units = string.Empty;

        internal Formula(Formulas owner, int lineNumber)
        {
            m_Owner = owner;
            LineNumber = lineNumber;
        }

        /// <summary>1-based line of the formula in its list.</summary>
        public int LineNumber { get; internal set; }

        public string Name
        {
            get { return m_Name; }
            set { Set(ref m_Name, value); }
        }

        public string Expression
        {
            get { return m_Expression; }
            set { Set(ref m_Expression, value); }
        }

        public string Units
        {
            get { return m_Units; }
            set { Set(ref m_Units, value); }
        }

        /// <summary>
        /// Null is stored as empty, so setting null on an empty field reports nothing; with no
        /// owner, the change is kept but not reported.
        /// </summary>
        void Set(ref string field, string value)
        {
            value = value ?? string.Empty;
            if (field == value)
                return;
            field = value;
            m_Owner?.FireLinesChanged(LineNumber, LineNumber);
        }
    }
}
