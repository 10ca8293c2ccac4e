namespace Perception.Driver.Base
{
    /// <summary>
    /// The floating-point settings of a mainframe whose capabilities a driver reports; the drivers
    /// here have none.
    /// </summary>
    public enum Mainframe_DoubleCaps
    {
    }
}
