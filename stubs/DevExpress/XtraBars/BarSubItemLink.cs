// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// The link of a sub-menu item; its visible links are all the sub-menu's links, hidden ones too.
	/// </summary>
	public class BarSubItemLink : BarItemLink
	{
		internal BarSubItemLink(BarSubItem item, IBarLinkOwner owner) : base(item, owner)
		{
		}

		public new BarSubItem Item { get { return (BarSubItem)base.Item; } }

		public BarItemLinkReadOnlyCollection VisibleLinks { get { return new BarItemLinkReadOnlyCollection(Item.ItemLinks.m_Links); } }
	}
}
