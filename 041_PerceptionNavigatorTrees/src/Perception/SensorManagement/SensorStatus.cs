namespace Perception.SensorManagement
{
    using System;

    /// <summary>
    /// The state of a sensor in its database.
    /// </summary>
    [Flags]
    public enum SensorStatus
    {
        None = 0,

        /// <summary>The sensor was deleted from its database; it is kept for setups that still name it.</summary>
        Deleted = 0x1,
    }
}
