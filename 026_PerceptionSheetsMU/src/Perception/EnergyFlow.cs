namespace Perception
{
    /// <summary>
    /// The direction energy flows between the two powers of an efficiency pair.
    /// </summary>
    public enum EnergyFlow
    {
        Unknown,
        Equal,
        Left,
        Right
    }
}
