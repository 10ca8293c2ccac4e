// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// Whether an item's links show.
	/// </summary>
	public enum BarItemVisibility
	{
		Always,
		Never
	}
}
