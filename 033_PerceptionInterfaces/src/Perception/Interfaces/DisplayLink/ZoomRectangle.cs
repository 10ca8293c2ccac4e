namespace Perception.Interfaces.DisplayLink
{
    /// <summary>
    /// A zoomed part of a spectrum, as percentages of the full frequency and amplitude ranges.
    /// </summary>
    public class ZoomRectangle
    {
        public double MinFrequencyPercentage { get; set; }

        public double MaxFrequencyPercentage { get; set; }

        public double MinAmplitudePercentage { get; set; }

        public double MaxAmplitudePercentage { get; set; }
    }
}
