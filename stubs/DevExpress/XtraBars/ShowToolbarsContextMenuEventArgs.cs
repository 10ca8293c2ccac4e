// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Raised when a bar is right-clicked: the bar, and the links of the context menu about to show.
	/// The menu shows only when a handler put links into it.
	/// </summary>
	public class ShowToolbarsContextMenuEventArgs : EventArgs
	{
		public ShowToolbarsContextMenuEventArgs(Bar bar, BarItemLinkCollection itemLinks)
		{
			Bar = bar;
			ItemLinks = itemLinks;
		}

		public Bar Bar { get; private set; }
		public BarItemLinkCollection ItemLinks { get; private set; }
	}
}
