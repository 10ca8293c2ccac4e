namespace Perception
{
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    using Common.Helpers;

    using Interfaces;

    using Properties;

    using UserKeys;

    using Win32;

    /// <summary>
    /// An action which will be performed in a script-recipe to copy a bitmap from the display to the clipboard.
    /// </summary>
    internal class DisplayBitmapCopyToClipboardAction : IScriptAction, ISerializable, IScriptActionInfo
    {
        #region Interface Implementation

        /// <summary>INTERFACE IMPLEMENTATION BEGIN { IScriptAction }. </summary>
        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            string cError;
            if (!ExecuteAction(context.OwnerWindow, out cError))
            {
                return HandleError(context, cError,
                    ScriptActionResult.Cancel );
            }
            return ScriptActionResult.Success;
        }

        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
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

        /// <summary>
        /// Runs the action.
        /// </summary>
        /// <param name="owner">
        /// The owner of the control which will receive the image
        /// </param>
        /// <param name="cError">
        /// The string to add error description to.
        /// </param>
        /// <returns>
        /// True if action is successful, otherwise False.
        /// </returns>
        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            Bitmap bitmap;
            if (!GetBitmap(out bitmap, out cError))
            {
                return false;
            }
            // Clipboard.SetImage needs an STA thread and throws if the clipboard cannot be opened.
            // Such exceptions are not turned into an error message here.
            Clipboard.SetImage(bitmap);
            cError = "";
            return true;
        }

        private bool GetBitmap(out Bitmap bitmap, out string cError)
        {
            bitmap = null;
            Components.Display display = UserKeys.DisplayHelper.GetActiveDisplay();
            if (display == null)
            {
                cError = string.Format( Resources.IDS_ACTION_DISPLAYBITMAP_NO_DISPLAY );
                return false;
            }
            // A display that cannot take focus is reported by its user name instead of being
            // captured.
            if (!display.CanFocus)
            {
                cError = string.Format( Resources.IDS_ACTION_DISPLAYBITMAP_NO_FOCUS, display.UserName );
                return false;
            }
            display.Focus();
            bitmap = ScreenCaptureHelper.CaptureControl(display);
            // A null capture is turned into an error message, so ExecuteAction never puts null on
            // the clipboard.
            if (bitmap == null)
            {
                cError = string.Format( Resources.IDS_ACTION_DISPLAYBITMAP_BITMAP_FAILED, display.UserName );
                return false;
            }
            cError = "";
            return true;
        }

        /// <summary>INTERFACE IMPLEMENTATION BEGIN { IScriptActionInfo }. </summary>
        Image IScriptActionInfo.Image { get { return Resources.CopyDisplayToClipboard_32x32; } }

        /// <summary>Gets the Name of the action.</summary>
        public string Text
        {
            get { return Resources.IDS_ACTION_DISPLAYBITMAP_TO_CLP_NAME; }
        }

        /// <summary>
        /// Gets the description of the action.
        /// </summary>
        public string HelpText
        {
            get { return Resources.IDS_ACTION_DISPLAYBITMAP_TO_CLP_HELP; }
        }

        /// <summary>
        /// Gets the category of the action.
        /// </summary>
        public string Category
        {
            get { return Resources.IDS_ACTION_DISPLAYBITMAP_TO_CLP_CATEGORY; }
        }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion Interface Implementation
    }
}
