// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// An item that stands for the list of tool bars; it is drawn as a plain item.
	/// </summary>
	public class BarToolbarsListItem : BarItem
	{
	}
}
