/*
 * Binds the shared invert check box to a torque channel. It reads the invert state from digital or
 * analog torque channels and writes it back only through analog ones.
 */
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    public class AnalogTorqueInvertSignalControl : InvertSignalBaseControl
    {
        public AnalogTorqueInvertSignalControl(IPWChannel channel)
            : base(channel)
        {
            toolTip.SetToolTip(chkInvert, Resources.IDS_TOOLTIP_INVERT_TORQUE);
        }

        /// <summary>
        /// Digital torque is tested first, so a channel implementing both interfaces reports its
        /// digital values. Any other channel reports false, with inversion not possible.
        /// </summary>
        protected override bool GetInverted(out bool invertPossible)
        {
            invertPossible = false;
            if (Channel is IPWDigitalTorqueChannel pdt)
            {
                invertPossible = pdt.InvertTorquePossible;
                return pdt.InvertTorque;
            }
            if (Channel is IPWAnalogTorqueChannel pat)
            {
                invertPossible = pat.InvertTorquePossible;
                return pat.InvertTorque;
            }
            return false;
        }

        protected override void SetInverted(bool inverted)
        {
            //  analog torque channels are considered only here
            if (Channel is IPWAnalogTorqueChannel pat)
                pat.InvertTorque = inverted;
        }
    }
}
