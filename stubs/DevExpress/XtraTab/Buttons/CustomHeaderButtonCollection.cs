// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTab), written from the Perception callers on plain WinForms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraTab.Buttons
{
	/// <summary>
	/// The custom buttons of a tab header, in the order they show.
	/// </summary>
	public class CustomHeaderButtonCollection : IEnumerable
	{
		private readonly List<CustomHeaderButton> m_Buttons = new List<CustomHeaderButton>();

		public void Add(CustomHeaderButton button)
		{
			m_Buttons.Add(button);
			Changed?.Invoke(this, EventArgs.Empty);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Buttons.GetEnumerator();
		}

		internal event EventHandler Changed;
	}
}
