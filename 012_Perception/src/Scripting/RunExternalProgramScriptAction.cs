/*
 * Starts an external program as a script step, using a configured file name, arguments and window
 * style. It can wait for the program to exit, either without a limit or up to a timeout. The six
 * settings are written by GetObjectData and read back by the deserialization constructor under the
 * same keys. Configure builds RunExternalProgramDlg once, refills it from the fields on every
 * call, and its DialogResultOK event copies the values back. That event is the only place where
 * Configure changes the fields. Disposing the action unhooks and disposes the cached dialog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common.Automation;
using Perception.Common.Helpers;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.Processing;
using Perception.Processing.UI;
using Perception.Properties;

namespace Perception.Scripting
{
    /// <summary>
    /// A <see cref="IScriptAction">script action</see> to execute an external program.
    /// </summary>
    public class RunExternalProgramScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable, IDisposable
    {
        #region private constants

        private const string FIELD_FILENAME = "Filename";
        private const string FIELD_ARGUMENTS = "Arguments";
        private const string FIELD_MODE = "Mode";
        private const string FIELD_WAIT = "Wait";
        private const string FIELD_USETIMEOUT = "UseTimeout";
        private const string FIELD_TIMEOUT = "Timeout";
        #endregion private constants
        #region private data

        private string m_strFilename = string.Empty;
        private string m_strArguments = string.Empty;
        /// <summary>
        /// New actions start minimized, but the deserialization constructor falls back to Normal,
        /// not to this value, when no mode is stored.
        /// </summary>
        private ProcessWindowStyle m_Mode = ProcessWindowStyle.Minimized;
        private bool m_bWait = false;
        private bool m_bUseTimeout = false;
        /// <summary>
        /// In milliseconds, one second by default. It is used only when both m_bWait and
        /// m_bUseTimeout are true.
        /// </summary>
        private int m_nTimeout = CommonAutomation.ConvertSecondsToMilliseconds(1d);
        /// <summary>
        /// Created on the first Configure call, then reused; it is released in Dispose.
        /// </summary>
        private RunExternalProgramDlg m_SetupDialog;
        private bool disposedValue;

        #endregion private data
        #region Construction and Destruction

        /// <summary>.ctor() - default constructor
        /// </summary>
        public RunExternalProgramScriptAction()
        {
            m_strFilename = String.Empty;
            m_strArguments = string.Empty;
        }

        /// <summary>.ctor() - deserialization constructor
        /// </summary>
        public RunExternalProgramScriptAction(SerializationInfo info, StreamingContext context)
        {
            // Field initializers run before this body, so each fallback here is the initial value
            // of its field, except the mode.
            m_strFilename = Tools.GetValue<string>(info, FIELD_FILENAME, m_strFilename);
            m_strArguments = Tools.GetValue<string>(info, FIELD_ARGUMENTS, m_strArguments);
            int nMode = Tools.GetValue<int>(info, FIELD_MODE, (int)ProcessWindowStyle.Normal);
            m_Mode = (ProcessWindowStyle)nMode;
            m_bWait = Tools.GetValue<bool>(info, FIELD_WAIT, m_bWait);
            m_bUseTimeout = Tools.GetValue<bool>(info, FIELD_USETIMEOUT, m_bUseTimeout);
            m_nTimeout = Tools.GetValue<int>(info, FIELD_TIMEOUT, m_nTimeout);
        }

        #endregion
        #region Implementation of IScriptAction

        /// <summary>
        /// Implementation of <see cref="IScriptAction.RunAction"/> that
        /// runs the action associated with this script action.
        /// </summary>
        /// <returns>
        /// An enumerated value that indicates success, warning or error as a return status of the action.
        /// </returns>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            // Disposing the Process only releases its handle. A program still running after the
            // wait, or when there is no wait, keeps running.
            using ( Process myProcess = new Process() )
            {
                myProcess.StartInfo.FileName = m_strFilename;
                myProcess.StartInfo.Arguments = m_strArguments;
                myProcess.StartInfo.WindowStyle = m_Mode;
                // Start throws if the file cannot be started. Nothing here catches that, so the
                // exception reaches the caller of RunAction.
                myProcess.Start();
                // A hidden window skips the input-idle wait. Otherwise the step waits until the
                // program's message loop is idle.
                if (myProcess.StartInfo.WindowStyle != ProcessWindowStyle.Hidden)
                {
                    TryWaitForInpuIdle(myProcess);
                }

                if (m_bWait == true)
                {
                    if (m_bUseTimeout == true)
                    {
                        // WaitForExit(int) returns false when the timeout elapses. The value is
                        // not checked, so the step still reports Success.
                        myProcess.WaitForExit(m_nTimeout);
                    }
                    else
                    {
                        myProcess.WaitForExit();
                    }
                }
            }

            // Neither the exit code nor whether the program finished affects the result.
            return ScriptActionResult.Success;

        }

        /// <summary>
        /// WaitForInputIdle throws InvalidOperationException for a process without a graphical
        /// interface, or one that has already exited. Returning false then keeps such programs from
        /// failing the step.
        /// </summary>
        private static bool TryWaitForInpuIdle(Process process)
        {
            try
            {
                return process.WaitForInputIdle();
            }
            catch (InvalidOperationException)
            {
                // We just ignore this exception!
                return false;
            }
        }

        #endregion
        #region Implementation of ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELD_FILENAME, m_strFilename);
            info.AddValue(FIELD_ARGUMENTS, m_strArguments);
            info.AddValue(FIELD_MODE, (int)m_Mode);
            info.AddValue(FIELD_WAIT, m_bWait);
            info.AddValue(FIELD_USETIMEOUT, m_bUseTimeout);
            info.AddValue(FIELD_TIMEOUT, m_nTimeout);
        }
        #endregion
        #region Implementation of IScriptActionInfo

        public string Category
        {
            get
            {
                return Resources.IDS_ACTION_CATEGORY_MISC;
            }
        }

        public string HelpText
        {
            get
            {
                // The configured file name is placed into the help text, so the script list shows
                // which program runs.
                return String.Format(Resources.IDS_ACTION_RUNEXTERNAL_HELP, m_strFilename);
            }
        }

        public System.Drawing.Image Image
        {
            get
            {
                return Resources.userkey_runexternal_icon_32x32;
            }
        }

        public string Text
        {
            get
            {
                return Resources.IDS_ACTION_RUNEXTERNAL_NAME;
            }
        }

        #endregion

        public DialogResult Configure(IWin32Window owner)
        {
            #region Settings Dialog

            // The dialog and its event subscription are created only once, so repeated Configure
            // calls never add a second handler.
            if (m_SetupDialog == null)
            {
                m_SetupDialog = new RunExternalProgramDlg(string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, Text));
                m_SetupDialog.DialogResultOK += SetupDialog_DialogResultOK;
                m_SetupDialog.ControlBox = true;
                m_SetupDialog.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                m_SetupDialog.MaximizeBox = false;
                m_SetupDialog.MinimizeBox = false;
                m_SetupDialog.ShowIcon = false;
                m_SetupDialog.ShowInTaskbar = false;
                m_SetupDialog.StartPosition = FormStartPosition.CenterParent;
            }

            #endregion
            #region Execute Settings Dialog

            // Refilled on every call, so values edited and then cancelled last time are replaced
            // by the stored settings.
            m_SetupDialog.Filename = m_strFilename;
            m_SetupDialog.Arguments = m_strArguments;
            m_SetupDialog.Mode = m_Mode;
            m_SetupDialog.Wait = m_bWait;
            m_SetupDialog.UseTimeout = m_bUseTimeout;
            m_SetupDialog.Timeout = m_nTimeout;
            DialogResult result = m_SetupDialog.ShowDialog(owner);

            return result;

            #endregion Execute Settings Dialog
        }

        /// <summary>
        /// Raised by the dialog on OK. It is the only place where Configure writes the settings
        /// back into the fields.
        /// </summary>
        private void SetupDialog_DialogResultOK(object sender, EventArgs e)
        {
            m_strFilename = m_SetupDialog.Filename;
            m_strArguments = m_SetupDialog.Arguments;
            m_Mode = m_SetupDialog.Mode;
            m_bWait = m_SetupDialog.Wait;
            m_bUseTimeout = m_SetupDialog.UseTimeout;
            m_nTimeout = m_SetupDialog.Timeout;
        }

        #region IDisposable Support
        private void Dispose(bool disposing)
        {
            // disposedValue makes a second Dispose call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_SetupDialog != null)
                    {
                        // The handler is removed before disposal so the dialog keeps no reference
                        // back to this action.
                        m_SetupDialog.DialogResultOK -= SetupDialog_DialogResultOK;
                        m_SetupDialog.Dispose();
                        m_SetupDialog = null;
                    }
                }
                disposedValue = true;
            }
        }
        /// <summary>
        /// Explicit implementation, so it can only be called through an IDisposable reference.
        /// There is no finalizer, so the dialog is released only when this is called.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion IDisposable Support
    }
}
