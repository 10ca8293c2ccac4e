namespace BrightIdeasSoftware
{
    /// <summary>
    /// What side of the toolstrip is this control on?
    /// </summary>
    public enum Sides
    {
        /// <summary>
        /// Left
        /// </summary>
        Left,
        /// <summary>
        /// Top
        /// </summary>
        Top,
        /// <summary>
        /// Right
        /// </summary>
        Right,
        /// <summary>
        /// Bottom
        /// </summary>
        Bottom,
        /// <summary>
        /// All
        /// </summary>
        All
    }
}
