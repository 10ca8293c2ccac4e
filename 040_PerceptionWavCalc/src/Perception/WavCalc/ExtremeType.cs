/*
 * Marks an extreme of a waveform as a local maximum or a local minimum.
 */
namespace Perception.WavCalc
{
    public enum ExtremeType
    {
        kLocalMaximum = 0,
        kLocalMinimum = 1,
    }
}
