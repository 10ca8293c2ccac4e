// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A context menu of links, shown at a screen point.
	/// </summary>
	public class PopupMenu : Component, BarLinksHolder, IBarLinkOwner
	{
		private ContextMenuStrip m_Menu;

		public PopupMenu()
		{
			ItemLinks = new BarItemLinkCollection(this);
		}

		public PopupMenu(BarManager manager) : this()
		{
			Manager = manager;
		}

		public PopupMenu(IContainer container) : this()
		{
			container?.Add(this);
		}

		public BarManager Manager { get; set; }

		public BarItemLinkCollection ItemLinks { get; private set; }

		public BarItemLink AddItem(BarItem item)
		{
			return ItemLinks.Add(item);
		}

		public virtual void RemoveLink(BarItemLink itemLink)
		{
			ItemLinks.Remove(itemLink);
		}

		public void ShowPopup(Point screenPoint)
		{
			if (m_Menu == null)
				m_Menu = new ContextMenuStrip();
			BarViews.Fill(m_Menu.Items, ItemLinks, BarViewKind.Menu);
			m_Menu.Show(screenPoint);
		}

		/// <summary>True while the menu is shown.</summary>
		internal bool Visible { get { return m_Menu != null && m_Menu.Visible; } }

		BarItem IBarLinkOwner.OwnerItem { get { return null; } }

		void IBarLinkOwner.OnLinksChanged()
		{
			if (Visible)
				BarViews.Defer(m_Menu, () => BarViews.Fill(m_Menu.Items, ItemLinks, BarViewKind.Menu));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_Menu != null)
			{
				foreach (BarItemLink link in ItemLinks)
					link.ClearView();
				m_Menu.Dispose();
				m_Menu = null;
			}
			base.Dispose(disposing);
		}
	}
}
