// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// What holds item links: a bar, a sub-menu item or a popup menu.
	/// </summary>
	public interface BarLinksHolder
	{
		BarItemLinkCollection ItemLinks { get; }

		void RemoveLink(BarItemLink itemLink);
	}
}
