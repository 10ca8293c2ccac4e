// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
using System;

namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// The caption buttons of a dock panel.
	/// </summary>
	public class DockPanelOptions
	{
		private readonly Action m_Changed;
		private bool m_ShowCloseButton = true;
		private bool m_ShowMaximizeButton = true;

		internal DockPanelOptions(Action changed)
		{
			m_Changed = changed;
		}

		public bool ShowCloseButton
		{
			get { return m_ShowCloseButton; }
			set { m_ShowCloseButton = value; m_Changed(); }
		}

		public bool ShowMaximizeButton
		{
			get { return m_ShowMaximizeButton; }
			set { m_ShowMaximizeButton = value; m_Changed(); }
		}
	}
}
