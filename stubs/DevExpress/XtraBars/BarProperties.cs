// Stand-in for the outside DevExpress WinForms library (DevExpress.XtraBars), written from the Perception callers on plain WinForms.
using System.Drawing;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Bar settings shared through a controller: the glyph size bars draw images at.
	/// </summary>
	public class BarProperties
	{
		public bool AllowLinkLighting { get; set; } = true;
		public Size DefaultGlyphSize { get; set; } = new Size(16, 16);
		public Size DefaultLargeGlyphSize { get; set; } = new Size(32, 32);
	}
}
