// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTabbedMdi), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraTabbedMdi
{
	/// <summary>
	/// The tabs of a tabbed MDI manager in header order. Remove and Insert only reorder the tabs; the
	/// MDI children stay open.
	/// </summary>
	public class XtraMdiTabPageCollection : IEnumerable
	{
		private readonly XtraTabbedMdiManager m_Manager;
		internal readonly List<XtraMdiTabPage> m_Pages = new List<XtraMdiTabPage>();

		internal XtraMdiTabPageCollection(XtraTabbedMdiManager manager)
		{
			m_Manager = manager;
		}

		public int Count { get { return m_Pages.Count; } }

		public XtraMdiTabPage this[int index] { get { return m_Pages[index]; } }

		/// <summary>The tab of an MDI child, or null.</summary>
		public XtraMdiTabPage this[Form mdiChild] { get { return m_Pages.Find(page => page.MdiChild == mdiChild); } }

		public int IndexOf(XtraMdiTabPage page)
		{
			return m_Pages.IndexOf(page);
		}

		public void Remove(XtraMdiTabPage page)
		{
			if (m_Pages.Remove(page))
				m_Manager.RefreshHeader();
		}

		public void Insert(int index, XtraMdiTabPage page)
		{
			if (page == null || m_Pages.Contains(page))
				return;
			m_Pages.Insert(System.Math.Max(0, System.Math.Min(index, m_Pages.Count)), page);
			m_Manager.RefreshHeader();
		}

		public IEnumerator GetEnumerator()
		{
			return m_Pages.GetEnumerator();
		}
	}
}
