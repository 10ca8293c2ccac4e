/*
 * Clears the value logger's log when the script runs, and gives the script editor this action's
 * icon, display name, category and a help text. The help text includes the logger's current full
 * path. The action has no state of its own. The serialization constructor and GetObjectData are
 * both empty, so a saved and reloaded action behaves exactly like a new one.
 */
namespace Perception.Scripting
{
    using Interfaces;
    using Perception.Properties;
    using Perception.Win32;
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;

    [Serializable]
    public class ClearLogFileScriptAction : IScriptAction, ISerializable, IScriptActionInfo
    {
        #region Construction/Destruction
        public ClearLogFileScriptAction() {
        }
        public ClearLogFileScriptAction(SerializationInfo info, StreamingContext context) {
        }
        #endregion

        #region Error  Handling
        /// <summary>
        /// Passes the message to the script context, whose NotifyUser may return a different
        /// result. With no context, it raises an error-severity assert and returns the given result
        /// unchanged.
        /// </summary>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult) {
            if(context != null) {
                actionResult = context.NotifyUser(this, message, actionResult);
            } else {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }
            return actionResult;
        }
        #endregion

        #region IScriptAction Members
        /// <summary>
        /// The context is not used. The result is always Success; an exception thrown by ClearLog
        /// propagates to the caller.
        /// </summary>
        ScriptActionResult Perception.Interfaces.IScriptAction.RunAction(IScriptContext context) {
            ScriptActionResult eResult = ScriptActionResult.Success;

            Controls.ValueLogger.ValueLogger.Instance.ClearLog();

            return eResult;
        }
        #endregion

        #region ISerializable Members
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
        }
        #endregion

        #region IScriptActionInfo Members
        Image IScriptActionInfo.Image {
            get {
                return Resources.userkey_Clear_log_icon_32x32;
            }
        }
        string IScriptActionInfo.Text {
            get {
                return Resources.IDS_ACTION_CLEARLOG_FILE_NAME;
            }
        }
        string IScriptActionInfo.HelpText {
            get {
                // Formatted again on every read, so the help text shows the logger path as it is
                // at that moment.
                return String.Format(Resources.IDS_ACTION_CLEARLOG_FILE_HELP, Perception.Controls.ValueLogger.ValueLogger.Instance.FullPath);
            }
        }
        string IScriptActionInfo.Category {
            get {
                return Resources.IDS_ACTION_MANUALLOG_CATEGORY;
            }
        }
        #endregion
    }
}
