/*
 * Converts between frequency or amplitude values and pixel positions on a width-by-height plot,
 * with linear or base-10 logarithmic axes. An instance fixes the ranges and scale once and
 * precomputes pixels per unit, or per decade on log axes. The static methods repeat the same
 * mapping for ranges given on each call, and also map positions and 0 to 1 fractions back to
 * values. The vertical axis is flipped so the maximum amplitude sits at position 0, the top. On
 * logarithmic amplitude axes any value of zero or below is treated as log value 0, the same as an
 * amplitude of 1.
 */
using System;
using Perception.Interfaces;
using Perception.Common;
using Perception.Serialization;
using Perception.Win32;
using Perception.Components;

namespace Perception.SpectralDisplay.Data
{
    internal class Calculations
    {
        private readonly double _horizontalScreenResolution;
        private readonly double _verticalScreenResolution;

        private readonly double _minFrequency;
        private readonly double _minAmplitude;

        private readonly SpectralDisplayXAxisStyle _scaleMethodX;
        private readonly SpectralDisplayYAxisStyle _scaleMethodY;

        private readonly double _width;
        private readonly double _height;

        internal Calculations(
            double minFrequency,
            double maxFrequency,
            double minAmplitude,
            double maxAmplitude,
            double width,
            double height,
            SpectralDisplayXAxisStyle eScaleMethodX,
            SpectralDisplayYAxisStyle eScaleMethodY)
        {
            _scaleMethodX = eScaleMethodX;
            _scaleMethodY = eScaleMethodY;

            _width = width;
            _height = height;

            // The bounds are converted to decades once, so each later conversion only takes the
            // log of its input.
            if (_scaleMethodX == SpectralDisplayXAxisStyle.Logarithmic)
            {
                minFrequency = Math.Log10(minFrequency);
                maxFrequency = Math.Log10(maxFrequency);
            }

            if (_scaleMethodY == SpectralDisplayYAxisStyle.Logarithmic)
            {
                if (minAmplitude > 0) { minAmplitude = Math.Log10(minAmplitude); } else { minAmplitude = 0; }
                if (maxAmplitude > 0) { maxAmplitude = Math.Log10(maxAmplitude); } else { maxAmplitude = 0; }
            }

            _minFrequency = minFrequency;
            _minAmplitude = minAmplitude;

            // Example: a log axis from 10 to 10000 Hz over 300 px gives bounds 1 and 4, so 100 px
            // per decade.
            _horizontalScreenResolution = width / (maxFrequency - _minFrequency);
            _verticalScreenResolution = height / (maxAmplitude - _minAmplitude);
        }

        internal double ConvertFrequencyToPosition(double frequency)
        {
            if (double.IsNaN(frequency)) { return 0; }
            if (_scaleMethodX == SpectralDisplayXAxisStyle.Logarithmic)
            {
                frequency = Math.Log10(frequency);
            }

            // Continuing that example, 1000 Hz lands at (3 - 1) * 100 = 200 px from the left.
            return (frequency - _minFrequency) * _horizontalScreenResolution;
        }

        internal double ConvertAmplitudeToPosition(double amplitude)
        {
            // NaN maps to position 0 instead of being carried into the drawing.
            if (double.IsNaN(amplitude)) { return 0; }

            if (_scaleMethodY == SpectralDisplayYAxisStyle.Logarithmic)
            {
                if (amplitude > 0) { amplitude = Math.Log10(amplitude); } else { amplitude = 0; }
            }

            var position = ((amplitude - _minAmplitude) * _verticalScreenResolution);

            // Subtracting from the height flips the axis. With a linear range of 0 to 100 over 200
            // px, amplitude 25 is 50 px up, which is position 150.
            return _height - position;
        }


        internal static double ConvertPercentageToFrequency(double percentage, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod)
        {
            // Fractions are clamped to 0 to 1 first, so out-of-range values stop at the axis ends.
            // On a log axis from 10 to 1000, 0.5 lands halfway between 1 and 3 decades, giving
            // 10^2 = 100.
            percentage = Math.Min(1.0, percentage);
            percentage = Math.Max(0.0, percentage);

            var min = minFrequency;
            var max = maxFrequency;
            if (scaleMethod == SpectralDisplayXAxisStyle.Logarithmic)
            {
                min = Math.Log10(min);
                max = Math.Log10(max);
            }

            var ret = min + (max - min) * percentage;

            if (scaleMethod == SpectralDisplayXAxisStyle.Logarithmic)
            {
                ret = Math.Pow(10, ret);
            }

            return ret;
        }

        internal static double ConvertPercentageToAmplitude(double percentage, double minAmplitude, double maxAmplitude, SpectralDisplayYAxisStyle ScaleMethod)
        {
            percentage = Math.Min(1.0, percentage);
            percentage = Math.Max(0.0, percentage);

            var min = minAmplitude;
            var max = maxAmplitude;


            if (ScaleMethod == SpectralDisplayYAxisStyle.Logarithmic)
            {
                if (min > 0) { min = Math.Log10(min); } else { min = 0; }
                if (max > 0) { max = Math.Log10(max); } else { max = 0; }
            }

            // Measured from the top, so 0 gives the maximum and 1 the minimum; with a range of 0
            // to 100, 0.25 gives 75.
            var ret = max -
                      (max - min) * percentage;

            if (ScaleMethod == SpectralDisplayYAxisStyle.Logarithmic)
            {
                ret = Math.Pow(10, ret);
            }

            return ret;
        }

        internal static double ConvertPositionToPercentage(double position, double maximum)
        {
            // There is no clamping or range check here; the caller's maximum alone sets the scale.
            return position / maximum;
        }

        internal static double ConvertPositionToFrequency(double position, double width, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod)
        {
            var min = minFrequency;
            var max = maxFrequency;

            if (scaleMethod == SpectralDisplayXAxisStyle.Logarithmic)
            {
                min = Math.Log10(min);
                max = Math.Log10(max);
            }

            // Unlike the percentage methods, the position is not clamped, so points outside 0 to
            // width give frequencies beyond the range. On a linear 0 to 1000 axis over 200 px,
            // position 50 gives 250.
            var ret = min + (max - min) / width * position;

            if (scaleMethod == SpectralDisplayXAxisStyle.Logarithmic)
            {
                ret = Math.Pow(10, ret);
            }

            return ret;
        }

        internal static double ConvertPositionToAmplitude(double position, double height, double minAmplitude, double maxAmplitude, SpectralDisplayYAxisStyle scaleMethod)
        {
            var min = minAmplitude;
            var max = maxAmplitude;

            if (scaleMethod == SpectralDisplayYAxisStyle.Logarithmic)
            {
                if (min > 0) { min = Math.Log10(min); } else { min = 0; }
                if (max > 0) { max = Math.Log10(max); } else { max = 0; }
            }

            var ret = min +
                      (max - min) / height * (height - position);

            if (scaleMethod == SpectralDisplayYAxisStyle.Logarithmic)
            {
                ret = Math.Pow(10, ret);
            }

            return ret;
        }

        internal static double ConvertFrequencyToPosition(double frequency, double minFrequency, double maxFrequency, SpectralDisplayXAxisStyle scaleMethod, double width)
        {
            if (double.IsNaN(frequency)) { return 0; }

            var min = minFrequency;
            var max = maxFrequency;
            var current = frequency;

            if (scaleMethod == SpectralDisplayXAxisStyle.Logarithmic)
            {
                min = Math.Log10(min);
                max = Math.Log10(max);
                current = Math.Log10(current);
            }

            // Same mapping as the instance method, but the scale is recomputed on each call.
            return (current - min) * (width / (max - min));
        }

        internal static double ConvertAmplitudeToPosition(double amplitude, double minAmplitude, double maxAmplitude, double height, SpectralDisplayYAxisStyle scaleMethod)
        {
            if (double.IsNaN(amplitude)) { return 0; }

            var min = minAmplitude;
            var max = maxAmplitude;
            var current = amplitude;

            if (scaleMethod == SpectralDisplayYAxisStyle.Logarithmic)
            {
                if (min > 0) { min = Math.Log10(min); } else { min = 0; }
                if (max > 0) { max = Math.Log10(max); } else { max = 0; }
                if (current > 0) { current = Math.Log10(current); } else { current = 0; }
            }

            var position = (current - min) * (height / (max - min));
            return height - position;
        }

    }
}
