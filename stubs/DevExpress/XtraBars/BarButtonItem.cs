// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A button. With ButtonStyle DropDown and a popup menu as DropDownControl, its bar link is a
	/// split button whose arrow opens the popup's links.
	/// </summary>
	public class BarButtonItem : BarItem
	{
		public BarButtonItem()
		{
		}

		public BarButtonItem(BarManager manager, string caption)
		{
			Manager = manager;
			Caption = caption;
		}

		public BarButtonStyle ButtonStyle { get; set; }

		public PopupMenu DropDownControl { get; set; }

		internal override BarItemLink CreateLink(IBarLinkOwner owner)
		{
			return new BarButtonItemLink(this, owner);
		}

		internal override ToolStripItem CreateView(BarItemLink link, BarViewKind kind)
		{
			PopupMenu popup = ButtonStyle == BarButtonStyle.DropDown ? DropDownControl : null;
			if (popup == null)
				return base.CreateView(link, kind);

			ToolStripDropDownItem view;
			if (kind == BarViewKind.Menu || kind == BarViewKind.MenuBar)
			{
				view = new ToolStripMenuItem();
			}
			else
			{
				ToolStripSplitButton split = new ToolStripSplitButton();
				split.ButtonClick += (sender, e) => OnLinkClick(link);
				view = split;
			}
			BarSubItem.AttachDropDown(view, () => popup.ItemLinks, null);
			return view;
		}
	}
}
