/*
 * Shows on a status panel the worst battery state across every channel of every recorder in the
 * all-recorders group. Initialize takes the group, subscribes to each channel's power-change event
 * and draws a first status. Each event redraws the status, moved onto the UI thread when needed.
 * Dispose removes the subscriptions again.
 */
using System;
using System.Collections.Generic;
using Perception.ILO.Engine;
using Perception.Win32;

namespace Perception.Status.Panels
{
    /// <summary>
    /// Power of the amplifiers (the channels of the group with all recorders): no channel, power
    /// okay, battery low, or no signal when a channel can't tell. The worst status shows; it is
    /// read again whenever a channel reports a power change and when the recorders change.
    /// </summary>
    internal class AmplifierPowerPanel : StatusPanel
    {
        /// <summary>
        /// Null when the program, its acquisition system or its groups are missing. In that case
        /// there are no channels and the panel shows the no-channel status.
        /// </summary>
        private CtrlGroup m_GroupAll;

        public override void Initialize(GlobalManager IProgram)
        {
            HeaderText = PanelResources.IDS_AMP_HEADER;
            ToolTipHeaderText = PanelResources.IDS_AMP_HEADER;
            m_GroupAll = IProgram?.AcquisitionSystem?.Groups?.GroupAll;
            // Subscribes to the channels that exist at this moment; Channels enumerates them
            // afresh.
            Hook(true);
            UpdateStatus();
        }

        /// <summary>The channels of all recorders of the group.</summary>
        private IEnumerable<CtrlChannel> Channels()
        {
            CtrlRecorders recorders = m_GroupAll?.Recorders;
            // No group or no recorders gives an empty sequence rather than an error.
            if (recorders == null) yield break;
            foreach (CtrlRecorder recorder in recorders)
            {
                // A recorder without a channel list contributes nothing.
                if (recorder.Channels == null) continue;
                foreach (CtrlChannel channel in recorder.Channels)
                    yield return channel;
            }
        }

        private void Hook(bool hook)
        {
            foreach (CtrlChannel channel in Channels())
            {
                if (hook) channel.PowerStatusChanged += Channel_PowerStatusChanged;
                else channel.PowerStatusChanged -= Channel_PowerStatusChanged;
            }
        }

        private void Channel_PowerStatusChanged(object sender, CtrlPowerStatus PowerStatus, CtrlBatExternalPowerStatus ExternalPowerStatus,
            CtrlBatPowerSource PowerSource, int RemainingCapacityPercentage, int RemainTimeSeconds)
        {
            // The event can arrive on another thread. Before the panel's handle exists,
            // BeginInvoke can't be used, so the update runs directly.
            if (IsHandleCreated && InvokeRequired) BeginInvoke(new Action(UpdateStatus));
            else UpdateStatus();
        }

        /// <summary>Shows the worst power status of the channels.</summary>
        internal void UpdateStatus()
        {
            try
            {
                int channels = 0;
                CtrlPowerStatus worst = CtrlPowerStatus.Okay;
                foreach (CtrlChannel channel in Channels())
                {
                    CtrlPowerStatus status;
                    CtrlBatExternalPowerStatus external;
                    CtrlBatPowerSource source;
                    int capacity, remaining;
                    channel.GetPowerStatus(out status, out external, out source, out capacity, out remaining);
                    channels++;
                    // Low always wins, and Unknown only replaces Okay, so Unknown never hides a
                    // Low. For example, Okay, Unknown, Low gives Low, and Unknown, Okay gives
                    // Unknown. Other status values leave worst unchanged.
                    if (status == CtrlPowerStatus.Low || (status == CtrlPowerStatus.Unknown && worst == CtrlPowerStatus.Okay)) worst = status;
                }
                // The order sets the priority: no channels first, then Low (orange), then Unknown
                // (red), and only then green.
                if (channels == 0) { StatusText = PanelResources.IDS_AMP_STATUS_NONE; ActiveLed = Enumerations.Leds.None; }
                else if (worst == CtrlPowerStatus.Low) { StatusText = PanelResources.IDS_AMP_STATUS_BATTERYLOW; ActiveLed = Enumerations.Leds.Orange; }
                else if (worst == CtrlPowerStatus.Unknown) { StatusText = PanelResources.IDS_AMP_STATUS_NOSIGNAL; ActiveLed = Enumerations.Leds.Red; }
                else { StatusText = PanelResources.IDS_AMP_STATUS_POWEROK; ActiveLed = Enumerations.Leds.Green; }
            }
            catch (Exception exception)
            {
                // A failure while reading the channels is reported, and the panel keeps whatever
                // text and LED it showed before.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Hook(false) walks the current channels, so it removes the handler from the channels
            // present at disposal.
            if (disposing) Hook(false);
            base.Dispose(disposing);
        }
    }
}
