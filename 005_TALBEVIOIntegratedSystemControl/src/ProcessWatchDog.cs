/*
 * Couples the board's hardware watchdog, driven through KTAPI, to a named-event observer that
 * watches another process. Enabling follows the settings' WatchdogEnabled value. While enabled,
 * each Poll reloads the 240-second hardware countdown and asks the observer whether it was kicked,
 * raising Expired on the first failure. If the other process has not created its event yet, the
 * check counts as passing.
 */
using System;
using System.ComponentModel;
using TALBEVIO.IntegratedSystem.KTApi;

namespace TALBEVIO.IntegratedSystem.Control
{
    class ProcessWatchDog
    {
        /// <summary>
        /// Seconds loaded into the hardware countdown on every ResetTimer, so polls about ten
        /// seconds apart leave roughly 230 seconds of margin.
        /// </summary>
        private const byte c_IntervalInSeconds = 240;
        private bool m_bEnabled = false;
        private IWatchDogObserver m_eswWatchDog;
        /// <summary>
        /// Set on the first Expired and not cleared in this class, so later failing polls raise
        /// nothing.
        /// </summary>
        private bool m_bNotifying;

        internal event EventHandler Expired;

        public ProcessWatchDog(ControlSettings settings)
        {
            if (settings != null)
            {
                settings.PropertyChanged += Settings_PropertyChanged;
            }
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var settings = sender as ControlSettings;
            if (settings == null)
                return;

            // Only the WatchdogEnabled property is acted on; other property names are ignored.
            if (e.PropertyName == "WatchdogEnabled")
            {
                Enabled = settings.WatchdogEnabled;
            }
        }

        private IWatchDogObserver EswWatchDog
        {
            get {
                // Open returns null while the observed process has not created its event, and a
                // null is not kept, so each poll tries again until the event exists. From then on,
                // 180 seconds without a kick count as a failure.
                if (m_eswWatchDog == null)
                {
                    // 3 minutes
                    m_eswWatchDog = WatchDog.Open<IntegratedSystemWatchDog>(180);
                }
                return m_eswWatchDog;
            }
        }

        internal void Stop()
        {
            // Turns off the hardware watchdog but leaves m_bEnabled unchanged.
            KTAPI.DisableWatchDog();
        }

        internal bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                // Same-value assignments return early, so repeated notifications never re-arm the
                // countdown, and disabling a watchdog that is already disabled makes no KTAPI
                // call.
                if (value == m_bEnabled)
                    return;

                m_bEnabled = value;
                SetEnabled(m_bEnabled);
            }
        }

        private void SetEnabled(bool m_bEnabled)
        {
            if (m_bEnabled == false)
                KTAPI.DisableWatchDog();
            else
            {
                // Reset count down timer to a new 240 seconds.
                ResetTimer();
                
                // Enable watchdog. If not by another process,
                // system reset will happen after 240 seconds.
                KTAPI.EnableWatchDog();
            }
        }

        internal void ResetTimer()
        {
            KTAPI.SetWatchDogTimer(c_IntervalInSeconds);
            // set count down time interval to 1 second.

            KTAPI.SetWDTimerInterval(KTAPI.WatchDogTimerInterval.Seconds);
        }

        internal bool CheckEswOK()
        {
            IWatchDogObserver observer = EswWatchDog;
            // No observer means the watched process has no event yet, which is treated as healthy.
            if (observer == null)
                return true;
            
            return observer.Kicked();
        }

        internal void Poll()
        {
            if (Enabled == false)
                return;

            var eswOK = CheckEswOK();
            // The countdown is reloaded even when the check fails, so a failed check does not by
            // itself let the hardware countdown run out; the Expired handler decides what happens
            // instead.
            ResetTimer();
            if (eswOK == false)
            {
                if (m_bNotifying == false)
                {
                    m_bNotifying = true;
                    if (Expired != null)
                        Expired(this, EventArgs.Empty);
                }
                
            }
        }
    }
}
