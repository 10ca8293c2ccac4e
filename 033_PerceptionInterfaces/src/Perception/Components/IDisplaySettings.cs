namespace Perception.Components
{
    /// <summary>
    /// A display's settings, handed between a display and its print setup.
    /// </summary>
    public interface IDisplaySettings
    {
    }
}
