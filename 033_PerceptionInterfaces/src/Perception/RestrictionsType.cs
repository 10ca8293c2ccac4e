namespace Perception
{
    using System;

    /// <summary>
    /// The restriction of an item, as flags.
    /// </summary>
    [Flags]
    public enum RestrictionsType
    {
        /// <summary>Not restricted: shown and enabled.</summary>
        RESTRICTION_NONE = 0,

        /// <summary>Restricted by the definer.</summary>
        RESTRICTION_RESTRICTED = 0x1,

        ReadOnly = 0x2,

        HideDesigntime = 0x4,

        Hide_DisplaySetup = 0x8,
    }
}
