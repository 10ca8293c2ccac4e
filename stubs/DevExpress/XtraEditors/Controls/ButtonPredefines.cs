// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// The predefined look of a header button: the glyph it shows.
	/// </summary>
	public enum ButtonPredefines
	{
		Close,
		Left,
		Right,
		Plus,
		DropDown
	}
}
