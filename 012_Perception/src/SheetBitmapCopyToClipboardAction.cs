/*
 * Copies a bitmap of the sheet to the Windows clipboard as a script step with no settings of its
 * own. RunAction fetches the image through BitmapCopyHelper and places it on the clipboard. Any
 * error text goes to HandleError, which notifies the user through the context or raises an
 * assertion. Having no fields, it writes nothing when serialized.
 */
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception;
using Perception.Win32;

namespace Perception
{
    class SheetBitmapCopyToClipboardAction : Perception.Interfaces.IScriptAction,
                                              ISerializable,
                                              Perception.Interfaces.IScriptActionInfo
    {
        #region IScriptAction Members

        Perception.Interfaces.ScriptActionResult Perception.Interfaces.IScriptAction.RunAction(Perception.Interfaces.IScriptContext context)
        {
            string cError = "";
            if (!ExecuteAction(context.OwnerWindow, out cError))
            {
                return HandleError(context, cError, Perception.Interfaces.ScriptActionResult.Error);
            }
            return Perception.Interfaces.ScriptActionResult.Success;
        }

        Perception.Interfaces.ScriptActionResult HandleError(Perception.Interfaces.IScriptContext context, string message, Perception.Interfaces.ScriptActionResult actionResult)
        {
            if (context != null)
            {
                // The result returned by the context replaces the default Error result.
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
            Bitmap map = null;

            // On failure cError holds the helper's message.
            if (!BitmapCopyHelper.GetSheetBitmap(out map, out cError))
                return false;

            // Clipboard.SetImage needs a single-threaded apartment thread and throws on any other.
            Clipboard.SetImage(map);

            cError = "";
            return true;
        }
        #endregion

        #region IScriptActionInfo Members

        Image Perception.Interfaces.IScriptActionInfo.Image
        {
            get { return Properties.Resources.CopySheetToClipBoard_32x32; }
        }

        public string Text
        {
            get { return Properties.Resources.IDS_ACTION_SHEETBITMAP_TO_CLP_NAME; }
        }

        /// <summary>
        /// Fixed text, since this action has nothing to configure.
        /// </summary>
        public string HelpText
        {
            get { return  Properties.Resources.IDS_ACTION_SHEETBITMAP_TO_CLP_HELP; }
        }

        public string Category
        {
            get { return Properties.Resources.IDS_ACTION_SHEETBITMAP_TO_CLP_CATEGORY; }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Nothing to store, as the class has no fields.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // do not do anything here
        }

        #endregion
    }
}
