// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// Border of an item; status-bar items draw a frame for every style except NoBorder.
	/// </summary>
	public enum BorderStyles
	{
		Default,
		NoBorder,
		Style3D
	}
}
