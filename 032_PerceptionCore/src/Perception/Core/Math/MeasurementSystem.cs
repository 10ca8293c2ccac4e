namespace Perception.Core.Math
{
    /// <summary>
    /// The convention numbers and units are shown in.
    /// </summary>
    public enum MeasurementSystem
    {
        European,
    }
}
