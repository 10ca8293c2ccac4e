namespace Perception.Interfaces.DisplayLink
{
    /// <summary>
    /// A time reference that also shows an averaging range.
    /// </summary>
    public interface IAveragingDisplayTimeReference : ITimeReference
    {
        /// <summary>
        /// Moves the cursor to cursorTime and shows the averaging range from averageStart to averageEnd.
        /// </summary>
        void RedrawCursor(double cursorTime, double averageStart, double averageEnd, CursorType cursorType);

        void UpdateTimeWithoutRedraw(double cursorTime);
    }
}
