namespace Perception.Common.Helpers
{
    /// <summary>
    /// The program's drag-and-drop cursors: moving an item, and no drop possible here.
    /// </summary>
    public enum PerceptionCursor
    {
        DragMove,
        DragNone
    }
}
