// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The bars of a manager. A bar added here belongs to the manager and shows; one taken out no longer shows.
	/// </summary>
	public class Bars : IEnumerable
	{
		private readonly BarManager m_Manager;
		private readonly List<Bar> m_Bars = new List<Bar>();

		internal Bars(BarManager manager)
		{
			m_Manager = manager;
		}

		public int Count { get { return m_Bars.Count; } }

		public Bar this[int index] { get { return m_Bars[index]; } }

		public int Add(Bar bar)
		{
			if (!m_Bars.Contains(bar))
			{
				bar.Manager?.Bars.Remove(bar);
				m_Bars.Add(bar);
				bar.SetManager(m_Manager);
				m_Manager.LayoutBars();
			}
			return m_Bars.IndexOf(bar);
		}

		public void AddRange(Bar[] bars)
		{
			foreach (Bar bar in bars)
				Add(bar);
		}

		public void Remove(Bar bar)
		{
			int index = m_Bars.IndexOf(bar);
			if (index >= 0)
				RemoveAt(index);
		}

		public void RemoveAt(int index)
		{
			Bar bar = m_Bars[index];
			m_Bars.RemoveAt(index);
			bar.SetManager(null);
			m_Manager.LayoutBars();
		}

		public int IndexOf(Bar bar)
		{
			return m_Bars.IndexOf(bar);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Bars.GetEnumerator();
		}

		internal List<Bar> ToList()
		{
			return new List<Bar>(m_Bars);
		}
	}
}
