// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTab), written from the Perception callers on plain WinForms.
using System;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraTab.Buttons
{
	/// <summary>
	/// A button of one's own in a tab header; it raises Click when pressed.
	/// </summary>
	public class CustomHeaderButton
	{
		private bool m_Enabled = true;

		public CustomHeaderButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; private set; }

		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; Changed?.Invoke(this, EventArgs.Empty); }
		}

		public event EventHandler Click;

		internal void PerformClick()
		{
			if (m_Enabled)
				Click?.Invoke(this, EventArgs.Empty);
		}

		internal event EventHandler Changed;
	}
}
