namespace Perception.Driver.Base
{
    /// <summary>
    /// Which sample rates a recorder stores.
    /// </summary>
    public enum DrvStorageRateSelection
    {
        LowHigh = 0
    }
}
