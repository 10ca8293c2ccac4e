namespace Perception.Driver.Base
{
    /// <summary>
    /// The array settings of an analog channel whose capabilities a driver reports.
    /// </summary>
    public enum AnalogChannel_DblArrCaps
    {
        LinearizationData
    }
}
