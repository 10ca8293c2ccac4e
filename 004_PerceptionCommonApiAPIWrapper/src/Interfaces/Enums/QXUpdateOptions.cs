using System;

namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Flags enum; values combine bitwise and are passed as uint to SetOptions.
    /// </summary>
    [Flags]
    public enum QXUpdateOptions : uint
    {
        HBM_UPDATE_OPT_NONE = 0,	//!< none
        /// <summary>
        /// Accepted as a flag but documented as not supported yet.
        /// </summary>
        HBM_UPDATE_OPT_DOWNGRADE = 1,	//!< allow downgrade	not supported yet
        HBM_UPDATE_OPT_FORCE = 2		//!< force update       not supported yet
    }
}
