using System.Collections.Generic;
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>
    /// Finds the local maximum (or minimum) nearest the search start in the search direction. A peak counts
    /// only when the signal rose to it by more than the detect level and fell from it by more than the detect
    /// level (minimum: the other way round), so a search that starts on a peak finds the next one. The detect
    /// level is a value, or with percent a percentage of the range of the samples searched; 0 takes any change.
    /// Within a flat top the sample met first counts.
    /// </summary>
    public class WavFindLocalExtreme : WavCalculation
    {
        private readonly WavFindDirection m_Direction;
        private readonly ExtremeType m_ExtremeType;
        private readonly double m_dDetectLevel;
        private readonly bool m_bPercent;
        private double m_dFoundTime, m_dFoundValue;

        public WavFindLocalExtreme(IDataSrc dataSource, double startTime, double endTime, WavFindDirection direction,
                                   ExtremeType extremeType, double detectLevel, bool percent)
            : base(dataSource, startTime, endTime)
        {
            m_Direction = direction;
            m_ExtremeType = extremeType;
            m_dDetectLevel = detectLevel;
            m_bPercent = percent;
        }

        protected override WavCalcResult Calculate(List<double> times, List<double> values)
        {
            double sign = m_ExtremeType == ExtremeType.kLocalMaximum ? 1 : -1;
            double delta = m_dDetectLevel;
            if (m_bPercent)
            {
                double min = values[0], max = values[0];
                foreach (double v in values)
                {
                    min = System.Math.Min(min, v);
                    max = System.Math.Max(max, v);
                }
                delta = m_dDetectLevel / 100.0 * (max - min);
            }

            // Searched as maxima of sign * value, in the order the search runs.
            bool forward = m_Direction == WavFindDirection.kFindForward;
            double low = double.PositiveInfinity, peak = 0;
            int peakIndex = -1;
            for (int n = 0; n < values.Count; n++)
            {
                int i = forward ? n : values.Count - 1 - n;
                double v = sign * values[i];
                if (peakIndex < 0)
                {
                    if (v < low)
                        low = v;
                    else if (v - low > delta)
                    {
                        peak = v;
                        peakIndex = i;
                    }
                }
                else if (v > peak)
                {
                    peak = v;
                    peakIndex = i;
                }
                else if (peak - v > delta)
                {
                    m_dFoundTime = times[peakIndex];
                    m_dFoundValue = values[peakIndex];
                    return WavCalcResult.kResultOk;
                }
            }
            return WavCalcResult.kResultNotFound;
        }

        /// <summary>The time and value are set only when the result is kResultOk.</summary>
        public WavCalcResult Result(ref double foundTime, ref double foundValue)
        {
            if (Status == WavCalcResult.kResultOk)
            {
                foundTime = m_dFoundTime;
                foundValue = m_dFoundValue;
            }
            return Status;
        }
    }
}
