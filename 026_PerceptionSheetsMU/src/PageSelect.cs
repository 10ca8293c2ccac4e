namespace Perception.Sheets.MU
{
    /// <summary>
    /// The page a command applies to; NoSelection stands for all pages.
    /// </summary>
    public enum PageSelect
    {
        DC,
        AC,
        Mechanical,
        NoSelection
    }
}
