// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// All panels of a dock manager, tab containers included, in the order they were made.
	/// </summary>
	public class DockPanelCollection : IEnumerable<DockPanel>
	{
		internal readonly List<DockPanel> m_Panels = new List<DockPanel>();

		internal DockPanelCollection()
		{
		}

		public int Count { get { return m_Panels.Count; } }

		public DockPanel this[int index] { get { return m_Panels[index]; } }

		public IEnumerator<DockPanel> GetEnumerator()
		{
			return m_Panels.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Panels.GetEnumerator();
		}
	}
}
