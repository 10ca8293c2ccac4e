namespace Perception.Interfaces.Extensions.GraphicsDeviceContextExtensions
{
    /// <summary>
    /// Window messages the components handle.
    /// </summary>
    public enum WindowsMessage
    {
        WM_MOUSEACTIVATE = 0x0021,
    }
}
