// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars.Docking), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars.Docking
{
	/// <summary>
	/// Where a dock panel stands: at an edge of the form, floating, or filling a tab container (Fill).
	/// </summary>
	public enum DockingStyle
	{
		Float,
		Top,
		Bottom,
		Left,
		Right,
		Fill
	}
}
