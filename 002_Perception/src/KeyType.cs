namespace Perception
{
    using System;

    /// <summary>
    /// An enumeration of all possible Key Type
    /// </summary>
    enum KeyType
    {
        /// <summary>
        /// Used for ProgramInfo in IPClass when there is no valid hardware key.
        /// </summary>
        Undefined = -1,

        //**** Hardware ****
        /// <summary>
        /// Used if the user starts with a HASP Local H/W key.
        /// </summary>
        Hasp_Local = 0,
        Hasp_10 = 10,
        Hasp_50 = 10,
        Hasp_Unlimited = 250,       // 25 simulated users / 250 computer connections

        //**** File ****
        /// <summary>
        /// Used for ProgramInfo in IPClass if key is stored on the user's hard disk.
        /// </summary>
        File = 0x1000,

        //**** Software Only ****
        /// <summary>
        /// Used for ProgramInfo in IPClass if the user is not using a H/W key, e.g. IB.Demo.
        /// </summary>
        Integrated = 0x1001,

        /// <summary>
        /// Software-only values follow File (0x1000) from 0x1001 upward, well clear of the hardware
        /// values 0 to 250.
        /// </summary>
        Free = 0x1002,

        Offline = 0x1003,
    }
}
