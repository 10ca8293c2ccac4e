namespace Perception.UserKeys.Scripting
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Perception.Common;
    using Perception.Win32;
    using Perception.UserKeys.Properties;
    using System.Runtime.Serialization;
    using Perception.Interfaces;
    using TimeDisplayLib;
    using TimeView;
    using RecordingInterface;
    using Components;

    /// <summary>
    /// Script action that moves the active display to a trigger.
    /// </summary>
    public class GoToTriggerScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        #region INI file

        /// <summary>
        /// These keys are read back by the serialization constructor. Renaming one drops that
        /// setting from saved scripts, which then use the defaults.
        /// </summary>
        private const string FIELDNAME_USE_DIALOG = "UseDialog";
        private const string FIELDNAME_USE_TRIGGER_NR = "TriggerNumber";
        private const string FIELDNAME_CENTER_DISPLAY_AT_CURSOR = "CenterDisplayAtCursor";

        #endregion

        #region Private members

        /// <summary>
        /// Kept as text because help text shows it as entered. ExecuteAction rounds the parsed
        /// number to an integer, so 2.6 becomes trigger 3.
        /// </summary>
        private string m_strTrigger = "1";
        private bool m_bUseDialog = true;
        /// <summary>
        /// Used only when the display has no sweep view and the action jumps to the sweep's trigger
        /// time. Configure never changes it.
        /// </summary>
        private bool m_bCenterDisplayAtCursor = true;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public GoToTriggerScriptAction()
        {
        }

        /// <summary>
        /// Constructor. Needed for serializing/deserializing.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public GoToTriggerScriptAction(SerializationInfo info, StreamingContext context)
        {
            // These defaults match the field initialisers, so a saved script without a key behaves
            // like a new action.
            m_bUseDialog = Tools.GetValue<bool>(info, FIELDNAME_USE_DIALOG, true);
            m_strTrigger = Tools.GetValue<string>(info, FIELDNAME_USE_TRIGGER_NR, "1");
            m_bCenterDisplayAtCursor = Tools.GetValue<bool>(info, FIELDNAME_CENTER_DISPLAY_AT_CURSOR, true);
        }

        #region IScriptAction Members

        /// <summary>
        /// Executes the action defined in this plugin.
        /// </summary>
        /// <param name="context">The script context.</param>
        /// <returns></returns>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            string cError = string.Empty;

            if (!ExecuteAction(context.OwnerWindow, out cError))
            {
                // HandleError may replace the Error result with whatever NotifyUser returns.
                return HandleError(context, cError, ScriptActionResult.Error);
            }

            return ScriptActionResult.Success;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Method is used to (de)serialize class specific information of this script action.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELDNAME_USE_DIALOG, m_bUseDialog);
            info.AddValue(FIELDNAME_USE_TRIGGER_NR, m_strTrigger);
            info.AddValue(FIELDNAME_CENTER_DISPLAY_AT_CURSOR, m_bCenterDisplayAtCursor);
        }

        #endregion

        #region IScriptActionInfo Members

        public string Text => Resources.IDS_ACTION_GOTO_TRIGGER_TEXT;

        public string Category => Resources.IDS_ACTION_CURSOR_CATEGORY;

        public string HelpText
        {
            get
            {
                // With the dialog on, the number is asked for at run time, so help does not show
                // the stored one.
                if (m_bUseDialog)
                {
                    return Resources.IDS_ACTION_GOTO_TRIGGER_HELP_TEXT_1;
                }
                else
                {
                    if (string.IsNullOrEmpty(m_strTrigger))
                    {
                        return Resources.IDS_ACTION_GOTO_TRIGGER_HELP_NOTCONFIGURED;
                    }

                    return string.Format(Resources.IDS_ACTION_GOTO_TRIGGER_HELP_TEXT_2, m_strTrigger);
                }
            }
        }

        public Image Image => Resources.curs_ctrl_trig_Go_to_icon_32x32;

        #endregion

        #region IConfigurable Members

        public DialogResult Configure(IWin32Window owner)
        {
            DialogResult dlgResult = DialogResult.Cancel;

            using (GoToTriggerConfigurationDialog configDlg = new GoToTriggerConfigurationDialog())
            {
                configDlg.TriggerNumber = m_strTrigger;
                configDlg.UseDialog = m_bUseDialog;
                configDlg.CenterDisplayAtCursor = m_bCenterDisplayAtCursor;
                dlgResult = configDlg.ShowDialog(owner);
                if (dlgResult == DialogResult.OK)
                {
                    m_bUseDialog = configDlg.UseDialog;
                    m_bCenterDisplayAtCursor = configDlg.CenterDisplayAtCursor;
                    // The dialog's trigger number is kept only when the run-time dialog is off.
                    // With it on, the previous number stays and becomes the dialog's start value.
                    if (!m_bUseDialog)
                    {
                        m_strTrigger = configDlg.TriggerNumber;
                    }
                }
            }

            return dlgResult;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles an error that occured during execution of the action.
        /// Needed to be able to handle correctly when action is used in manual action or as script action.
        /// </summary>
        /// <param name="context">The script context.</param>
        /// <param name="message">The error message.</param>
        /// <param name="actionResult">The error indicator.</param>
        /// <returns></returns>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            // With no script context, the message goes to PERC_ASSERT at Info severity and the
            // given result is returned unchanged.
            if (context != null)
            {
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.percInformational);
            }

            return actionResult;
        }

        /// <summary>
        /// Moves the active display to the configured trigger.
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            Display aDisplay = DisplayHelper.GetActiveDisplay();
            if (aDisplay == null)
            {
                cError = string.Format(Resources.IDS_ACTION_GOTO_TRIGGER_NO_DISPLAY);
                return false;
            }

            // Empty trigger text leaves 0. The run-time dialog shows 0 as its start value, and
            // without the dialog SetDisplayToTrigger rejects it as below 1.
            double fTriggerStart = 0;
            if (!string.IsNullOrEmpty(m_strTrigger))
            {
                fTriggerStart = Helper.GetDoubleValue(m_strTrigger);
            }
            // Math.Round uses round-half-to-even, so 2.5 gives 2 and 3.5 gives 4.
            int nTrigger = (int)Math.Round(fTriggerStart);

            if (m_bUseDialog)
            {
                using (GoToTriggerDialog aDlg = new GoToTriggerDialog())
                {
                    aDlg.txtTriggerNumber.Text = nTrigger.ToString();
                    // Cancelling the dialog is not an error. The action continues with the start
                    // value.
                    if (aDlg.ShowDialog() == DialogResult.OK)
                    {
                        // Typed text must be a whole number. "2.5" is reported as an error here,
                        // unlike the stored value, which is rounded.
                        if (!int.TryParse(aDlg.txtTriggerNumber.Text, out nTrigger))
                        {
                            cError = string.Format(Resources.IDS_ACTION_GOTO_TRIGGER_NO_NUMBER, aDlg.txtTriggerNumber.Text);
                            return false;
                        }
                    }
                }
            }

            // Without the dialog, a number past the last sweep fails. With the dialog, it is
            // clamped to the last sweep instead.
            bool bGotoExactTrigger = !m_bUseDialog; // INI file (no dialog) -> goto exact trigger, dialog -> goto first sweep smaller
            if (!SetDisplayToTrigger(aDisplay, ref nTrigger, bGotoExactTrigger))
            {
                cError = string.Format(Resources.IDS_ACTION_GOTO_TRIGGER_ERROR, nTrigger);
                return false;
            }

            // With the dialog, the number actually used (after clamping) becomes the next run's
            // start value and is saved by GetObjectData.
            if (m_bUseDialog)
            {
                m_strTrigger = nTrigger.ToString();
            }
            cError = string.Empty;
            return true;
        }

        /// <summary>
        /// Sets the active display to the trigger.
        /// </summary>
        /// <param name="aDisplay"></param>
        /// <param name="nTrigger"></param>
        /// <param name="bGotoExact"></param>
        /// <returns></returns>
        private bool SetDisplayToTrigger(Display aDisplay, ref int nTrigger, bool bGotoExact)
        {
            // Triggers count from 1. Zero and negative numbers fail before the display is touched.
            if (nTrigger < 1)
            {
                return false;
            }

            bool bGoToSweep = false;

            TimeDisplay timeDisplayClass = aDisplay.ComInterface as TimeDisplay;
            DLayout aLayout = timeDisplayClass != null ? timeDisplayClass.Layout : null;

            // Without a TimeDisplay that has a layout, nothing moves and false is returned.
            if (aLayout != null && timeDisplayClass != null)
            {
                IDView aCurrentView;
                timeDisplayClass.GetView(DisplayModeType.defaultMode, out aCurrentView);

                IReviewSweep aReviewSweepView = aCurrentView as IReviewSweep;

                if (aReviewSweepView != null)
                {
                    // Get the number of reviewed sweeps.
                    int nEndSweepInView;
                    int iSumSweeps;
                    aReviewSweepView.GetSweepsSummary(out nEndSweepInView, out iSumSweeps);
                    // In exact mode 12 fails when there are 8 sweeps. Otherwise the following Min
                    // clamps it to 8.
                    if (bGotoExact)
                    {
                        if (nTrigger > iSumSweeps)
                        {
                            return false;
                        }
                    }

                    // Sets the current number to the tigger.
                    nTrigger = Math.Min(iSumSweeps, nTrigger);
                }
                else // not ReviewSweepView (no sweeps displayed)
                {
                    IDataSrc aDataSrc = DisplayHelper.GetActiveDataSource();
                    if (aDataSrc != null && nTrigger <= aDataSrc.Sweeps.Count)
                    {
                        IDataSweep aDataSweep = aDataSrc.Sweeps[nTrigger];
                        if (aDataSweep != null)
                        {
                            double dXPos = aDataSweep.TriggerTime;
                            // On success the display moves to the sweep's trigger time and SweepID
                            // is left alone. If the move fails, SweepID is set instead.
                            if (GoToXPosition(dXPos.ToString(), m_bCenterDisplayAtCursor))
                            {
                                return true;
                            }
                        }
                    }
                }

                // Sets the current number to the tigger.
                nTrigger = Math.Max(1, nTrigger);

                // Only when the new "cursor" position is different from the previous, the display will scroll.
                if (aLayout.SweepID != nTrigger)
                {
                    aLayout.SweepID = nTrigger;
                }

                // Success is reported even when SweepID already had this value and nothing
                // scrolled.
                bGoToSweep = true;
            }
            return bGoToSweep;
        }

        /// <summary>
        /// Goto the given time position on the display
        /// </summary>
        /// <param name="XPosition">time position</param>
        /// <returns>success</returns>
        private bool GoToXPosition(string XPosition, bool bCenterDisplayAtCursor = true)
        {
            // Without a cursor navigator the move cannot be made, so the caller falls back to
            // setting SweepID.
            ICursorNavigation navigator = UserKeyManager.Instance.CursorNavigation;
            if (navigator == null)
            {
                return false;
            }
            NavigationKeyActionInfo nai = new NavigationKeyActionInfo();
            nai.NavigationKey = navigationKey.GotoXPosition;
            nai.Xposition = XPosition;
            nai.CenterDisplayOnCursor = bCenterDisplayAtCursor;
            navigator.DoKeyAction(nai);
            // Only OK counts as success. DoKeyAction reports its result through the info
            // object, not a return value.
            if (nai.ActionResult != NavigationKeyActionResultType.OK)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
