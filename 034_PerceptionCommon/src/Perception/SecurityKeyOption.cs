namespace Perception
{
    /// <summary>
    /// Licence options of the probe-status sheet, one bit each beside PerceptionOptions' bits.
    /// </summary>
    public enum SecurityKeyOption
    {
        Pro = 0x00001000,
        MultiProbe = 0x00002000
    }
}
