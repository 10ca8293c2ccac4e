namespace Perception.Core.Extensions
{
    using System.Windows.Media;

    /// <summary>
    /// Brightness of WPF colours.
    /// </summary>
    public static class WpfColorExtensions
    {
        /// <summary>
        /// The relative luminance (0 black .. 1 white) by the Rec. 709 weights.
        /// </summary>
        public static float GetLuminance(this Color color)
        {
            return (0.2126f * color.R + 0.7152f * color.G + 0.0722f * color.B) / 255f;
        }

        /// <summary>
        /// The colour made lighter (correction 0..1, towards white) or darker (-1..0, towards
        /// black); alpha is kept.
        /// </summary>
        public static Color ChangeColorBrightness(this Color color, float correction)
        {
            if (correction > 1)
            {
                correction = 1;
            }
            else if (correction < -1)
            {
                correction = -1;
            }
            return Color.FromArgb(color.A, Shift(color.R, correction), Shift(color.G, correction), Shift(color.B, correction));
        }

        private static byte Shift(byte channel, float correction)
        {
            float value = correction < 0 ? channel * (1 + correction) : channel + (255 - channel) * correction;
            return (byte)System.Math.Round(value);
        }
    }
}
