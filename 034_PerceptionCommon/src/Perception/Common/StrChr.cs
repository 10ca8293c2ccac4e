namespace Perception.Common
{
    using System;

    /// <summary>
    /// Tests of flag values.
    /// </summary>
    public static class StrChr
    {
        /// <summary>
        /// Whether flags holds every bit of flag.
        /// </summary>
        public static bool ContainsFlag<T>(T flags, T flag) where T : struct, IConvertible
        {
            long bits = flag.ToInt64(null);
            return (flags.ToInt64(null) & bits) == bits;
        }
    }
}
