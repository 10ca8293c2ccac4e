namespace Perception.AcquisitionControls
{
    /// <summary>
    /// Where a lined label puts its caption on the line.
    /// </summary>
    public enum CaptionPosition
    {
        Left,
        Center,
        Right
    }
}
