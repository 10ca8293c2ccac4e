/*
 * Defines key expiration conditions as bit flags; each value except None has its own bit, so they
 * combine with bitwise OR.
 */
namespace Perception
{
    using System;

    /// <summary>
    /// An enumeration of all possible key options
    /// </summary>
    [Flags]
    enum KeyExpiration
    {
        /// <summary>
        /// Zero, so HasFlag(None) is true for every value.
        /// </summary>
        None                                            = 0x00000000,

        Maintenance                                     = 0x00000001,
        BetaExpired                                     = 0x00000002,
        Demo                                            = 0x00000004,

        BetaRequired                                    = 0x00000008,
        PrivateExpired                                  = 0x00000010,
    }
}
