// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The bar dock controls of a manager. A control added without a Dock takes the edge the designer
	/// adds them in: top, bottom, left, right.
	/// </summary>
	public class BarDockControls : IEnumerable
	{
		private static readonly BarDockStyle[] s_DesignerOrder = { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right };
		private readonly BarManager m_Manager;
		private readonly List<BarDockControl> m_Controls = new List<BarDockControl>();

		internal BarDockControls(BarManager manager)
		{
			m_Manager = manager;
		}

		public void Add(BarDockControl control)
		{
			if (m_Controls.Contains(control))
				return;
			if (control.Dock == DockStyle.None && m_Controls.Count < s_DesignerOrder.Length)
				control.DockStyle = s_DesignerOrder[m_Controls.Count];
			m_Controls.Add(control);
			control.Manager = m_Manager;
			m_Manager.LayoutBars();
		}

		public IEnumerator GetEnumerator()
		{
			return m_Controls.GetEnumerator();
		}
	}
}
