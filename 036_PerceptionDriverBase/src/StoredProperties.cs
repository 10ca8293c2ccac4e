namespace Perception.Driver.Base
{
    /// <summary>
    /// The channel properties a driver stores with a recording.
    /// </summary>
    public enum StoredProperties
    {
        StartBit,
        SignalBitLength,
        QX_RawValueFormat,
        EndianType
    }
}
