namespace Perception.EngineCommon.WarningDialogs
{
    /// <summary>
    /// A control whose caption font is sized to fit its room, and that shares one size with the
    /// controls linked to it so that a row of buttons shows one font.
    /// </summary>
    public interface IFontMeasure
    {
        /// <summary>
        /// The largest font size (points) at which each caption this control may show fits it.
        /// </summary>
        float GetLargestFittingFontSize();

        /// <summary>
        /// Shows the caption at this size.
        /// </summary>
        void ApplyFontSize(float size);
    }
}
