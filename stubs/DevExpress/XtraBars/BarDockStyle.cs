// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// Where a bar docks in its form.
	/// </summary>
	public enum BarDockStyle
	{
		None,
		Left,
		Top,
		Right,
		Bottom
	}
}
