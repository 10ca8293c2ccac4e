/*
 * Wraps a library PTP time source, which starts with end-to-end delay and LAN transport. Both
 * properties convert between the wrapper and library enums by numeric value under the API lock.
 * This relies on the enum pairs that EnumHelper checks.
 */
using Hbm.Api.Common.Entities.TimeSources;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public class WPtpTimeSource : WTimeSource, IPtpTimeSource
    {
        /// <summary>
        /// Hides the base field with the concrete PtpTimeSource type, so the properties reach its
        /// PTP settings without a cast. The constructor assigns the same object to both fields.
        /// </summary>
        private PtpTimeSource m_apiTimeSource;

        public EDelayMechanism DelayMechanism
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    return (EDelayMechanism)m_apiTimeSource.DelayMechanism;
                }
            }
            set
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    m_apiTimeSource.DelayMechanism = (Hbm.Api.Common.Enums.DelayMechanism)value;
                }
            }
        }

        public ETransportMode TransportMode
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    return (ETransportMode)m_apiTimeSource.TransportMode;
                }
            }
            set
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    m_apiTimeSource.TransportMode = (Hbm.Api.Common.Enums.TransportMode)value;
                }
            }
        }

        public WPtpTimeSource()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                m_apiTimeSource = new PtpTimeSource(Hbm.Api.Common.Enums.DelayMechanism.EndToEnd, Hbm.Api.Common.Enums.TransportMode.Lan);
                // Without this, the base field stays null for code that works through WTimeSource.
                base.m_apiTimeSource = m_apiTimeSource;
            }
        }
    }
}
