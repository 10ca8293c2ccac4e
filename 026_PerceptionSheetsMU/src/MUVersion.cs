namespace Perception.Sheets.MU
{
    /// <summary>
    /// The edition of the MU Estimation sheet, shown in its title.
    /// </summary>
    public enum MUVersion
    {
        Basic,
        Advanced,
        Dynamic
    }
}
