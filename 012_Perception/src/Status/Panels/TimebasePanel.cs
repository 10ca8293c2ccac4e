/*
 * Shows the acquisition system's time-base synchronisation as a status panel. Initialize
 * subscribes to recorder added and removed events on the all-recorders group and to the system's
 * sync-information event, and each of them calls UpdateStatus. UpdateStatus queues
 * UpdateStatus_UI, which resets the panel while there are no recorders. Otherwise it reads six
 * sync values in one call, then SetHeaderText picks the header from the sync source and mode, and
 * SetStatus picks the text, LED and colours from the sync status. The overridden tooltip adds a
 * fixed more-info line, and a click opens the network details.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Controls.Network;
using Perception.Core.Binding;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.Properties;
using Perception.Status.Enumerations;
using Perception.Win32;

namespace Perception.Status.Panels
{
    internal class TimebasePanel : StatusPanel
    {
        private static readonly Leds LedNotSyncd    = Leds.Red;
        private static readonly Leds LedSyncing     = Leds.Orange;
        private static readonly Leds LedSyncd       = Leds.Green;
        private static readonly Leds LedNoSignal    = Leds.Blue;
        /// <summary>
        /// Created on first use by GetSyncStatus and then shared by every instance of the panel.
        /// </summary>
        private static EnumDescriptionTypeConverter<CtrlMasterTimebaseSyncStatus> s_timebaseSyncStatusformatter = null;
        private GlobalManager               m_IProgram;
        CtrlGroup                           m_GroupAll;
        CtrlAcquisitionSystem               m_AcqSystem;

        // For thread safety.
        delegate void EmptyMethod();

        public override void Initialize(Perception.GlobalManager IProgram)
        {
            HeaderText                      = PanelResources.IDS_TIMEBASE_HEADER;
            m_IProgram                      = IProgram;
            if (IProgram == null) return;
            // The recorder events live on the all-recorders group, while sync changes come from
            // the acquisition system itself.
            m_GroupAll                      = IProgram.AcquisitionSystem.Groups.GroupAll;
            if (m_GroupAll != null)
            {
                m_GroupAll.RecorderAdded    += GroupAll_RecorderAdded;
                m_GroupAll.RecorderRemoved  += GroupAll_RecorderRemoved;
            }

            if (IProgram != null)
            {
                m_AcqSystem                 = IProgram.AcquisitionSystem;
                if (m_AcqSystem != null)
                {
                    m_AcqSystem.SystemSyncInformationChanged += m_AcqControl_SystemSyncInformationChanged;
                }
            }

            // The first display goes through the same path as later events: a full status with
            // recorders, or the empty reset state without them.
            if (m_GroupAll != null && m_GroupAll.Recorders.Count > 0)
                UpdateStatus();
            else
                ResetStatus();

            Cursor                          = Cursors.Hand;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_GroupAll != null)
                {
                    m_GroupAll.RecorderAdded      -= GroupAll_RecorderAdded;
                    m_GroupAll.RecorderRemoved    -= GroupAll_RecorderRemoved;
                }
                m_GroupAll = null;

                if (m_AcqSystem != null)
                {
                    m_AcqSystem.SystemSyncInformationChanged -= m_AcqControl_SystemSyncInformationChanged;
                }
                m_AcqSystem = null;

                m_IProgram = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            try
            {
                NetworkInformationProvider.Instance.ShowOrActivateDetails(this);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private void ResetStatus()
        {
            // Returns the panel to its no-recorder look: default header, no tooltip header, no
            // LED, and empty colours and header font.
            ToolTipHeaderText       = null;
            HeaderText              = PanelResources.IDS_TIMEBASE_HEADER;
            StatusText              = PanelResources.IDS_TIMEBASE_STATUS_NONE;
            ActiveLed               = Leds.None;
            StatusBackColor         = Color.Empty;
            StatusFrontColor        = Color.Empty;
            HeaderBackColor         = Color.Empty;
            HeaderFrontColor        = Color.Empty;
            HeaderFont              = null;
        }

        /*
         * Event handlers
         */

        // Someone modified the time base object, check to see whether or not we need to change our status display.
        private void m_AcqControl_SystemSyncInformationChanged()
        {
            UpdateStatus();
        }

        private void GroupAll_RecorderRemoved(object sender, CtrlRecorder Recorder)
        {
            UpdateStatus();
        }

        private void GroupAll_RecorderAdded(object sender, CtrlRecorder Recorder)
        {
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // After Dispose, or when Initialize got no program, the group is null and events are
            // ignored.
            if (m_GroupAll == null) return;
            this.QueueOnUI(() => { UpdateStatus_UI(); });
        }

        private void UpdateStatus_UI()
        {
            CtrlMasterTimebaseSyncSource SyncSource = default(CtrlMasterTimebaseSyncSource);
            CtrlSettingStatus SyncProtocolSettingStatus = default(CtrlSettingStatus);
            CtrlMasterTimebaseSyncStatus SyncStatus = default(CtrlMasterTimebaseSyncStatus);
            CtrlSettingStatus SyncStatusSettingStatus = default(CtrlSettingStatus);
            CtrlMasterSlaveMode MasterSlaveMode = default(CtrlMasterSlaveMode);
            CtrlSettingStatus MasterSlaveModeSettingStatus = default(CtrlSettingStatus);
            try
            {
                // The recorder check runs on the UI thread as well, so a removal that empties the
                // group resets the panel even after a synced state was shown.
                if (m_GroupAll.Recorders == null || m_GroupAll.Recorders.Count < 1) // No recorders yet.
                {
                    ResetStatus();
                    return;
                }
                UpdateVisibility();
                // A single call fills all six values; the defaults set above are what remain if
                // the call leaves any of them untouched.
                m_AcqSystem.GetSystemSyncInformation(ref SyncSource, ref SyncProtocolSettingStatus, ref SyncStatus,
                                                     ref SyncStatusSettingStatus, ref MasterSlaveMode, ref MasterSlaveModeSettingStatus);
                string warningText = GetWarningText(SyncSource);

                SetHeaderText(SyncSource, MasterSlaveMode, SyncStatus);
                // The warning text is built before SetStatus because SetStatus folds it into the
                // status tooltip.
                SetStatus(SyncStatus, warningText);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        string GetWarningText(CtrlMasterTimebaseSyncSource SyncSource)
        {
            string warningText = string.Empty;
            // Warnings are only gathered when the system-wide source is PTP or GPS-PTP, and then
            // only for mainframes whose own source is one of those two.
            if (SyncSource == CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtp ||
                SyncSource == CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceGpsPtp)
            {
                foreach (CtrlMainFrame mainFrame in m_AcqSystem.MainFrames)
                {
                    if (mainFrame.TimebaseSyncSource == CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtp ||
                        mainFrame.TimebaseSyncSource == CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceGpsPtp)
                    {
                        // A frame that does not require an accurate clock produces no warning
                        // whatever its clock status.
                        if (mainFrame.PtpAccurateClockRequired)
                        {
                            if(mainFrame.PtpAccurateClockStatus == CtrlPtpAccurateClockStatus.perfCtrlPtpAccurateClockStatusNotAccurate)
                            {
                                // Warnings are joined with newlines; for example, two frames with
                                // inaccurate masters give two lines, each formatted with that
                                // frame's master MAC address and name.
                                if(!string.IsNullOrEmpty(warningText))
                                    warningText += Environment.NewLine;
                                warningText += string.Format(Resources.IDS_STATUS_NO_ACCURATE_MASTER, mainFrame.PtpMasterMacAddress, mainFrame.Name);
                            }
                            if (mainFrame.PtpAccurateClockStatus == CtrlPtpAccurateClockStatus.perfCtrlPtpAccurateClockStatusUnknown)
                            {
                                if (!string.IsNullOrEmpty(warningText))
                                    warningText += Environment.NewLine;
                                warningText += string.Format(Resources.IDS_STATUS_UNKNOWN_ACCURATE_MASTER, mainFrame.PtpMasterMacAddress, mainFrame.Name);
                            }
                        }
                    }
                }
            }

            return warningText;
        }

        private void SetHeaderText(CtrlMasterTimebaseSyncSource SyncSource, CtrlMasterSlaveMode masterSlaveMode, CtrlMasterTimebaseSyncStatus SyncStatus)
        {
            // Several sources share one header, for example GPS and GPS-RTC, or every IRIG
            // variant.
            switch (SyncSource)
            {
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceGps:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceGpsRtc:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_GPS;
                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_GPS;
                    break;
                }

                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceIeee1344:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_IEEE1344;
                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_IEEE1344;
                    break;
                }

                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceIrig00:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceIrig03:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceIrig06:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceIrig0H:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceIrig3H:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_IRIG;
                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_IRIG;
                    break;
                }

                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtp:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceGpsPtp:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_PTP;
                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_PTP;
                    break;
                }

                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceMasterSlave:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_MASTER;

                    // In master/slave sync the header reads master unless the mode is slave.
                    if (masterSlaveMode == CtrlMasterSlaveMode.perfCtrlMasterSlaveModeSlave)
                        HeaderText = PanelResources.IDS_TIMEBASE_HEADER_SLAVE;

                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_MASTERSLAVE;
                    break;
                }

                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceNone:
                {
                    // With no external source the header shows the internal clock, with master or
                    // slave wording added from the mode.
                    if (masterSlaveMode == CtrlMasterSlaveMode.perfCtrlMasterSlaveModeMaster)
                    {
                        HeaderText = string.Format("{0}: {1}",
                                                   PanelResources.IDS_TIMEBASE_HEADER_INT,
                                                   PanelResources.IDS_TIMEBASE_HEADER_MASTER);
                    }
                    else if (masterSlaveMode == CtrlMasterSlaveMode.perfCtrlMasterSlaveModeSlave)
                    {
                        HeaderText = PanelResources.IDS_TIMEBASE_HEADER_SLAVE;
                    }
                    else
                    {
                        HeaderText = PanelResources.IDS_TIMEBASE_HEADER_INTERNAL;
                    }

                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_RTC;
                    break;
                }

                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtpGps:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtpGpsRtc:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_GPS_PTP;
                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_GPS_PTP;
                    break;
                }

                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtpIrig:
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtpIrigRtc:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_IRIG_PTP;
                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_IRIG_PTP;
                    break;
                }
                case CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceEtherCAT:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER_ETHERCAT;
                    ToolTipHeaderText = PanelResources.IDS_TIMEBASE_TOOLTIP_HEADER_ETHERCAT;
                    break;
                }
                default:
                {
                    HeaderText = PanelResources.IDS_TIMEBASE_HEADER;
                    ToolTipHeaderText = null;
                    break;
                }
            }

            // PTP sources get a not-OK suffix when the system reports that not all frames follow
            // the same PTP master.
            if (SyncSource == CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourcePtp ||
                SyncSource == CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceGpsPtp)
            {
                bool samemaster = false;
                m_AcqSystem.GetSystemPtpAllSameMaster(ref samemaster);
                if (!samemaster)
                {
                    HeaderText += string.Format(": {0}", PanelResources.IDS_PTP_STATUS_NOT_OK);
                }
            }
            else if (SyncSource != CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceMasterSlave &&
                     SyncSource != CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceNone)
            {
                // For the external sources other than PTP, a synced status in master mode appends
                // the master label; for example IRIG03 synced as master gives the IRIG header, a
                // colon and the master text.
                if (SyncStatus == CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusSyncd &&
                    masterSlaveMode != CtrlMasterSlaveMode.perfCtrlMasterSlaveModeSlave)
                {
                    if (masterSlaveMode == CtrlMasterSlaveMode.perfCtrlMasterSlaveModeMaster)
                    {
                        HeaderText += string.Format(": {0}", PanelResources.IDS_TIMEBASE_HEADER_MASTER);
                    }
                    else if (masterSlaveMode == CtrlMasterSlaveMode.perfCtrlMasterSlaveModeSlave)
                    {
                        HeaderText = PanelResources.IDS_TIMEBASE_HEADER_SLAVE;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the enum value into its description text using the shared converter.
        /// </summary>
        private string GetSyncStatus(CtrlMasterTimebaseSyncStatus ctrlMasterTimebaseSyncStatus)
        {
            if (s_timebaseSyncStatusformatter == null)
                s_timebaseSyncStatusformatter = new EnumDescriptionTypeConverter<CtrlMasterTimebaseSyncStatus>();

            return s_timebaseSyncStatusformatter.Convert(ctrlMasterTimebaseSyncStatus);
        }

        private void SetStatus(CtrlMasterTimebaseSyncStatus SyncStatus, string WarningText)
        {
            StatusText = GetSyncStatus(SyncStatus);

            // Freewheel shares the orange LED with syncing, and error and none share the red LED
            // with not synced; any other value turns the LED off.
            switch (SyncStatus)
            {
                case CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusNotSyncd:
                    ActiveLed = LedNotSyncd;
                    break;
                case CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusSyncd:
                    ActiveLed = LedSyncd;
                    break;
                case CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusSyncing:
                    ActiveLed = LedSyncing;
                    break;
                case CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusNoSignal:
                    ActiveLed = LedNoSignal;
                    break;
                case CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusFreewheel:
                    ActiveLed = LedSyncing;
                    break;
                case CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusError:
                    ActiveLed = LedNotSyncd;
                    break;
                case CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusNone:
                    ActiveLed = LedNotSyncd;
                    break;
                default:
                    ActiveLed = Leds.None;
                    break;
            }
            if (string.IsNullOrEmpty(WarningText))
            {
                // Without warnings the stored tooltip is empty, but the getter below still adds
                // the more-info line.
                ToolTipStatusText = string.Empty;
            }
            else
            {
                ToolTipStatusText = string.Format("{0}{1}{2}", StatusText, Environment.NewLine, WarningText);
            }

            // The warning check runs first, so a status that counts as both a warning and an error
            // gets the warning colours.
            if (SyncStatus.IsWarning())
            {
                StatusBackColor                     = Common.Helpers.ColorHelper.WarningStatusBackColor.FormsColor;
                StatusFrontColor                    = Common.Helpers.ColorHelper.WarningStatusForeColor.FormsColor;

            }
            else if (SyncStatus.IsError())
            {
                StatusBackColor                     = Common.Helpers.ColorHelper.ErrorStatusBackColor.FormsColor;
                StatusFrontColor                    = Common.Helpers.ColorHelper.ErrorStatusForeColor.FormsColor;
            }
            else
            {
                StatusBackColor                     = DefaultStatusBackColor;
                StatusFrontColor                    = DefaultStatusFrontColor;
            }
        }
        
        /// <summary>
        /// Reads the master/slave status of each mainframe and stops at the first one whose mode is
        /// not disabled.
        /// </summary>
        private bool UpdateVisibility()
        {
            bool invisible                      = false;

            CtrlAcquisitionSystem Acq = m_IProgram.AcquisitionSystem;
            if (Acq == null) return invisible;

            // Find master time base
            CtrlMainFrames mainFrames = Acq.MainFrames;
            CtrlMainFrameMasterTimebaseSettingItem settingItem = CtrlMainFrameMasterTimebaseSettingItem.perfCtrlMainFrameMasterTimebaseSettingItemMasterSlaveStatus;

            CtrlMasterTimebaseSyncSource syncSource = default(CtrlMasterTimebaseSyncSource);
            CtrlMasterTimebaseSyncStatus syncStatus = default(CtrlMasterTimebaseSyncStatus);
            CtrlMasterSlaveMode masterSlaveMode = default(CtrlMasterSlaveMode);
            foreach (CtrlMainFrame mainFrame in mainFrames)
            {
                mainFrame.GetMasterTimebaseSettings(settingItem, ref syncSource, ref syncStatus, ref masterSlaveMode);

                if (masterSlaveMode != CtrlMasterSlaveMode.perfCtrlMasterSlaveModeDisable)
                {
                    invisible = false; // If one of the chassis is master
                    break;
                }
            }
            if (Visible == invisible) Visible = !invisible;
            return !invisible;
        }
        public override string ToolTipStatusText 
        { 
            get 
            { 
                // Every read appends a newline and the more-info text; an empty stored tooltip
                // gives just that line after a leading newline.
                string tooltip         = base.ToolTipStatusText;
                return $"{tooltip}{Environment.NewLine}{PanelResources.IDS_TIMEBASE_MORE_INFO}."; 
            } 
            set 
            { 
                base.ToolTipStatusText = value; 
            } 
        }
    }
}
