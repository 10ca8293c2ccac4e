// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraEditors), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// Whether the text box of a combo box editor can be typed in.
	/// </summary>
	public enum TextEditStyles
	{
		Standard,
		DisableTextEditor
	}
}
