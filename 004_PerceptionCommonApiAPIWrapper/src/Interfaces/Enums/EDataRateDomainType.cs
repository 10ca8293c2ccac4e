namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Data rate domain of a device
    /// </summary>
    public enum EDataRateDomainType
    {
        /// <summary>
        /// Value 1 is unused; values are device codes.
        /// </summary>
        Classic      = 0,
        Decimal      = 2,
        Binary       = 3
    }
}
