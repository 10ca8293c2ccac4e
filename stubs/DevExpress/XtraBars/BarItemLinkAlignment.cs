// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// Where a link stands in its bar: status-bar links aligned Right gather at the right end.
	/// </summary>
	public enum BarItemLinkAlignment
	{
		Default,
		Left,
		Right
	}
}
