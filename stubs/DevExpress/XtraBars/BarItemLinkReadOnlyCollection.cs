// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A list of links to read.
	/// </summary>
	public class BarItemLinkReadOnlyCollection : IEnumerable
	{
		internal readonly List<BarItemLink> m_Links = new List<BarItemLink>();

		internal BarItemLinkReadOnlyCollection()
		{
		}

		internal BarItemLinkReadOnlyCollection(IEnumerable<BarItemLink> links)
		{
			m_Links.AddRange(links);
		}

		public int Count { get { return m_Links.Count; } }

		public BarItemLink this[int index] { get { return m_Links[index]; } }

		public IEnumerator GetEnumerator()
		{
			return m_Links.GetEnumerator();
		}
	}
}
