// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// One appearance of an item in a bar, sub-menu or popup menu. A link shows while it is Visible
	/// and its item's Visibility is not Never; the link draws itself as a tool-strip item (its view).
	/// </summary>
	public class BarItemLink
	{
		private bool m_Visible = true;
		private LinkPersistInfo m_PersistInfo;

		internal BarItemLink(BarItem item, IBarLinkOwner owner)
		{
			Item = item;
			Owner = owner;
		}

		public BarItem Item { get; private set; }

		public int ItemId { get { return Item.Id; } }

		public string Caption { get { return Item.Caption; } }

		/// <summary>The sub-menu item these links belong to; null in a bar or popup menu.</summary>
		public BarItem OwnerItem { get { return Owner.OwnerItem; } }

		public bool BeginGroup { get; internal set; }

		public bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; UpdateView(); }
		}

		public SuperToolTip GetSuperTip()
		{
			return Item.SuperTip;
		}

		internal IBarLinkOwner Owner { get; private set; }

		internal BarManager Manager { get { return Owner.Manager ?? Item.Manager; } }

		internal bool IsShown { get { return m_Visible && Item.Visibility != BarItemVisibility.Never; } }

		internal LinkPersistInfo PersistInfo
		{
			get
			{
				if (m_PersistInfo == null)
					m_PersistInfo = new LinkPersistInfo(Item, BeginGroup) { Link = this };
				return m_PersistInfo;
			}
			set { m_PersistInfo = value; }
		}

		internal ToolStripItem View { get; private set; }
		internal ToolStripSeparator Separator { get; set; }
		internal BarViewKind Kind { get; private set; }

		internal void SetView(ToolStripItem view, BarViewKind kind)
		{
			View = view;
			Kind = kind;
			UpdateView();
		}

		internal void ClearView()
		{
			View = null;
			Separator = null;
		}

		internal void UpdateView()
		{
			if (Separator != null)
				Separator.Available = IsShown;
			if (View != null)
				Item.UpdateView(View, this, Kind);
		}
	}
}
