namespace Perception.Interfaces
{
    /// <summary>
    /// The problems the program lists in its problem tree and health item.
    /// </summary>
    public enum ProblemType
    {
        /// <summary>The real-time formula database of a mainframe failed.</summary>
        RtfdbFailed,

        /// <summary>A formula does not parse.</summary>
        Rtfdbfailed_ParsErr,

        /// <summary>A formula parses with a warning.</summary>
        RtFdbFailed_ParseWorning,
    }
}
