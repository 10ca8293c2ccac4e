/*
 * Base for cursor-navigation script actions. RunAction asks the subclass for a
 * NavigationKeyActionInfo, hands it to the CursorNavigation instance and turns a missing instance,
 * missing configuration or nonzero ActionResult into an error through HandleError. Subclasses
 * supply serialization data, image, text and help text through internal abstract members. The
 * explicit interface implementations forward to those members, while the category is fixed here.
 */
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Drawing;
using Perception.Common;
using Perception.Interfaces;
using Perception.Win32;
using Perception.UserKeys.Properties;

namespace Perception.UserKeys.Scripting
{
    public abstract class CursorKeyBaseScriptAction : IScriptAction, ISerializable, IScriptActionInfo
    {
        #region IScriptAction Members

        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            // handle errors by calling NotifyUser
            var cursorNavigationControl = UserKeyManager.Instance.CursorNavigation;
            if (cursorNavigationControl == null)
            {
                return HandleError(context, Resources.IDS_ACTION_ERROR_NO_INSTANCE, ScriptActionResult.Error);
            }

            // The context may be null, in which case the subclass receives a null owner window.
            IWin32Window ownerWindow = null;
            if (context != null)
            {
                ownerWindow = context.OwnerWindow;
            }
            // A null result from the subclass counts as unconfigured and is reported as a
            // configuration error.
            var navigationKeyActionInfo = GetNavigationKeyActionInfo(ownerWindow);
            if (navigationKeyActionInfo == null)
            {
                return HandleError(context, Resources.IDS_ACTION_ERROR_NO_CONFIG, ScriptActionResult.Error);
            }

            if (navigationKeyActionInfo.NavigationKey == navigationKey.GotoXPosition
                && navigationKeyActionInfo.Xposition == "")
            {
                // not configured, can't be done, but no error
                return ScriptActionResult.Success;
            }

            // DoKeyAction reports its outcome by writing ActionResult on the same info object,
            // which is checked next. Zero means success.
            cursorNavigationControl.DoKeyAction(navigationKeyActionInfo);

            if (navigationKeyActionInfo.ActionResult != 0)
            {
                // The nonzero code is turned into message text by ActionResult2String.
                return HandleError(context, NavigationKeyActionInfo.ActionResult2String(navigationKeyActionInfo.ActionResult), ScriptActionResult.Error);
            }

            return ScriptActionResult.Success;
        }

        internal abstract NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow);

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The explicit implementation forwards to an internal abstract method, so subclasses
        /// implement serialization without exposing it publicly.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        internal abstract void GetObjectData(SerializationInfo info, StreamingContext context);

        #endregion

        #region IScriptActionInfo Members

        Image IScriptActionInfo.Image
        {
            get { return Image; }
        }

        string IScriptActionInfo.Text
        {
            get { return Text; }
        }

        string IScriptActionInfo.HelpText
        {
            get { return HelpText; }
        }

        string IScriptActionInfo.Category
        {
            get { return Resources.IDS_ACTION_CURSOR_CATEGORY; }
        }

        internal abstract Image Image { get; }
        internal abstract string Text { get; }
        internal abstract string HelpText { get; }

        #endregion

        /// <summary>
        /// With a context, the user is notified, and the result NotifyUser returns replaces the one
        /// passed in. Without a context, an internal-severity assertion is raised and the passed
        /// result is returned unchanged.
        /// </summary>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_INTERNAL);
            }

            return actionResult;
        }
    }
}
