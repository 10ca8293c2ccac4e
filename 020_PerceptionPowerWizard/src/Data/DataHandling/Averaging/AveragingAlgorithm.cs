using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling.Averaging
{
    /// <summary>
    /// An averaging of provider data: the time window it can give values for, and the values of
    /// a provider in a window.
    /// </summary>
    internal abstract class AveragingAlgorithm
    {
        /// <summary>
        /// Moves start and end to the window the algorithm gives complete values for.
        /// </summary>
        public abstract void AdjustTimes(ref double startTime, ref double endTime);

        public abstract void GetData(IPWDataProvider src, double startTime, double endTime,
            bool average, out double[] values, out double xStep, out double[] triggerTimes);

        public abstract void GetData(IPWDataProvider src, double startTime, double endTime,
            out double[] values, out double[] times, out double[] triggerTimes);
    }
}
