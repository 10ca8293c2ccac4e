// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// How a button behaves: DropDown opens its drop-down popup menu beside the button.
	/// </summary>
	public enum BarButtonStyle
	{
		Default,
		DropDown
	}
}
