/*
 * Opens a VWB workbench file as a script step, whose only state is the file name, saved under one
 * key and edited through OpenVWBConfigurationDialog. RunAction refuses to run while Perception
 * reports itself busy, choosing the message from the busy flags. With no file name it passes the
 * owner window to the internal workbench's Open, failing when there is no owner. With a name it
 * calls OpenVWBThreadLoader, which opens the file on a new thread. Errors go to HandleError, which
 * notifies the user through the context or raises an assertion.
 */
using System;
using System.Runtime.Serialization;
using Perception.Win32;
using Perception.Interfaces;
using Perception.Common;
using Perception.Common.Helpers;
using System.Windows.Forms;


namespace Perception
{
    /// <summary>
    /// Class is used to open up an existing VWB file.
    /// </summary>
    public class OpenVWBAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        const string FIELDNAME_FILENAME = "VWB_FILENAME_FIELD";

        /// <summary>
        /// Empty means no file chosen; ExecuteAction then uses the workbench's own Open instead.
        /// </summary>
        string _strVWBFileName = string.Empty;

        public OpenVWBAction()
        {
            _strVWBFileName = string.Empty;
        }

        public OpenVWBAction(SerializationInfo info, StreamingContext context)
        {
            _strVWBFileName = Tools.GetValue(info, FIELDNAME_FILENAME, string.Empty);
        }

        public ScriptActionResult RunAction(IScriptContext context)
        {
            string cError = "";
            if (!ExecuteAction(context.OwnerWindow, out cError))
            {
                return HandleError(context, cError, ScriptActionResult.Error);
            }
            return ScriptActionResult.Success;
        }

        ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }
            return actionResult;
        }

        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            BusyReason reason;
            if (Misc.IsPerceptionBusy(out reason))
            {
                // Recording is tested before storage, so when both flags are set the recording
                // message wins; any other reason keeps the generic text.
                cError = string.Format(Properties.Resources.IDS_WARNING_BUSY_UNKNOWN, Environment.NewLine);
                if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.RecordingActive))
                {
                    cError = string.Format(Properties.Resources.IDS_WARNING_BUSY_RECORDING_LOAD,
                                                   Environment.NewLine);
                }
                else if (EnumHelper<BusyReason>.IsFlagSet(reason, BusyReason.StorageActive))
                {
                    cError = string.Format(Properties.Resources.IDS_WARNING_BUSY_STORING_LOAD,
                                                   Environment.NewLine);
                }
                return false;
            }

            if (string.IsNullOrEmpty(_strVWBFileName))
            {
                // Without an owner window an empty name is reported as an error instead of calling
                // Open.
                if (owner == null)
                {
                    cError = Properties.Resources.IDS_OPENVWB_EMPTYNAME;
                    return false;
                }

                GlobalManager.Instance.InternalWorkbench.Open(owner);
                cError = string.Empty;
                return true;
            }

            return OpenVWBFile(owner, _strVWBFileName, out cError);
        }

        /// <summary>
        /// Success means only that the loader thread was started: the file is opened on that
        /// thread, which skips a path that does not exist, so failures there never reach cError.
        /// </summary>
        private bool OpenVWBFile(IWin32Window owner, string vwbFileName, out string cError)
        {
            try
            {
                OpenVWBThreadLoader.LoadVWBFile(Common.ProgramProvider.Program, vwbFileName);
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                cError = e.Message;
                return false;
            }
            cError = string.Empty;
            return true;
        }

        #region ISerializable Members

        /// <summary>
        /// The deserialization constructor reads this key back with string.Empty as fallback.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELDNAME_FILENAME, _strVWBFileName);
        }

        #endregion

        #region IScriptActionInfo Members

        public string Text
        {
            get { return  Properties.Resources.IDS_OPENVWB_SCRIPTTEXT; }
        }

        public string Category
        {
            get { return Properties.Resources.IDS_OPENVWB_CATEGORY; }
        }

        public string HelpText
        {
            // With no file configured the resource is formatted with an empty name.
            get { return string.Format(Properties.Resources.IDS_OPENVWB_OPENING_FILE, _strVWBFileName); }
        }

        public System.Drawing.Image Image
        {
            get { return Properties.Resources.OpenVWB32x32; }
        }

        #endregion

        #region IConfigurable Members

        /// <summary>
        /// Returns OK whether or not the user confirmed; the name changes only when the dialog
        /// returns OK.
        /// </summary>
        public DialogResult Configure(IWin32Window owner)
        {
            using (Perception.OpenVWBConfigurationDialog form = new Perception.OpenVWBConfigurationDialog(Text))
            {
                form.VWBFileName = _strVWBFileName;
                if (form.ShowDialog(owner) == DialogResult.OK)
                {
                    _strVWBFileName = form.VWBFileName;
                }
            }
            return DialogResult.OK;
        }

        #endregion
    }
}
