/*
 * Script action that makes one cursor of the active time display the active cursor. Its only
 * setting is the cursor number, which starts at 1. The number is read from and written to
 * serialization data under one key, and Configure changes it through
 * SetActiveCursorPropertiesForm. RunAction goes from the active display to the cursor collection
 * of its layout and sets the active index. A missing link or an out-of-range number makes it fail,
 * and HandleError then passes the failure to the script context or, when there is none, to an
 * informational assert.
 */
namespace Perception.UserKeys.Scripting
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    using Perception.Common;
    using Perception.Win32;
    using Perception.UserKeys.Properties;
    using Perception.Interfaces;
    using TimeDisplayLib;
    using TimeView;
    using Components;


    public class SetActiveCursorScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        #region INI file
        /* Currently only one INI file setting (active cursor) */
        private const string SELECTEDCURSOR_KEY = "SelectedCursor";
        #endregion

        public SetActiveCursorScriptAction()
        {
            ActiveCursor = 1;
        }

        public SetActiveCursorScriptAction(SerializationInfo info, StreamingContext context)
        {
            int selectedCursor = 1;
            // Data saved without the key falls back to cursor 1, the same value the default
            // constructor uses.
            ActiveCursor = Tools.GetValue<int>(info, SELECTEDCURSOR_KEY, selectedCursor);
        }

        private int ActiveCursor { get; set; }

        # region IScriptAction Members

        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            if (SetActiveCursor(ActiveCursor))
            {
                return ScriptActionResult.Success;
            }
            else
            {
                // The cursor number is put into the message so the user can see which cursor could
                // not be set.
                string cError =
                    string.Format(Resources.IDS_ACTION_SET_ACTIVE_CURSOR_ERROR_MESSAGE, ActiveCursor);
                // As in GoToTrigger, a failure here is reported as Error.
                return HandleError(context, cError, ScriptActionResult.Error);
            }
        }

        # endregion

        # region ISerializable Members

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(SELECTEDCURSOR_KEY, ActiveCursor);
        }

        #endregion

        # region IScriptActionInfo Members

        string IScriptActionInfo.Category
        {
            get
            {
                return Resources.IDS_ACTION_CURSOR_CATEGORY;
            }
        }

        Image IScriptActionInfo.Image
        {
            get
            {
                return Resources.curs_ctrl_SetActiveCursor_icon_32x32;
            }
        }

        string IScriptActionInfo.Text
        {
            get
            {
                return Resources.IDS_ACTION_SET_ACTIVE_CURSOR;
            }
        }

        string IScriptActionInfo.HelpText
        {
            get
            {
                return string.Format(Resources.IDS_ACTION_SET_ACTIVE_CURSOR_HELP, ActiveCursor);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns false at the first missing step: no active display, a display that is not a
        /// TimeDisplay, no layout, no CDCursors collection, or no active cursor item. The cursor
        /// number is checked only after all of these.
        /// </summary>
        private bool SetActiveCursor(int nCursor)
        {
            // Retrieve the active display
            Display aDisplay = DisplayHelper.GetActiveDisplay();
            if (aDisplay == null)
            {
                return false;
            }

            // The COM interface that will be used
            TimeDisplay tdc = aDisplay.ComInterface as TimeDisplay;
            if (null == tdc)
            {
                return false;
            }

            // This is the ActiveXUI::DLayout object.
            DLayout aLayout = tdc.Layout;
            if (aLayout == null)
            {
                return false;
            }


            TimeView.CDCursors aCursors = aLayout.Cursors as TimeView.CDCursors;
            if (aCursors == null)
            {
                return false;
            }

            if (aCursors.ActiveItem == null)
            {
                return false;
            }

            // Accepts 1 to Count, so the index is 1-based here. With two cursors, 0 and 3 fail
            // while 1 and 2 pass.
            if (nCursor <= 0 || nCursor > aCursors.Count)
            {
                return false;
            }

            aCursors.ActiveIndex = nCursor;

            return true;
        }

        /// <summary>
        /// Handles an error that occured during execution of the action.
        /// Needed to be able to handle correctly when action is used in
        /// manual action or as script action.
        /// </summary>
        /// <param name="context">The script context.</param>
        /// <param name="message">The error message.</param>
        /// <param name="actionResult">The error indicator.</param>
        /// <returns></returns>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            // Without a context, the message only goes to an informational assert and the given
            // result is returned unchanged. With a context, its NotifyUser decides the returned
            // result.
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
        #endregion

        #region IConfigurable Members

        DialogResult IConfigurable.Configure(IWin32Window owner)
        {
            using (SetActiveCursorPropertiesForm f = new SetActiveCursorPropertiesForm())
            {
                // The form starts with the current number, and only OK stores the new one. Because
                // the form maps any value other than 2 to cursor 1, a stored 3 becomes 1 after OK.
                f.ActiveCursor = ActiveCursor;
                DialogResult dlgResult = f.ShowDialog(owner);
                if (dlgResult == DialogResult.OK)
                {
                    ActiveCursor = f.ActiveCursor;
                }
                return dlgResult;
            }
        }
        #endregion
    }
}
