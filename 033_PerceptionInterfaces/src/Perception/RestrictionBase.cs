namespace Perception
{
    /// <summary>
    /// Fixed base restriction IDs of the program's own sheets (InformationItem.SheetBaseID). The
    /// IDs a sheet adds stay below the next base; IDs handed out at run time start at 0x1000000.
    /// </summary>
    public enum RestrictionBase
    {
        HideBrowser = 0xC0000,
    }
}
