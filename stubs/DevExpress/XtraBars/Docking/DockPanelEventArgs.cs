// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
using System;

namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// An event about one dock panel.
	/// </summary>
	public class DockPanelEventArgs : EventArgs
	{
		public DockPanelEventArgs(DockPanel panel)
		{
			Panel = panel;
		}

		public DockPanel Panel { get; private set; }
	}
}
