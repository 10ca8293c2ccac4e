namespace Perception.Controls.NavigatorTrees
{
    using System;
    using Perception.Controls.Search;

    /// <summary>
    /// A search hit that is a plain text, with the unique name it stands for (the text itself
    /// unless given) and its category. Hits sort by text, ignoring case.
    /// </summary>
    public class SearchControlResultString : ISearchControlResultObject, IComparable
    {
        private readonly string m_Text;

        public SearchControlResultString(string text, string category, string uniqueName, bool onTop)
        {
            m_Text = text ?? string.Empty;
            Category = category ?? string.Empty;
            UniqueName = uniqueName ?? m_Text;
            OnTop = onTop;
        }

        public SearchControlResultString(string text, string category, bool onTop)
            : this(text, category, text, onTop)
        {
        }

        public string UniqueName { get; }

        public string Category { get; }

        public bool OnTop { get; }

        public int CompareTo(object obj)
        {
            return string.Compare(m_Text, obj?.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        public override string ToString()
        {
            return m_Text;
        }
    }
}
