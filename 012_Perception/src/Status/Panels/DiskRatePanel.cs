/*
 * Shows whether continuous-storage disk levels are OK, in warning or in error, as text, LED,
 * colours and tooltip. Initialize takes the ContinuousStorageInformationProvider singleton and
 * sets the headers. With a non-null manager, it also subscribes to StorageProviderChanged and asks
 * for a first update. Provider changes and handle creation both go through UpdateStatus. Once a
 * window handle exists, UpdateStatus hands UpdateStatus_IU to QueueOnUI, which queries the
 * provider and repaints. A click opens the provider's details for this panel.
 */
using System;
using Perception.Controls;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Win32;

namespace Perception.Status.Panels
{
    /// <summary>
    /// Summary description for DiskRate.
    /// </summary>
    internal class DiskRatePanel : StatusPanel
    {
        //-- Private Properties----------------------------------------
        private GlobalManager m_IProgram;

        private ContinuousStorageInformationProvider _storageInformationProvider;

        #region -- Public Methods ----------------------------

        /// <summary>
        /// Prepares the status panel for use.
        /// </summary>
        /// <param name="IProgram">The Perception System.</param>
        public override void Initialize(GlobalManager IProgram)
        {
            // Taken before the null check, so OnClick and Unhook still have the provider when no
            // manager is given.
            _storageInformationProvider = ContinuousStorageInformationProvider.Instance;

            HeaderText = PanelResources.IDS_DISKRATE_HEADER;
            ToolTipHeaderText = PanelResources.IDS_DISKRATE_TOOLTIP_HEADER;

            m_IProgram = IProgram;

            if (IProgram == null)
                return;

            // Subscribes only when a manager was supplied.
            Hook();

            Cursor = System.Windows.Forms.Cursors.Hand;

            // Does nothing if the handle does not exist yet; OnHandleCreated repeats the update
            // later.
            UpdateStatus();
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The handler is removed only on the disposing path, not during finalization.
            if (disposing)
            {
                Unhook();

                m_IProgram = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            try
            {
                // Failures are reported and swallowed so they do not leave the click handler.
                _storageInformationProvider?.ShowOrActivateDetails(this);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Catches up on any update skipped in UpdateStatus because the handle did not exist
            // yet.
            UpdateStatus();
        }
        #endregion

        #region Private Methods ------------

        private void Hook()
        {
            // Removing first keeps a repeated Initialize at one subscription.
            Unhook();
            if (_storageInformationProvider != null)
            {
                _storageInformationProvider.StorageProviderChanged += StorageInformationProvider_StorageInfoChanged;
            }
        }

        private void Unhook()
        {
            if (_storageInformationProvider != null)
            {
                _storageInformationProvider.StorageProviderChanged -= StorageInformationProvider_StorageInfoChanged;
            }
        }

        private void UpdateStatus()
        {
            // Updates requested before the handle exists are dropped here; OnHandleCreated
            // supplies one afterwards.
            if (!IsHandleCreated)
            {
                return;
            }
            // The provider event's thread does not write the panel's properties directly;
            // UpdateStatus_IU runs through QueueOnUI.
            this.QueueOnUI(() => { UpdateStatus_IU(); });
        }

        private void UpdateStatus_IU()
        {
            try
            {
                // With no provider, both flags stay false, so the panel shows OK.
                bool diskIsInError = false;
                bool diskIsInWarning = false;
                double Total_seconds_UntilFullLevel_min = double.NaN;
                double Total_seconds_UntilFullLevel_max = double.NaN;

                _storageInformationProvider?.CheckContinuousDataLevels(out diskIsInError, out diskIsInWarning, out Total_seconds_UntilFullLevel_min, out Total_seconds_UntilFullLevel_max, false);


                // Error is tested first, so it wins when both error and warning are reported.
                if (diskIsInError == true)
                {
                    StatusText = PanelResources.IDS_RATE_ERROR;
                    ActiveLed = Enumerations.Leds.Red;
                    StatusBackColor = ColorHelper.ErrorStatusBackColor.FormsColor;
                    StatusFrontColor = ColorHelper.ErrorStatusForeColor.FormsColor;
                    ToolTipStatusText = string.Format("{0}{1}{2}.", PanelResources.IDS_DISKRATE_TOOLTIP_STATUS_ERROR, Environment.NewLine, PanelResources.IDS_DISKRATE_TOOLTIP_MORE_INFO);
                }
                else if (diskIsInWarning == true)
                {
                    StatusText = PanelResources.IDS_RATE_WARNING;
                    ActiveLed = Enumerations.Leds.Orange;
                    StatusBackColor = ColorHelper.WarningStatusBackColor.FormsColor;
                    StatusFrontColor = ColorHelper.WarningStatusForeColor.FormsColor;
                    ToolTipStatusText = string.Format("{0}{1}{2}.", PanelResources.IDS_DISKRATE_TOOLTIP_STATUS_WARNING, Environment.NewLine, PanelResources.IDS_DISKRATE_TOOLTIP_MORE_INFO);
                }
                else
                {
                    // Restores the default colours, so an earlier error or warning colouring does
                    // not stay on screen.
                    StatusText = PanelResources.IDS_RTFDB_STATUS_OK;
                    ActiveLed = Enumerations.Leds.Green;
                    StatusBackColor = StatusPanel.DefaultStatusBackColor;
                    StatusFrontColor = StatusPanel.DefaultStatusFrontColor;
                    ToolTipStatusText = string.Format("{0}{1}{2}.", PanelResources.IDS_DISKRATE_TOOLTIP_OK, Environment.NewLine, PanelResources.IDS_DISKRATE_TOOLTIP_MORE_INFO);
                }
            }
            catch (Exception ex)
            {
                // On failure, the previous text, LED and colours stay as they were.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return;
            }
        }
        #endregion

        #region Event handlers ------------

        private void StorageInformationProvider_StorageInfoChanged(object sender, EventArgs e)
        {
            // Sender and arguments are ignored; the provider is queried again for the full state.
            UpdateStatus();
        }
        #endregion
    }
}
