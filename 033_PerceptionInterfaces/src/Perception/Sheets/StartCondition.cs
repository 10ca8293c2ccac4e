namespace Perception.Sheets
{
    /// <summary>
    /// The answer of an IStartClient before an acquisition starts.
    /// </summary>
    public enum StartCondition
    {
        /// <summary>The start may go on.</summary>
        Continue,

        /// <summary>The client has something to tell first (see the details).</summary>
        Message,

        /// <summary>The client refuses the start.</summary>
        SC_RESTRICTED,
    }
}
