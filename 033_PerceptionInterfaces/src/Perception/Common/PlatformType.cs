namespace Perception.Common
{
    /// <summary>
    /// The hardware the program runs on. Kept in the platform file by name.
    /// </summary>
    public enum PlatformType
    {
        PC,
        Genesis3i,
        Genesis7i,
    }
}
