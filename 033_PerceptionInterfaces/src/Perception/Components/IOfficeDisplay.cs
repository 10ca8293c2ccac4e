namespace Perception.Components
{
    /// <summary>
    /// A display that is printed or exported with its own print settings.
    /// </summary>
    public interface IOfficeDisplay
    {
        IDisplaySettings GetDefaultDisplaySettings();

        void SetPrintDisplaySettings(IDisplaySettings Settings);
    }
}
