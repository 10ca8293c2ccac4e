// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// The item that was clicked and the link it was clicked through (none for a click by code on an
	/// unlinked item).
	/// </summary>
	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link)
		{
			Item = item;
			Link = link;
		}

		public BarItem Item { get; private set; }
		public BarItemLink Link { get; private set; }
	}
}
