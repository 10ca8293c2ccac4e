namespace Perception.Interfaces.DisplayLink
{
    /// <summary>
    /// The plot a zoom applies to.
    /// </summary>
    public enum ZoomWindowType
    {
        MainWindow,
        AltWindow,
    }
}
