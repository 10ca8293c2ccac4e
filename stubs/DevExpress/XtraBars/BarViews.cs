// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Turns a holder's links into tool-strip items: one view per link, and a separator before a link
	/// that begins a group. In the status bar the links aligned right go to the right end, in their order.
	/// </summary>
	internal static class BarViews
	{
		/// <summary>
		/// Runs an action once the current event is over (links often change from a click on one of
		/// them, whose view must not be disposed inside its own Click); at once when the control has no window.
		/// Not at all once the runtime shuts down: the finalizers of windows still open (a status bar's items)
		/// run then, when the window system may have gone.
		/// </summary>
		internal static void Defer(Control control, Action action)
		{
			if (Environment.HasShutdownStarted)
				return;
			if (control.IsHandleCreated && !control.IsDisposed)
				control.BeginInvoke((MethodInvoker)(() => { if (!control.IsDisposed) action(); }));
			else
				action();
		}

		internal static void Fill(ToolStripItemCollection target, BarItemLinkCollection links, BarViewKind kind)
		{
			ToolStripItem[] old = new ToolStripItem[target.Count];
			target.CopyTo(old, 0);
			target.Clear();
			foreach (ToolStripItem item in old)
				item.Dispose();

			// Items aligned right are laid out from the right edge, so those links are added last to first.
			List<BarItemLink> ordered = new List<BarItemLink>(links.Count);
			List<BarItemLink> right = new List<BarItemLink>();
			foreach (BarItemLink link in links)
			{
				link.ClearView();
				if (kind == BarViewKind.StatusBar && link.Item.Alignment == BarItemLinkAlignment.Right)
					right.Insert(0, link);
				else
					ordered.Add(link);
			}
			ordered.AddRange(right);

			foreach (BarItemLink link in ordered)
			{
				if (link.BeginGroup && target.Count > 0 && kind != BarViewKind.StatusBar)
				{
					ToolStripSeparator separator = new ToolStripSeparator();
					target.Add(separator);
					link.Separator = separator;
				}
				link.Item.AddViews(target, link, kind);
			}
		}
	}
}
