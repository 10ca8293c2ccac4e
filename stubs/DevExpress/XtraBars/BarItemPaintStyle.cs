// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
namespace DevExpress.XtraBars
{
	/// <summary>
	/// What a link shows: caption, glyph or both; CaptionInMenu shows the caption in menus and only the glyph in bars.
	/// </summary>
	public enum BarItemPaintStyle
	{
		Standard,
		Caption,
		CaptionInMenu,
		CaptionGlyph
	}
}
