namespace Perception
{
    /// <summary>
    /// How the program was started. Kept as a number in the process environment, so Unknown (the
    /// licensed start) must stay 0.
    /// </summary>
    public enum ApplicationMode
    {
        Unknown = 0,

        /// <summary>Started without a licence (free mode, /appmode:free).</summary>
        FreeMode = 1,

        Acquisition = 2,

        Analysis = 3,

        Tester = 4,

        NonApplicationMode = 5,
    }
}
