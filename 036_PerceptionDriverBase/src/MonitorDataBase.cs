using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Live monitor data a channel hands out on subscription; the driver tells how to scale its
    /// values for display. The buffer layout the subscriber asked for is the host's to keep.
    /// </summary>
    public abstract class MonitorDataBase
    {
        protected ChannelBase m_pParent;

        protected MonitorDataBase(ChannelBase channel, int MMPairsPerBuffer, double TimePerBuffer, PlazaMoniTgMode TgMode, double TimeShift,
            PlazaMoniDataMode MonitorMode, int ReductionFactor)
        {
            m_pParent = channel;
        }

        public abstract void GetVNormInformation(out double dTime, out double dY0, out double dYStep, out double dY0Amp, out double dYStepAmp,
            out double dY0User, out double dYStepUser, out double dDisplayFrom, out double dDisplayTo, out bool bValid);
    }
}
