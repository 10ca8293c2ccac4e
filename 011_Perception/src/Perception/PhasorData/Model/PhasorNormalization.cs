namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Normalization options
    /// </summary>
    public enum PhasorNormalization
    {
        Off = 0,
        /// <summary>
        /// Fixed scales by the group's NormalizationValue.
        /// </summary>
        Fixed = 1
    }
}
