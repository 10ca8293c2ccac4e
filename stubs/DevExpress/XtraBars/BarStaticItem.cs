// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A text (and glyph) that shows in a bar; in the status bar it is a status label.
	/// </summary>
	public class BarStaticItem : BarItem
	{
		internal override ToolStripItem CreateView(BarItemLink link, BarViewKind kind)
		{
			ToolStripItem view = kind == BarViewKind.StatusBar ? new ToolStripStatusLabel() : new ToolStripLabel();
			view.Click += (sender, e) => OnLinkClick(link);
			return view;
		}
	}
}
