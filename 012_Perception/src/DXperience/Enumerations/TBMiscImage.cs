namespace Perception.DXperience.Enumerations
{
    /// <summary>
    /// The images of print, preferences and exit (ImageManager keys).
    /// </summary>
    public enum TBMiscImage
    {
        Print,
        Preferences,
        ExitApplication,
    }
}
