// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.Utils
{
	/// <summary>
	/// The lines of a <see cref="SuperToolTip"/>.
	/// </summary>
	public class ToolTipItemCollection : IEnumerable
	{
		private readonly List<ToolTipItem> m_Items = new List<ToolTipItem>();

		public ToolTipItem this[int index] { get { return m_Items[index]; } }

		public ToolTipItem Add(string text)
		{
			ToolTipItem item = new ToolTipItem { Text = text };
			m_Items.Add(item);
			return item;
		}

		public void Clear()
		{
			m_Items.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}
}
