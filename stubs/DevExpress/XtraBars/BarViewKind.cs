// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// Where a link is drawn: in a drop-down menu, in the main menu bar, in a tool bar or in the status bar.
	/// </summary>
	internal enum BarViewKind
	{
		Menu,
		MenuBar,
		ToolBar,
		StatusBar
	}
}
