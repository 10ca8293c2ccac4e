namespace Perception.Sheets.MU
{
    /// <summary>
    /// The power a calculation is for: DC, AC or mechanical.
    /// </summary>
    public enum CalculationType
    {
        DC,
        AC,
        Mechanical
    }
}
