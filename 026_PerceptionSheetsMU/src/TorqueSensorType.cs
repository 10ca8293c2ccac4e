namespace Perception.Sheets.MU
{
    /// <summary>
    /// The torque sensor families of the data sheets.
    /// </summary>
    public enum TorqueSensorType
    {
        T10,
        T12,
        T40
    }
}
