// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraTab), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraTab.ViewInfo
{
	/// <summary>
	/// What lies under a point of a tab header: the page whose tab it is, or none.
	/// </summary>
	public class BaseTabHitInfo
	{
		public BaseTabHitInfo(object page)
		{
			Page = page;
		}

		public object Page { get; private set; }
	}
}
