/*
 * Script actions that drive the acquisition system. Five concrete subclasses each supply only an
 * action kind, an icon, a label and help text, and the abstract base does all the work. On
 * construction, including deserialization, the base looks up the acquisition system and its
 * all-recorders group. RunAction re-initializes if the group is missing, checks that mainframes
 * and recorders exist, then dispatches the command. With an owner window the command runs directly
 * on the calling thread; without one it is marshalled onto the primary workbook's UI thread.
 * Errors go to the user through the script context, or to an assertion when there is no context.
 */
using Perception.ILO.Engine;
using Perception.SensorManagement;
using Perception.Win32;
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.Common;
using Perception.Properties;
using Perception.EngineCommon;

namespace Perception
{
    internal class StartAcquisition : AcquisitionScriptAction
    {
        #region IScriptAction Members

        internal override AcuisitionKeyAction AcqAction
        {
            get { return AcuisitionKeyAction.Run; }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return Resources.acq_ctrl_key_start_icon_green_32x32;
            }
        }

        public override string Text
        {
            get
            {
                return Resources.userkey_acqStart_Text;
            }
        }

        public override string HelpText
        {
            get
            {
                return Resources.userkey_acqStart_HelpText;
            }
        }
        #endregion
    }

    internal class StopAcquisition : AcquisitionScriptAction
    {
        #region IScriptAction Members

        internal override AcuisitionKeyAction AcqAction
        {
            get { return AcuisitionKeyAction.Stop; }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return Resources.acq_ctrl_key_stop_icon_red_32x32;
            }
        }

        public override string Text
        {
            get
            {
                return Resources.userkey_acqStop_Text;
            }
        }

        public override string HelpText
        {
            get
            {
                return Resources.userkey_acqStop_HelpText;
            }
        }
        #endregion
    }

    /// <summary>
    /// The Pause kind is presented with the preview icon, label and help text resources.
    /// </summary>
    internal class PauseAcquisition : AcquisitionScriptAction
    {
        #region IScriptAction Members

        internal override AcuisitionKeyAction AcqAction
        {
            get { return AcuisitionKeyAction.Pause; }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return Resources.acq_ctrl_key_preview_icon_32x32;
            }
        }

        public override string Text
        {
            get
            {
                return Resources.userkey_acqPreview_Text;
            }
        }

        public override string HelpText
        {
            get
            {
                return Resources.userkey_acqPreview_HelpText;
            }
        }
        #endregion
    }


    internal class ManualTriggerAcquisition : AcquisitionScriptAction
    {
        #region IScriptAction Members

        internal override AcuisitionKeyAction AcqAction
        {
            get { return AcuisitionKeyAction.Trigger; }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return Resources.acq_ctrl_key_trigger_icon_hbkgreen_32x32;
            }
        }

        public override string Text
        {
            get
            {
                return Resources.userkey_acqTrigger_Text;
            }
        }

        public override string HelpText
        {
            get
            {
                return Resources.userkey_acqTrigger_HelpText;
            }
        }
        #endregion
    }


    /// <summary>
    /// TriggerArm does not go through the group command handler; the base class arms each mainframe
    /// individually instead.
    /// </summary>
    internal class TriggerArmAcquisition : AcquisitionScriptAction
    {
        #region IScriptAction Members

        internal override AcuisitionKeyAction AcqAction
        {
            get { return AcuisitionKeyAction.TriggerArm; }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return Resources.acq_ctrl_key_trigger_arm_icon_32x32;
            }
        }

        public override string Text
        {
            get
            {
                return Resources.userkey_TriggerArm_Text;
            }
        }

        public override string HelpText
        {
            get
            {
                return Resources.userkey_TriggerArm_HelpText;
            }
        }
        #endregion
    }

    /// <summary>
    /// Subclasses only choose AcqAction and the presentation strings; validation, threading and
    /// dispatch all live here and are shared by every action kind.
    /// </summary>
    internal abstract class AcquisitionScriptAction : IScriptAction, ISerializable, IScriptActionInfo
    {
        /// <summary>
        /// Lets ExecuteAsyncCommand re-enter itself through BeginInvoke on the workbook's thread.
        /// </summary>
        private delegate void ExecuteAsyncCommandDelegate();

        private CtrlAcquisitionSystem m_AcquisitionSystem;
        /// <summary>
        /// Filled by Init and may stay null when the system has no group; RunAction and
        /// ExecuteAction both check it before use.
        /// </summary>
        private CtrlGroup m_GroupAll;

        internal abstract AcuisitionKeyAction AcqAction
        {
            get;
        }

        public abstract System.Drawing.Image Image
        {
            get;
        }

        public abstract string Text
        {
            get;
        }

        public abstract string HelpText
        {
            get;
        }

        /// <summary>
        /// Shared by all subclasses, so every acquisition action falls in the same category.
        /// </summary>
        public string Category
        {
            get
            {
                return Resources.userkey_acqCategory;
            }
        }

        public AcquisitionScriptAction()
        {
            Init();
        }

        /// <summary>
        /// Serialized data is ignored and the references are rebuilt from the factory, matching
        /// GetObjectData, which writes nothing; an instance round-trips as its concrete type alone.
        /// </summary>
        public AcquisitionScriptAction(SerializationInfo info, StreamingContext context)
        {
            Init();
        }

        private void Init()
        {
            m_AcquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            m_GroupAll = m_AcquisitionSystem.Groups.GroupAll;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        public ScriptActionResult RunAction(IScriptContext context)
        {
            string cError = "";

            // Retries the lookup when the group was unavailable earlier, for example at
            // construction time.
            if (m_GroupAll == null)
                Init();

            if (!ExecuteAction(context.OwnerWindow, out cError))
                return HandleError(context, cError, ScriptActionResult.Error);

            return ScriptActionResult.Success;
        }

        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            // The value NotifyUser returns replaces the Error result, so the context decides what
            // the script finally receives.
            if (context != null)
                actionResult = context.NotifyUser(this, message, actionResult);
            else
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);

            return actionResult;
        }

        /// <summary>
        /// Checks run in order: no mainframes, then a null group, then an empty group; the last two
        /// give the same NoRecorders message.
        /// </summary>
        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            if (m_AcquisitionSystem.MainFrames.Count < 1)
            {
                cError = Resources.userkey_acqErr_NoMainframes;
                return false;
            }

            if (m_GroupAll == null)
            {
                cError = Resources.userkey_acqErr_NoRecorders;
                return false;
            }

            if (m_GroupAll.Recorders.Count < 1)
            {
                cError = Resources.userkey_acqErr_NoRecorders;
                return false;
            }

            // Returning true means the command was issued, not finished: on the BeginInvoke path
            // it has not run yet when this returns.
            if (owner != null)
                DoAsyncCommand();
            else
                ExecuteAsyncCommand();

            cError = string.Empty;
            return true;
        }

        private void ExecuteAsyncCommand()
        {
            Workbook workbook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
            // Off the workbook's thread the method posts itself back and returns at once; the
            // posted call then finds InvokeRequired false and runs the command.
            if (workbook.InvokeRequired)
            {
                workbook.BeginInvoke(new ExecuteAsyncCommandDelegate(ExecuteAsyncCommand));
                return;
            }

            DoAsyncCommand();
        }

        private void DoAsyncCommand()
        {
            // A handler is created per command over the all-recorders group and disposed after the
            // switch, even for Trigger and TriggerArm, which do not use it.
            AsynchCommandHandler commandHandler = new AsynchCommandHandler(null, m_GroupAll);

            // Any action value without a case falls through and does nothing.
            switch (AcqAction)
            {
                case AcuisitionKeyAction.Run:
                    commandHandler.Run();
                    break;
                case AcuisitionKeyAction.Stop:
                    commandHandler.Stop();
                    break;
                case AcuisitionKeyAction.Pause:
                    commandHandler.Pause();
                    break;
                case AcuisitionKeyAction.Trigger:
                    m_GroupAll.ManualTrigger();
                    break;
                case AcuisitionKeyAction.TriggerArm:
                    TriggerArm();
                    break;
            }

            commandHandler.Dispose();
        }

        private void TriggerArm()
        {
            if (m_AcquisitionSystem == null)
                return;

            // Mainframes are indexed from 1 through Count inclusive; with Count 3 the loop arms
            // frames 1, 2 and 3, skipping null entries.
            for (int index = 1; index <= m_AcquisitionSystem.MainFrames.Count; index++)
            {
                if (m_AcquisitionSystem.MainFrames[index] != null)
                    m_AcquisitionSystem.MainFrames[index].TriggerArm();
            }
        }
    }
}
