using System.Collections.Generic;
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>
    /// The largest and smallest sample of a data source between two times, and where each first occurs.
    /// </summary>
    public class WavMinMax : WavCalculation
    {
        private double m_dMax, m_dMin, m_dTimeOfMin, m_dTimeOfMax;

        public WavMinMax(IDataSrc dataSource, double startTime, double endTime)
            : base(dataSource, startTime, endTime)
        {
        }

        protected override WavCalcResult Calculate(List<double> times, List<double> values)
        {
            int iMax = 0, iMin = 0;
            for (int i = 1; i < values.Count; i++)
            {
                if (values[i] > values[iMax])
                    iMax = i;
                if (values[i] < values[iMin])
                    iMin = i;
            }
            m_dMax = values[iMax];
            m_dMin = values[iMin];
            m_dTimeOfMax = times[iMax];
            m_dTimeOfMin = times[iMin];
            return WavCalcResult.kResultOk;
        }

        /// <summary>The values are set only when the result is kResultOk.</summary>
        public WavCalcResult Result(ref double maxValue, ref double minValue, ref double timeOfMin, ref double timeOfMax)
        {
            if (Status == WavCalcResult.kResultOk)
            {
                maxValue = m_dMax;
                minValue = m_dMin;
                timeOfMin = m_dTimeOfMin;
                timeOfMax = m_dTimeOfMax;
            }
            return Status;
        }
    }
}
