/*
 * Binds the shared invert check box to a digital or analog speed channel, reading and writing its
 * InvertSpeed flag.
 */
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    public class MechanicalSpeedInvertSignalControl : InvertSignalBaseControl
    {
        public MechanicalSpeedInvertSignalControl(IPWChannel channel)
            : base(channel)
        {
            toolTip.SetToolTip(chkInvert, Resources.IDS_TOOLTIP_INVERT_SPEED);
        }

        /// <summary>
        /// Digital speed is checked first. A channel of neither type reports not invertible and not
        /// inverted.
        /// </summary>
        protected override bool GetInverted(out bool invertPossible)
        {
            invertPossible = false;
            if (Channel is IPWDigitalSpeedChannel pdd)
            {
                invertPossible = pdd.InvertSpeedPossible;
                return pdd.InvertSpeed;
            }
            if (Channel is IPWAnalogSpeedChannel pda)
            {
                invertPossible = pda.InvertSpeedPossible;
                return pda.InvertSpeed;
            }
            return false;
        }

        /// <summary>
        /// The two checks run independently, so a channel implementing both interfaces has the flag
        /// written through each.
        /// </summary>
        protected override void SetInverted(bool inverted)
        {
            if (Channel is IPWDigitalSpeedChannel pdd)
                pdd.InvertSpeed = inverted;
            if (Channel is IPWAnalogSpeedChannel pda)
                pda.InvertSpeed = inverted;
        }
    }
}
