namespace Perception.Driver.Base
{
    /// <summary>
    /// Whether hardware supports a feature; Unknown until it has been asked.
    /// </summary>
    public enum SupportedFlag
    {
        Unknown = 0,
        Supported = 1,
        NotSupported = 2
    }
}
