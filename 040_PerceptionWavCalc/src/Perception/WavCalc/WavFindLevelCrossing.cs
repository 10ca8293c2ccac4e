using System.Collections.Generic;
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>
    /// Finds the crossing of a level nearest the search start in the search direction: forward the first one after
    /// the start time, backwards the last one before the end time (a crossing at the search start itself is passed over). A rising crossing goes from below the level to
    /// the level or above, a falling one from above to the level or below; its time lies between the two samples,
    /// interpolated linearly.
    /// </summary>
    public class WavFindLevelCrossing : WavCalculation
    {
        private readonly WavFindDirection m_Direction;
        private readonly CrossingType m_CrossingType;
        private readonly double m_dLevel;
        private double m_dFoundTime;
        private CrossingType m_FoundType;

        public WavFindLevelCrossing(IDataSrc dataSource, double startTime, double endTime, WavFindDirection direction,
                                    CrossingType crossingType, double level)
            : base(dataSource, startTime, endTime)
        {
            m_Direction = direction;
            m_CrossingType = crossingType;
            m_dLevel = level;
        }

        protected override WavCalcResult Calculate(List<double> times, List<double> values)
        {
            bool forward = m_Direction == WavFindDirection.kFindForward;
            bool up = m_CrossingType != CrossingType.CROSSINGTYPE_NEGATIVE_DOWN;
            bool down = m_CrossingType != CrossingType.CROSSINGTYPE_POSITIVE_UP;
            for (int n = 1; n < values.Count; n++)
            {
                int i = forward ? n : values.Count - n;
                double v0 = values[i - 1], v1 = values[i];
                CrossingType found;
                if (up && v0 < m_dLevel && v1 >= m_dLevel)
                    found = CrossingType.CROSSINGTYPE_POSITIVE_UP;
                else if (down && v0 > m_dLevel && v1 <= m_dLevel)
                    found = CrossingType.CROSSINGTYPE_NEGATIVE_DOWN;
                else
                    continue;
                double time = times[i - 1] + (m_dLevel - v0) / (v1 - v0) * (times[i] - times[i - 1]);
                if (forward ? time <= StartTime : time >= EndTime)
                    continue;
                m_dFoundTime = time;
                m_FoundType = found;
                return WavCalcResult.kResultOk;
            }
            return WavCalcResult.kResultNotFound;
        }

        /// <summary>The time and the crossing's direction are set only when the result is kResultOk.</summary>
        public WavCalcResult Result(ref double foundTime, ref CrossingType crossingType)
        {
            if (Status == WavCalcResult.kResultOk)
            {
                foundTime = m_dFoundTime;
                crossingType = m_FoundType;
            }
            return Status;
        }
    }
}
