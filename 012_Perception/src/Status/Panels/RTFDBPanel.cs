/*
 * Drives a status-bar panel that summarises the state of the real-time formula databases.
 * Initialize subscribes the panel to five events on the shared RTFormulasManager singleton, and
 * each of them only triggers UpdateStatus. UpdateStatus hands UpdateStatus_IU to QueueOnUI once
 * the window handle exists. That method gathers per-database flags from
 * RTFDBResourceInformationProvider and picks one of four text, LED and colour sets. It then hides
 * the panel when the provider lists no databases, and clicking the panel asks the same provider to
 * show its details window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls.RTFDB;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;
using Perception.Status.Enumerations;
using Perception.Win32;

namespace Perception.Status.Panels
{
    internal class RTFDBPanel : StatusPanel
    {
        /// <summary>
        /// Stored by Initialize and cleared on Dispose; no other method here reads it.
        /// </summary>
        private GlobalManager m_IProgram;

        public override void Initialize(GlobalManager IProgram)
        {
            HeaderText                      = PanelResources.IDS_RTFDB_HEADER;
            ToolTipHeaderText               = PanelResources.IDS_RTFDB_TOOLTIP_HEADER;

            m_IProgram                      = IProgram;

            // With no program the panel keeps its header texts but subscribes to nothing and keeps
            // the default cursor.
            if (IProgram == null) return;
            // Hook runs before the first UpdateStatus, so a manager event raised from here on is
            // not missed.
            Hook();
            Cursor = Cursors.Hand;
            UpdateStatus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The manager is a singleton that outlives this panel, so the handlers must be
                // detached here to drop its references to this control.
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
                RTFDBResourceInformationProvider.Instance.ShowOrActivateDetails(this);
            }
            catch (Exception ex)
            {
                // Any failure while opening the details is passed to the assert helper rather than
                // escaping the click handler.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }


        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // UpdateStatus ignores calls made before the handle exists, so this call shows the
            // state as it is when the control first gets its window.
            UpdateStatus();
        }

        private void Hook()
        {
            // Detaching first means a second Initialize call leaves each handler attached once
            // instead of twice.
            Unhook();
            RTFormulasManager.Instance.MainFrameAdded       += RTFormulasManager_MainFrameAdded;
            RTFormulasManager.Instance.MainFrameRemoved     += RTFormulasManager_MainFrameRemoved;
            RTFormulasManager.Instance.DeploymentFinished   += RTFormulasManager_DeploymentFinished;
            RTFormulasManager.Instance.ParseErrorChanged    += RTFormulasManager_ParseErrorChanged;
            RTFormulasManager.Instance.ParseWarningChanged  += RTFormulasManager_ParseWarningChanged;
        }

        private void Unhook()
        {
            RTFormulasManager.Instance.MainFrameAdded       -= RTFormulasManager_MainFrameAdded;
            RTFormulasManager.Instance.MainFrameRemoved     -= RTFormulasManager_MainFrameRemoved;
            RTFormulasManager.Instance.DeploymentFinished   -= RTFormulasManager_DeploymentFinished;
            RTFormulasManager.Instance.ParseErrorChanged    -= RTFormulasManager_ParseErrorChanged;
            RTFormulasManager.Instance.ParseWarningChanged  -= RTFormulasManager_ParseWarningChanged;
        }

        private void UpdateStatus()
        {
            // Without a handle there is no UI thread to queue onto; OnHandleCreated repeats this
            // call later.
            if (!IsHandleCreated) return;
            this.QueueOnUI(UpdateStatus_IU);
        }

        private void UpdateStatus_IU()
        {
            try
            {
                bool deploymentError;
                bool parseError;
                bool parseWarning;
                // The first true flag wins: deployment error, then parse error, then parse
                // warning, then OK. For example, one database with a parse warning and another
                // with a parse error gives the red parse-error state.
                RTFDBProblemPresent(out deploymentError, out parseError, out parseWarning);

                if (deploymentError)
                {
                    StatusText                          = PanelResources.IDS_RTFDB_STATUS_DEPLOYMENT_ERROR;
                    ActiveLed                           = Leds.Red;
                    StatusBackColor                     = ColorHelper.ErrorStatusBackColor.FormsColor;
                    StatusFrontColor                    = ColorHelper.ErrorStatusForeColor.FormsColor;
                    ToolTipStatusText                   = $"{PanelResources.IDS_RTFDB_TOOLTIP_DEPLOYMENT_ERROR}{Environment.NewLine}{PanelResources.IDS_RTFDB_TOOLTIP_MORE_INFO}.";
                }
                else if (parseError)
                {
                    StatusText                          = PanelResources.IDS_RTFDB_STATUS_RTFDB_PARSE_ERROR;
                    ActiveLed                           = Leds.Red;
                    StatusBackColor                     = ColorHelper.ErrorStatusBackColor.FormsColor;
                    StatusFrontColor                    = ColorHelper.ErrorStatusForeColor.FormsColor;
                    ToolTipStatusText                   = $"{PanelResources.IDS_RTFDB_TOOLTIP_DEPLOYMENT_ERROR}{Environment.NewLine}{PanelResources.IDS_RTFDB_TOOLTIP_MORE_INFO}.";
                }
                else if (parseWarning)
                {
                    StatusText                          = PanelResources.IDS_RTFDB_STATUS_RTFDB_PARSE_WARNING;
                    ActiveLed                           = Leds.Orange;
                    StatusBackColor                     = ColorHelper.WarningStatusBackColor.FormsColor;
                    StatusFrontColor                    = ColorHelper.WarningStatusForeColor.FormsColor;
                    ToolTipStatusText                   = $"{PanelResources.IDS_RTFDB_TOOLTIP_DEPLOYMENT_WARNING}{Environment.NewLine}{PanelResources.IDS_RTFDB_TOOLTIP_MORE_INFO}.";
                }
                else
                {
                    StatusText                          = PanelResources.IDS_RTFDB_STATUS_OK;
                    ActiveLed                           = Leds.Green;
                    StatusBackColor                     = DefaultStatusBackColor;
                    StatusFrontColor                    = DefaultStatusFrontColor;
                    ToolTipStatusText                   = $"{PanelResources.IDS_RTFDB_TOOLTIP_OK}{Environment.NewLine}{PanelResources.IDS_RTFDB_TOOLTIP_MORE_INFO}.";
                }
            }

            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            // Placed after the catch so visibility is still refreshed when building the status
            // text throws.
            UpdateVisibility();
        }

        /// <summary>
        /// ORs the flags of every listed database into three results. A null list or a null key
        /// adds nothing, so with no data all three stay false and the panel shows OK.
        /// </summary>
        private static void RTFDBProblemPresent(out bool deploymentError, out bool parseError, out bool parseWarning)
        {
            deploymentError         = false;
            parseError              = false;
            parseWarning            = false;

            ReadOnlyDictionary<RTFormulas, List<RTFDBResourceUsage>> rtfdbInfo  = RTFDBResourceInformationProvider.Instance.GetList();
             
            if (rtfdbInfo != null)
            {
                foreach (KeyValuePair<RTFormulas, List<RTFDBResourceUsage>> pair in rtfdbInfo)
                {
                    RTFormulas RTFDB = pair.Key;
                    if (RTFDB == null) continue;

                    // Any deployment result other than ok counts as an error, not only specific
                    // failure codes.
                    deploymentError = deploymentError || RTFDB.DeploymentStatus != CtrlRTFormulaDBResult.ok;
                    parseError      = parseError || RTFDB.ParseError;
                    parseWarning    = parseWarning || RTFDB.ParseWarning;
                }               
            }

            return;
        }

        private bool UpdateVisibility()
        {
            bool visible = false;
            try
            {
                ReadOnlyDictionary<RTFormulas, List<RTFDBResourceUsage>> resources = RTFDBResourceInformationProvider.Instance.GetList();
                // Hidden when the provider returns null or an empty list, meaning there are no
                // formula databases to report on.
                visible = resources != null && resources.Count > 0;
            }
            catch(Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            // Assigns only on change, so an unchanged state does not set Visible again on every
            // refresh.
            if (Visible != visible) Visible = visible;
            return visible;
        }

        /// <summary>
        /// All five handlers ignore their arguments and rebuild the whole status from the provider.
        /// </summary>
        private void RTFormulasManager_DeploymentFinished(RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            UpdateStatus();
        }

        private void RTFormulasManager_MainFrameRemoved(CtrlMainFrame mainframe)
        {
            UpdateStatus();
        }

        private void RTFormulasManager_MainFrameAdded(CtrlMainFrame mainframe)
        {
            UpdateStatus();
        }

        private void RTFormulasManager_ParseErrorChanged(RTFormulas sender, bool value)
        {
            UpdateStatus();
        }

        private void RTFormulasManager_ParseWarningChanged(RTFormulas sender, bool value)
        {
            UpdateStatus();
        }
    }
}
