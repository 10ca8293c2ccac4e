namespace Perception.Core.TechnicalUnits
{
    using System;

    /// <summary>
    /// The engineering prefixes a unit may be shown with.
    /// </summary>
    [Flags]
    public enum AllowEngineeringUnits
    {
        Other = 0,
        MilliAllowed = 1,
        KiloAndMegaAllowed = 2,
        BOTH = MilliAllowed | KiloAndMegaAllowed,
    }
}
