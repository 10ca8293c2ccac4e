/*
 * Shows a status-bar panel that reports network data levels as a red, orange or green state.
 * Initialize binds the panel to shared provider instances and subscribes to two network events.
 * Both events feed UpdateStatus, which does nothing until the window handle exists and otherwise
 * queues UpdateStatus_IU through QueueOnUI. Handle creation triggers another refresh, so a refresh
 * skipped before then is caught up. Disposal unsubscribes the handlers, and a click opens the
 * storage provider's details view.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Network;
using Perception.Status.Enumerations;
using Perception.Win32;
using System;
using System.Windows.Forms;

namespace Perception.Status.Panels
{
    class NetworkRatePanel
        : StatusPanel
    {
        GlobalManager m_IProgram = null;
        NetworkInformationProvider _networkInformationProvider;
        ContinuousStorageInformationProvider _storageInformationProvider;

        /// <summary>
        /// Header texts and providers are set before the null check, so a null IProgram still
        /// leaves a labelled panel that is never subscribed or refreshed.
        /// </summary>
        public override void Initialize(GlobalManager IProgram)
        {
            _networkInformationProvider = NetworkInformationProvider.Instance;
            _storageInformationProvider = ContinuousStorageInformationProvider.Instance;
            this.HeaderText = PanelResources.IDS_NETWORK_HEADER;
            this.ToolTipHeaderText = PanelResources.IDS_NETWORK_TOOLTIP_HEADER;
            this.m_IProgram = IProgram;
            if (IProgram == null)
                return;

            Hook();
            this.Cursor = Cursors.Hand;
            UpdateStatus();
        }

        /// <summary>
        /// Unhooking on dispose drops the provider's references to this panel's handler, so a
        /// disposed panel receives no more events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Unhook();
                this.m_IProgram = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Failures from the details view are reported through PERC_ASSERT_FAILURE_EXCEPTION
            // rather than propagating out of the click handler.
            try
            {
                _storageInformationProvider?.ShowOrActivateDetails(this);
            }
            catch (Exception x)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(x);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // UpdateStatus returns early while no handle exists, including the call made from
            // Initialize, so this call shows the first real state.
            UpdateStatus();
        }

        private void Hook()
        {
            // Unsubscribing first keeps a repeated Hook from attaching the handler twice; removing
            // a handler that was never added leaves a C# event unchanged.
            Unhook();

            if (_networkInformationProvider != null)
            {
                _networkInformationProvider.NetworkLoadChanged += NetworkInformationProvider_NetworkLoadChanged;
                // Both events share one handler because either change is answered with the same
                // full refresh.
                _networkInformationProvider.NetworkInformationChanged += NetworkInformationProvider_NetworkLoadChanged;
            }
        }

        private void Unhook()
        {
            if (_networkInformationProvider != null)
            {
                _networkInformationProvider.NetworkLoadChanged -= NetworkInformationProvider_NetworkLoadChanged;
                _networkInformationProvider.NetworkInformationChanged -= NetworkInformationProvider_NetworkLoadChanged;
            }
        }

        /// <summary>
        /// Each call queues a separate UpdateStatus_IU, which recomputes everything from the
        /// provider.
        /// </summary>
        private void UpdateStatus()
        {
            if (!this.IsHandleCreated)
                return;

            this.QueueOnUI(() =>
            {
                UpdateStatus_IU();
            });
        }

        private void UpdateStatus_IU()
        {
            try
            {
                // The flags start false, so when no network provider exists the panel falls
                // through to the green OK state.
                bool hasErrors = false;
                bool hasWarnings = false;
                double minPercentAvailableMB = double.NaN;
                double minPercentRemainingTime = double.NaN;

                // The provider fills the flags through ref parameters; the two NaN values are only
                // initial placeholders for its outputs.
                _networkInformationProvider?.CheckNetworkDataLevels(ref hasErrors, ref hasWarnings, ref minPercentAvailableMB, ref minPercentRemainingTime);

                // Errors take precedence: if both flags are set, the red error state is shown and
                // the warning is ignored.
                if (hasErrors)
                {
                    this.StatusText = PanelResources.IDS_RATE_ERROR;
                    this.ActiveLed = Leds.Red;
                    this.StatusBackColor = ColorHelper.ErrorStatusBackColor.FormsColor;
                    this.StatusFrontColor = ColorHelper.ErrorStatusForeColor.FormsColor;
                    // The tooltip is the status line, a line break, then the more-info text with a
                    // period appended.
                    ToolTipStatusText = string.Format("{0}{1}{2}.",
                        PanelResources.IDS_NETWORK_TOOLTIP_STATUS_ERROR,
                        Environment.NewLine,
                        PanelResources.IDS_NETWORK_TOOLTIP_MORE_INFO);
                }
                else if (hasWarnings)
                {
                    this.StatusText = PanelResources.IDS_RATE_WARNING;
                    this.ActiveLed = Leds.Orange;
                    this.StatusBackColor = ColorHelper.WarningStatusBackColor.FormsColor;
                    this.StatusFrontColor = ColorHelper.WarningStatusForeColor.FormsColor;
                    ToolTipStatusText = string.Format("{0}{1}{2}.",
                        PanelResources.IDS_NETWORK_TOOLTIP_STATUS_WARNING,
                        Environment.NewLine,
                        PanelResources.IDS_NETWORK_TOOLTIP_MORE_INFO);
                }
                else
                {
                    this.StatusText = PanelResources.IDS_RTFDB_STATUS_OK;
                    this.ActiveLed = Leds.Green;
                    this.StatusBackColor = StatusPanel.DefaultStatusBackColor;
                    this.StatusFrontColor = StatusPanel.DefaultStatusFrontColor;
                    ToolTipStatusText = string.Format("{0}{1}{2}.",
                        PanelResources.IDS_NETWORK_TOOLTIP_OK,
                        Environment.NewLine,
                        PanelResources.IDS_NETWORK_TOOLTIP_MORE_INFO);
                }
            }
            catch (Exception x)
            {
                // Any failure while applying the state is reported here instead of escaping the
                // queued call.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(x);
            }
        }

        private void NetworkInformationProvider_NetworkLoadChanged(object sender, EventArgs e)
        {
            UpdateStatus();
        }
    }
}
