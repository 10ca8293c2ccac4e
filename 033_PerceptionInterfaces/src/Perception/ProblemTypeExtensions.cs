namespace Perception
{
    using Perception.Interfaces;

    public static class ProblemTypeExtensions
    {
        /// <summary>
        /// True for the problems that are errors; warnings are not.
        /// </summary>
        public static bool IsError(this ProblemType type)
        {
            return type != ProblemType.RtFdbFailed_ParseWorning;
        }
    }
}
