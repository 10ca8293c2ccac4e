// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// The holder side of a link collection: the manager its items join, the sub-menu item that owns
	/// the links (none for bars and popup menus), and the notice that the links changed.
	/// </summary>
	internal interface IBarLinkOwner
	{
		BarManager Manager { get; }

		BarItem OwnerItem { get; }

		void OnLinksChanged();
	}
}
