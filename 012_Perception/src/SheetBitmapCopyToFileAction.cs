/*
 * Saves a bitmap of the sheet to a file whose path comes from the FileNameBuilder in m_builder, as
 * a configurable, serializable script step. New instances default to Sheet_%autonumber%.png in the
 * user's Personal folder. Deserialized instances take a stored builder or rebuild one from
 * separate legacy fields. RunAction gets the image from BitmapCopyHelper and has the same helper
 * save it with m_builder, sending any error text to HandleError. Configure edits a clone and
 * adopts it only on OK with a usable name.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.IO;
using System.Windows.Forms;
using Perception;
using Perception.Core.FileSystem;
using Perception.Win32;
using Perception.Interfaces;

namespace Perception
{
    class SheetBitmapCopyToFileAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        /// <summary>
        /// Key for the whole builder, written by GetObjectData after CombineWithClassname adds the
        /// class-name prefix.
        /// </summary>
        const string FieldFilenameBuilder = "FileNameBuilder";

        const string DefaultBitmapFilename = "Sheet_%autonumber%.png";

        /// <summary>
        /// Legacy keys, read only by the deserialization constructor when no whole builder is
        /// found.
        /// </summary>
        const string FOLDER = "Folder";
        const string FILENAME = "FileName";
        const string EXTENSION = "Extension";
        const string INCLRECNAME = "InclRecName";
        const string INCLTRIGNUM = "InclTrigNum";

        /// <summary>
        /// Set by Init, by the deserialization constructor, or by Configure.
        /// </summary>
        FileNameBuilder m_builder;

        public SheetBitmapCopyToFileAction()
        {
            Init();
        }

        public SheetBitmapCopyToFileAction(SerializationInfo info, StreamingContext context)
        {
            // The field is still unassigned, so null is the fallback here.
            m_builder = (FileNameBuilder)Tools.GetValue(info, CombineWithClassname(FieldFilenameBuilder), m_builder);
            if (m_builder == null)
            {
                m_builder = new FileNameBuilder();
                m_builder.FormattedFolder = (string)Tools.GetValue(info, CombineWithClassname(FOLDER), m_builder.FormattedFolder);
                m_builder.FormattedFile = (string)Tools.GetValue(info, CombineWithClassname(FILENAME), m_builder.FormattedFile);
                // The legacy value is stored without a dot; png becomes .png.
                m_builder.Extension = "." + ((string)Tools.GetValue(info, CombineWithClassname(EXTENSION), m_builder.Extension));
                m_builder.AddRecNameToFile = (bool)Tools.GetValue(info, CombineWithClassname(INCLRECNAME), m_builder.AddRecNameToFile);
                m_builder.AddTriggerNumberToFile = (bool)Tools.GetValue(info, CombineWithClassname(INCLTRIGNUM), m_builder.AddTriggerNumberToFile);
            }
        }

        #region IScriptAction Members

        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            string cError = "";
            if (!ExecuteAction(context.OwnerWindow, out cError))
            {
                return HandleError(context, cError, ScriptActionResult.Error);
            }
            return ScriptActionResult.Success;
        }

        /// <summary>
        /// With a context, its NotifyUser decides the returned result; without one an error
        /// assertion is raised and actionResult is returned as given.
        /// </summary>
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
            Bitmap map = null;

            // Unlike the display action, the sheet bitmap is fetched without naming a display.
            if (!BitmapCopyHelper.GetSheetBitmap(out map, out cError))
                return false;

            cError = "";
            return BitmapCopyHelper.SaveImageToFile(map, m_builder, out cError);
        }

        private void Init()
        {
            m_builder = new FileNameBuilder();
            m_builder.FormattedFullFileName =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DefaultBitmapFilename);
        }

        /// <summary>
        /// Gives SheetBitmapCopyToFileAction.Folder for FOLDER, since everything up to the last dot
        /// is removed. Keys follow the runtime class name, so a rename would leave saved data
        /// unread.
        /// </summary>
        private string CombineWithClassname(string item)
        {
            string classname = GetType().ToString();
            int index = classname.LastIndexOf('.');
            return classname.Remove(0, index + 1) + "." + item;
        }

        /// <summary>
        /// Fails for a null path, an empty name, or a whitespace name such as "  .png".
        /// </summary>
        private bool IsNameOK(string strFileName)
        {
            return !string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(strFileName));
        }
        #endregion

        #region IScriptActionInfo Members

        Image IScriptActionInfo.Image
        {
            get { return Properties.Resources.CopySheetToFile_32x32; }
        }

        public string Text
        {
            get { return  Properties.Resources.IDS_ACTION_SHEETBITMAP_TO_FILE_NAME; }
        }

        public string HelpText
        {
            get
            {
                string file = string.Empty;
                // Without a builder or a non-empty full name, the not-configured text is shown.
                if ((m_builder != null) && (!string.IsNullOrEmpty(m_builder.FormattedFullFileName)))
                {
                    file = m_builder.FormattedFullFileName;
                }

                if (string.IsNullOrEmpty(file))
                    return Properties.Resources.IDS_ACTION_SHEETBITMAP_TO_FILE_HELP_NOTCONFIGURED;
                return string.Format(Properties.Resources.IDS_ACTION_SHEETBITMAP_TO_FILE_HELP, file);

            }
        }

        public string Category
        {
            get { return Properties.Resources.IDS_ACTION_SHEETBITMAP_TO_FILE_CATEGORY; }
        }
        #endregion

        #region ISerializable Members

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the whole builder is written; the legacy keys are never produced.
            if (info == null) return;

            info.AddValue(CombineWithClassname(FieldFilenameBuilder), m_builder);
        }

        #endregion

        #region IConfigurable Members

        public DialogResult Configure(IWin32Window owner)
        {
            DialogResult result = DialogResult.Cancel;
            // Logs a warning and rebuilds the default builder so the Clone below has an object.
            if (m_builder == null)
            {
                percLib32.PERC_ASSERT_WARNING(false, "m_builer is null this is unexpected");
                Init();
            }

            // Editing a clone means Cancel leaves m_builder untouched.
            FileNameBuilder m_builderTemp = m_builder.Clone();

            using (BitmapCopyToFilePropertiesForm form = new BitmapCopyToFilePropertiesForm(Text, m_builderTemp))
            {
                // An unusable stored name is swapped for the default path before the dialog shows
                // it.
                if ((m_builderTemp != null) && (!IsNameOK(m_builderTemp.FormattedFullFileName)))
                {
                    m_builderTemp.FormattedFullFileName =
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DefaultBitmapFilename);
                }
                form.textBoxOutput.Text = m_builderTemp.FormattedFullFileName;
                result = form.ShowDialog(owner);
                // The dialog result is returned even when a name confirmed with OK is rejected and
                // nothing changes.
                if ((result == DialogResult.OK) && (IsNameOK(form.Builder.FormattedFullFileName)))
                {
                    // The form's builder is cloned so the action keeps its own object after the
                    // form is disposed.
                    m_builder = form.Builder.Clone();
                }
            }

            return result;

        }
        #endregion
    }
}
