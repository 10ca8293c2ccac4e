namespace Perception.Interfaces.DisplayLink
{
    using System;

    /// <summary>
    /// The replay bar of a display that shows data frame by frame.
    /// </summary>
    public interface IReplayControl : IDisposable
    {
        /// <summary>
        /// The time span of the frame shown, as text; empty for none.
        /// </summary>
        string FrameTime { get; set; }
    }
}
