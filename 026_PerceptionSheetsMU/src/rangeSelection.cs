namespace Perception.Sheets.MU
{
    /// <summary>
    /// How a measuring range is chosen. The numbers are stored in the settings and must stay.
    /// </summary>
    public enum rangeSelection
    {
        Automatically = 0,
        Manually = 1,
        FromCard = 2
    }
}
