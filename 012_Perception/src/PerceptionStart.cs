/*
 * Carries out the start choice. It picks a start action from a remembered setting or a dialog, and
 * may ask whether to save the current workbench. After that it resets workbench settings and
 * performs the action between PreReset and PostReset. Auto-setup disconnects hardware and closes
 * the active recording, waits briefly for the chosen mainframes to become free, and then connects
 * through a connection dialog. After a successful connection every sheet runs its own auto-config,
 * and acquisition is paused when pause mode is requested. Mainframes come from a selection dialog
 * or from matching type names.
 */
using System;
using System.Windows.Forms;
using Perception.Common;
using Perception.Dialogs;
using Perception.Sheets;
using Perception.Win32;

namespace Perception
{
	internal abstract class PerceptionStart
	{
        #region Static Methods
		/// <summary>
		/// Returns right away while the application is busy. With InitialSetup true the dialog is
		/// shown only if AskForPerceptionStartSelection is set, and there is no save prompt and no
		/// New() call.
		/// </summary>
		public static void PerformPerceptionStartDialog(Form Owner, bool InitialSetup)
		{
            BusyReason reason;
            //check if in busy state
            if (Misc.IsPerceptionBusy(out reason))
            {
                return;
            }

            // Without the Setup or PRO option, both the remembered choice and the dialog are
            // skipped, and the action stays NewWorkbench.
            bool IsInSetup = SecurityKeyHelper.Instance.OptionAllowed(SecurityKeyOptions.Setup) || SecurityKeyHelper.Instance.OptionAllowed(SecurityKeyOptions.PRO);

            PerceptionStartSelection SelectedAction = PerceptionStartSelection.NewWorkbench;
            bool RememberSelection = Properties.Settings.Default.RememberPerceptionStartSelection;
            if (RememberSelection && IsInSetup)
            {
                // The stored integer is converted back to the enum, and a value that fails to
                // convert falls back to NewWorkbench. In User mode the auto-setup choices also
                // become NewWorkbench, matching the dialog's auto-config being disabled for that
                // mode.
                if (EnumHelper<PerceptionStartSelection>.TryGetEnumValue(Properties.Settings.Default.RememberedPerceptionStartSelection, ref SelectedAction))
                {
                    if ((SelectedAction == PerceptionStartSelection.AutoSetupConnect || SelectedAction == PerceptionStartSelection.AutoSetupConnectStart) && GlobalManager.Instance.UserMode == UserMode.User)
                    {                        
                        SelectedAction = PerceptionStartSelection.NewWorkbench;
                    }
                }
                else
                {
                    SelectedAction = PerceptionStartSelection.NewWorkbench;
                }
            }

            //if the value is already stored and the dialog shoudn't be displayed, we don't show it
            bool ShowDialog = true;
            if (InitialSetup)
            {
                ShowDialog = Properties.Settings.Default.AskForPerceptionStartSelection;
            }

            bool StartAcquisition = false;
            

            // If the dialog isn't shown, the remembered or default action is used as it is.
            if (ShowDialog && IsInSetup)
            {
                PerceptionStartDialog Dialog = new PerceptionStartDialog();
                Dialog.EnableAutoConfig = GlobalManager.Instance.UserMode != UserMode.User;
                Dialog.ShowDontShow = InitialSetup;
                Dialog.RememberSelection = RememberSelection;
                Dialog.Selection = SelectedAction;

                // Cancelling returns before any setting is saved or any reset is done.
                if (Dialog.ShowDialog(Owner) != DialogResult.OK)
                {
                    return;
                }

                SelectedAction = Dialog.Selection;

                Properties.Settings.Default.RememberPerceptionStartSelection = Dialog.RememberSelection;
                if (Dialog.RememberSelection)
                {
                    Properties.Settings.Default.RememberedPerceptionStartSelection = (int)SelectedAction;
                }
                if (InitialSetup)
                {
                    // The dialog's "don't show" flag is stored inverted, as "ask next time".
                    Properties.Settings.Default.AskForPerceptionStartSelection = !Dialog.DontShow;
                }
                Properties.Settings.Default.Save();
                Dialog.Dispose();
            }
            // Outside initial setup, Yes saves through SaveAs and stops if that save is cancelled,
            // No continues without saving, and Cancel stops.
            if (!InitialSetup)
            {
                //confirm if the user want a new workbench
                DialogResult result = PerceptionMessageBox.Show(Owner, Properties.Resources.IDS_MSG_AUTOCONFIG_SAVEWORKBENCH, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                switch (result)
                {
                    case DialogResult.Yes:
                        DialogResult SaveResult = GlobalManager.Instance.InternalWorkbench.SaveAs(Owner);
                        if (SaveResult == DialogResult.Cancel || SaveResult == DialogResult.None)
                        {
                            return;
                        }
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }


            // The reset comes only after every prompt has passed, so an abort earlier leaves the
            // workbench untouched.
            WorkbenchSettingsHelper.ResetDefaultSettings();
            GlobalManager.Instance.PreReset();

            
            switch (SelectedAction)
            {
                case PerceptionStartSelection.AutoSetupConnect:
                case PerceptionStartSelection.AutoSetupConnectStart: //AutoSetup
                    // At initial setup the workbench is already new, so New() is skipped.
                    if (!InitialSetup)
                    {
                        GlobalManager.Instance.InternalWorkbench.New();
                    }
                    if (SelectedAction == PerceptionStartSelection.AutoSetupConnectStart)
                    {
                        StartAcquisition = true;
                    }
                    Workbook wb = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
                    if (wb != null)
                    {
                        // An integrated run at initial setup with the dialog suppressed configures
                        // only the mainframe type named by Program.IntegratedName, without the
                        // selection dialog. Every other auto-setup shows the mainframe selection
                        // dialog.
                        if (Program.RunningIntegrated && InitialSetup && !ShowDialog)
                        {                            
                            PerceptionStart.PerformAutoConfig(wb, StartAcquisition, new string[] { Program.IntegratedName() }, true);                            
                        }
                        else
                        {
                            PerceptionStart.PerformAutoConfig(wb, StartAcquisition);
                        }                        
                        wb.WindowState = FormWindowState.Maximized;
                    }
                    break;
                case PerceptionStartSelection.OpenWorkbench: //LoadWorkbech
                    GlobalManager.Instance.InternalWorkbench.Open(Owner);
                    break;
                case PerceptionStartSelection.OpenExperimentAndStart://Load experiment and Start Acquisition
                    Experiment.Instance.Load(Owner, true, true, true);
                    break;
                case PerceptionStartSelection.OpenExperimentAndPause://Load experiment and Enter Setup Mode
                    Experiment.Instance.Load(Owner, false, false, true);
                    break;
                case PerceptionStartSelection.NewWorkbench:
                    if (!InitialSetup)
                    {
                        GlobalManager.Instance.InternalWorkbench.New();
                    }
                    break;
            }
            // Reached after each action, so every PreReset is matched by a PostReset.
            GlobalManager.Instance.PostReset();
		}

        /// <summary>
        /// A null from the selection dialog (cancelled) gives false without touching hardware.
        /// Otherwise auto-config runs with pause mode on.
        /// </summary>
        internal static bool PerformAutoConfig(Form Owner, bool RestoreFactoryDefaults)
        {
            ILO.Engine.CfgMainFrame[] Mainframes = ShowMainFrameSelectionDialog(Owner);
            if (Mainframes == null)
            {
                return false;
            }
            return PerceptionStart.PerformAutoConfig(Owner, RestoreFactoryDefaults, Mainframes, true);
        }

        internal static bool PerformAutoConfig(Form Owner, bool RestoreFactoryDefaults, ILO.Engine.CfgMainFrame[] mainframes, bool PauseMode)
        {
            bool bSuccess = false;
            //Disconnect Hardware
            Misc.DisconnectHardware(true);
            //We close the current Recording file
            GlobalManager.Instance.CloseActiveRecording();

            //We wait until the hardware has been disconnected
            int wait = 0;
            // Polls every 250 ms and pumps UI messages so the window stays responsive. After 40
            // checks (about 10 s) it continues even if a mainframe is still in use.
            while (PerceptionStart.RequestedMainFramesInUse(mainframes))
            {
                System.Threading.Thread.Sleep(250);
                Application.DoEvents();
                wait++;
                if (wait >= 40)
                {
                    //perform IsMainframeInUse took too long, give up and continue with autosetup
                    break;
                }
            }
            GCSupport.CollectOnIdle();

            MainframeConnectionDialog connectionDlg = new MainframeConnectionDialog();
            connectionDlg.AutoClose = Perception.Properties.Settings.Default.AutoCloseConnectionDialog;
            // The handler saves the user's AutoClose choice when the connection dialog closes.
            connectionDlg.FormClosed += new FormClosedEventHandler(PerceptionStart.ConnectionDialog_FormClosed);

            DialogResult connectionResult = DialogResult.None;

            try
            {
                EngineCommon.ConnectionInfo connInfo = new EngineCommon.ConnectionInfo();
                connInfo.RestoreFactoryDefaults = RestoreFactoryDefaults;
                // If Connect throws, the exception is reported and connectionResult stays None, so
                // the method returns false.
                connectionResult = connectionDlg.Connect(Owner, mainframes, connInfo);
            }
            catch (Exception Err)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Err);
            }
            connectionDlg.Dispose();

            if (connectionResult == DialogResult.OK)
            {
                // Sheet auto-config runs only after a connection that ended with OK.
                PerformAutoConfigContinued(PauseMode);           
                bSuccess = true;
            }

            return bSuccess;

        }

        //this methode contains the code that is neccessary on the application side (i.e. outside of the engine) to finish off a Autosetup. This methode will be called in situations where the autosetup is performed by the engine (i.e. compatibility mode with pre 6 engine);
        private static void PerformAutoConfigContinued(bool PauseMode)
        {
            // Each sheet's AutoConfig has its own try block, so one failing sheet does not stop
            // the rest. Pausing happens only after all sheets are done.
            try
            {
                //the Group ALL has to be stopped first to be able to modify the individual groups
                GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll.Stop();
                //Perform the callback for AutoCfg
                foreach (ISheet Sheet in GlobalManager.Instance.SheetManager)
                {
                    try
                    {
                        Sheet.AutoConfig();
                    }
                    catch (Exception Ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Ex);
                    }
                }

                if (PauseMode)
                {
                    GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll.Pause();
                }
            }
            catch (Exception e1)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e1);
            }
        }

        #region ConnectionDialog
        /// <summary>
        /// With exactly one mainframe, all mainframes are used without showing the dialog.
        /// Otherwise the cursor is reset to default before the modal dialog, and a cancel returns
        /// null.
        /// </summary>
        private static ILO.Engine.CfgMainFrame[] ShowMainFrameSelectionDialog(IWin32Window Owner)
        {
            MainframeSelectionDialog dlgConnection = new MainframeSelectionDialog();

            ILO.Engine.CfgMainFrame[] Result = null;
            if (dlgConnection.MainFrameCount == 1)
            {
                Result = dlgConnection.MainFrames;
            }
            else
            {
                Cursor.Current = Cursors.Default;

                //open the dialog, if user cancels then return nothing
                if (dlgConnection.ShowDialog(Owner) != DialogResult.OK)
                {
                    Result = null;
                }
                else
                {
                    Result = dlgConnection.SelectedMainFrames;
                }

            }
            dlgConnection.Dispose();
            return Result;
        }


        /// <summary>
        /// True if any requested mainframe reports InUse, and false for an empty array.
        /// </summary>
        private static bool RequestedMainFramesInUse(ILO.Engine.CfgMainFrame[] MainFrames)
        {
            foreach (ILO.Engine.CfgMainFrame MainFrame in MainFrames)
            {
                if (MainFrame.InUse)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unsubscribes itself, saves the AutoClose choice immediately, and disposes the dialog.
        /// </summary>
        private static void ConnectionDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            MainframeConnectionDialog dlg = sender as MainframeConnectionDialog;
            if (dlg == null)
            {
                return;
            }

            dlg.FormClosed -= new FormClosedEventHandler(PerceptionStart.ConnectionDialog_FormClosed);
            Properties.Settings.Default.AutoCloseConnectionDialog = dlg.AutoClose;
            Properties.Settings.Default.Save();
            dlg.Dispose();
        }
        #endregion

        /// <summary>
        /// Performs an autoconfiguration with the available mainframe types (by name). The Mainframestypes are case insensetive and trimmed.
        /// </summary>
        /// <param name="Owner"></param>
        /// <param name="RestoreFactoryDefaults"></param>
        /// <param name="mainframetypes"></param>
        /// <param name="PauseMode"></param>
        /// <returns></returns>
        internal static bool PerformAutoConfig(Form Owner, bool RestoreFactoryDefaults, string[] mainframetypes, bool PauseMode)
        {
            //Create a list of Mainframe objects that match the names given in the strings
            //for example (IRIS, CSI...)
            GlobalManager GM = GlobalManager.Instance;
            // Each requested type name collects every configured mainframe with that name
            // (case-insensitive). A name listed twice adds the same mainframes twice. When nothing
            // matches, an empty array is passed on and the in-use wait ends at once.
            if (GM == null)
            {
                return false;
            }
            ILO.Engine.CtrlAcquisitionSystem AcqSys = GM.AcquisitionSystem;
            if (AcqSys == null)
            {
                return false;
            }

            ILO.Engine.CfgMainFrames Mainframes = AcqSys.Configuration;
            if (Mainframes == null)
            {
                return false;
            }

            System.Collections.Generic.List<ILO.Engine.CfgMainFrame> genMainframes = new System.Collections.Generic.List<ILO.Engine.CfgMainFrame>();


            foreach (string MainFrameType in mainframetypes)
            {  
                
                foreach (ILO.Engine.CfgMainFrame mf in Mainframes)
                {
                    if (string.Compare(mf.Name, MainFrameType, true) == 0)
                    {
                        genMainframes.Add(mf);
                    }
                }
            }

            ILO.Engine.CfgMainFrame[] resultFrames = genMainframes.ToArray();
            if (resultFrames == null)
            {
                return false;
            }

            return PerceptionStart.PerformAutoConfig(Owner, RestoreFactoryDefaults, resultFrames, PauseMode);
        }
        #endregion
    }
}
