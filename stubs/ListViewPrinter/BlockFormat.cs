// Stand-in for BrightIdeasSoftware's BlockFormat: how ListViewPrinter prints one kind of block (column headers,
// group headers, cells): its font (the list's own when null), whether its text wraps, and its border colours
// (Color.Empty draws no border on that side).
using System.Drawing;

namespace BrightIdeasSoftware
{
    public class BlockFormat
    {
        public Font Font { get; set; }

        public bool CanWrap { get; set; }

        public Color TopBorderColor { get; set; }

        public Color BottomBorderColor { get; set; }

        public Color LeftBorderColor { get; set; }

        public Color RightBorderColor { get; set; }
    }
}
