// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A sub-menu. Each time it opens it raises Popup (and GetItemData the first time), then draws
	/// its links as they are at that moment; CloseUp follows when it closes.
	/// </summary>
	public class BarSubItem : BarItem, BarLinksHolder, IBarLinkOwner
	{
		private bool m_DataRequested;

		private BarSubItem()
		{
			ItemLinks = new BarItemLinkCollection(this);
			LinksPersistInfo = new LinksInfo(ItemLinks);
		}

		public BarSubItem(BarManager manager, string caption) : this(manager, caption, -1, null)
		{
		}

		public BarSubItem(BarManager manager, string caption, BarItem[] items) : this(manager, caption, -1, items)
		{
		}

		public BarSubItem(BarManager manager, string caption, int imageIndex) : this(manager, caption, imageIndex, null)
		{
		}

		public BarSubItem(BarManager manager, string caption, int imageIndex, BarItem[] items) : this()
		{
			Manager = manager;
			Caption = caption;
			ImageIndex = imageIndex;
			if (items != null)
			{
				foreach (BarItem item in items)
					ItemLinks.Add(item);
			}
		}

		public BarItemLinkCollection ItemLinks { get; private set; }

		public LinksInfo LinksPersistInfo { get; private set; }

		public event EventHandler GetItemData;
		public event EventHandler Popup;
		public event EventHandler CloseUp;

		public virtual void RemoveLink(BarItemLink itemLink)
		{
			ItemLinks.Remove(itemLink);
		}

		BarItem IBarLinkOwner.OwnerItem { get { return this; } }

		void IBarLinkOwner.OnLinksChanged()
		{
			// An open sub-menu is drawn again; a closed one is drawn when it next opens.
			foreach (BarItemLink link in Links)
			{
				ToolStripDropDownItem view = link.View as ToolStripDropDownItem;
				if (view != null && view.DropDown.Visible)
					BarViews.Defer(view.DropDown, () => FillDropDown(view, ItemLinks));
			}
		}

		internal override BarItemLink CreateLink(IBarLinkOwner owner)
		{
			return new BarSubItemLink(this, owner);
		}

		internal override ToolStripItem CreateView(BarItemLink link, BarViewKind kind)
		{
			ToolStripDropDownItem view = (kind == BarViewKind.Menu || kind == BarViewKind.MenuBar)
				? (ToolStripDropDownItem)new ToolStripMenuItem()
				: new ToolStripDropDownButton();
			AttachDropDown(view, () => ItemLinks, this);
			return view;
		}

		internal void OnOpening()
		{
			if (!m_DataRequested)
			{
				m_DataRequested = true;
				GetItemData?.Invoke(this, EventArgs.Empty);
			}
			Popup?.Invoke(this, EventArgs.Empty);
		}

		internal void OnClosed()
		{
			CloseUp?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Makes a view open the given links as its drop-down; the sub-menu item, when given, raises
		/// its events around it. A hidden placeholder keeps a view with no links yet openable.
		/// </summary>
		internal static void AttachDropDown(ToolStripDropDownItem view, Func<BarItemLinkCollection> links, BarSubItem subItem)
		{
			view.DropDownItems.Add(new ToolStripMenuItem { Available = false });
			view.DropDownOpening += (sender, e) =>
			{
				subItem?.OnOpening();
				FillDropDown(view, links());
			};
			view.DropDownClosed += (sender, e) => subItem?.OnClosed();
		}

		private static void FillDropDown(ToolStripDropDownItem view, BarItemLinkCollection links)
		{
			BarViews.Fill(view.DropDownItems, links, BarViewKind.Menu);
			if (view.DropDownItems.Count == 0)
				view.DropDownItems.Add(new ToolStripMenuItem { Available = false });
		}
	}
}
