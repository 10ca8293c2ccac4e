namespace Perception.WavCalc
{
    /// <summary>
    /// The direction of a level crossing: rising through the level, falling through it, or either.
    /// </summary>
    public enum CrossingType
    {
        kXUndefinedCrossing = 0,
        CROSSINGTYPE_POSITIVE_UP = 1,
        CROSSINGTYPE_NEGATIVE_DOWN = 2,
        CROSSINGTYPE_POSITIVE_AND_NEGATIVE = 3,
    }
}
