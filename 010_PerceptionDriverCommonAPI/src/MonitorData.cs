/*
 * Supplies a monitor data buffer whose vertical normalization is a fixed identity mapping; only
 * the display range comes from the parent object set up by MonitorDataBase.
 */
using PerceptionDriver;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
	internal class MonitorData : MonitorDataBase
	{
		public MonitorData(ChannelBase channel, int MMPairsPerBuffer, double TimePerBuffer, PlazaMoniTgMode TgMode, double TimeShift, PlazaMoniDataMode MonitorMode, int ReductionFactor)
			: base(channel, MMPairsPerBuffer, TimePerBuffer, TgMode, TimeShift, MonitorMode, ReductionFactor)
		{
		}

		public override void GetVNormInformation(out double dTime, out double dY0, out double dYStep,
													out double dY0Amp, out double dYStepAmp,
													out double dY0User, out double dYStepUser,
													out double dDisplayFrom, out double dDisplayTo,
													out bool bValid)
		{
			// The time offset is zero and every offset/step pair is 0 and 1, so raw, amplifier and
			// user values pass through unscaled and bValid is always true.
			dTime = 0;
			dY0 = 0; dYStep = 1;
			dY0Amp = 0; dYStepAmp = 1;
			dY0User = 0; dYStepUser = 1;

			m_pParent.GetDisplayFromTo(out dDisplayFrom, out dDisplayTo);

			bValid = true;
		}
	}
}
