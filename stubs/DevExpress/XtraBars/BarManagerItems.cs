// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The items of a manager. An item without an id gets the manager's next one (MaxItemId); an item
	/// taken out loses all its links.
	/// </summary>
	public class BarManagerItems : IEnumerable
	{
		private readonly BarManager m_Manager;
		private readonly List<BarItem> m_Items = new List<BarItem>();

		internal BarManagerItems(BarManager manager)
		{
			m_Manager = manager;
		}

		public void Add(BarItem item)
		{
			if (m_Items.Contains(item))
				return;
			item.Manager?.Items.Remove(item);
			m_Items.Add(item);
			item.SetManager(m_Manager);
			if (item.Id < 0)
				item.Id = m_Manager.MaxItemId++;
		}

		public void Remove(BarItem item)
		{
			if (item == null || !m_Items.Remove(item))
				return;
			item.RemoveAllLinks();
			item.SetManager(null);
		}

		/// <summary>The first item with the id, or null.</summary>
		public BarItem FindById(int id)
		{
			return m_Items.Find(item => item.Id == id);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		internal List<BarItem> ToList()
		{
			return new List<BarItem>(m_Items);
		}
	}
}
