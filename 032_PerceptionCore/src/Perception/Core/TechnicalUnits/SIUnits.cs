namespace Perception.Core.TechnicalUnits
{
    /// <summary>
    /// The SI unit texts the program writes.
    /// </summary>
    public static class SIUnits
    {
        public const string Seconds = "s";
    }
}
