/*
 * Supplies QuantumX monitor data with the same normalization behaviour as MonitorData:
 * construction arguments go straight to MonitorDataBase, and GetVNormInformation reports fixed
 * values plus the parent's display range.
 */
using PerceptionDriver;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    internal class MonitorData_QuantumX : MonitorDataBase
    {
        public MonitorData_QuantumX(ChannelBase channel, int MMPairsPerBuffer, double TimePerBuffer, PlazaMoniTgMode TgMode, double TimeShift, PlazaMoniDataMode MonitorMode, int ReductionFactor)
            : base(channel, MMPairsPerBuffer, TimePerBuffer, TgMode, TimeShift, MonitorMode, ReductionFactor)
        {
        }

        public override void GetVNormInformation(out double dTime, out double dY0, out double dYStep,
                                                    out double dY0Amp, out double dYStepAmp,
                                                    out double dY0User, out double dYStepUser,
                                                    out double dDisplayFrom, out double dDisplayTo,
                                                    out bool bValid)
        {
            // With Y0 = 0 and YStep = 1 for each of the raw, amplifier and user scales, a sample
            // value of 2.5 stays 2.5 on all three scales; only dDisplayFrom and dDisplayTo vary,
            // taken from m_pParent.
            dTime = 0;
            dY0 = 0; dYStep = 1;
            dY0Amp = 0; dYStepAmp = 1;
            dY0User = 0; dYStepUser = 1;

            m_pParent.GetDisplayFromTo(out dDisplayFrom, out dDisplayTo);

            bValid = true;
        }
    }
}
