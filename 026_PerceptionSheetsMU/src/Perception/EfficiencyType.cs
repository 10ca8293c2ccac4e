namespace Perception
{
    /// <summary>
    /// The efficiency pairs of the MU Estimation sheet: input power and output power.
    /// </summary>
    public enum EfficiencyType
    {
        DCinACout,
        ACinMechanicalOut,
        DCinMechanicalOut
    }
}
