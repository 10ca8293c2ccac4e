namespace Perception.Processing
{
    /// <summary>
    /// Window state as the remote window-state item reports and sets it (0 show, 1 hide, 2 minimise, 3 maximise).
    /// </summary>
    public enum WindowState
    {
        Normal = 0,
        Hidden = 1,
        Minimized = 2,
        Maximized = 3
    }
}
