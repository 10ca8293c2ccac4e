// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// The link of a button or check item.
	/// </summary>
	public class BarBaseButtonItemLink : BarItemLink
	{
		internal BarBaseButtonItemLink(BarItem item, IBarLinkOwner owner) : base(item, owner)
		{
		}
	}
}
