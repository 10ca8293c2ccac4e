// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// The link of a button item.
	/// </summary>
	public class BarButtonItemLink : BarBaseButtonItemLink
	{
		internal BarButtonItemLink(BarButtonItem item, IBarLinkOwner owner) : base(item, owner)
		{
		}

		public new BarButtonItem Item { get { return (BarButtonItem)base.Item; } }
	}
}
