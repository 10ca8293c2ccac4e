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

		public void Add(object item)
		{
			m_Items.Add(item);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}
}
