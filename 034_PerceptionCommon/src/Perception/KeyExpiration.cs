namespace Perception
{
    using System;

    /// <summary>
    /// Why a licence has expired; flags, several may hold at once. None: not expired.
    /// </summary>
    [Flags]
    public enum KeyExpiration
    {
        None = 0,
        Maintenance = 1,
        BetaExpired = 2,
        Demo = 4,
        BetaRequired = 8,
        PrivateExpired = 16
    }
}
