/*
 * Maps a PerceptionCursor to a stock cursor: SizeAll for DragMove, No for any other value.
 */
namespace Perception.Common.Helpers
{
    using System.Windows.Forms;

    public static class SharedCursors
    {
        public static Cursor GetCursor(PerceptionCursor cursor)
        {
            return cursor == PerceptionCursor.DragMove ? Cursors.SizeAll : Cursors.No;
        }
    }
}
