// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// The choices of a combo box editor.
	/// </summary>
	public class ComboBoxItemCollection : IEnumerable
	{
		private readonly List<object> m_Items = new List<object>();

		public int Count { get { return m_Items.Count; } }

		public object this[int index] { get { return m_Items[index]; } }

		public int Add(object item)
		{
			m_Items.Add(item);
			return m_Items.Count - 1;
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
