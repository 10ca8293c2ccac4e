/*
 * Saves the real time formulas held by the RTFormulasManager singleton to an Excel or text file as
 * a script step. RunAction hands the work to ExecuteAction and turns a failure message into a user
 * notification through HandleError. ExecuteAction first checks that at least one formula has both
 * a name and an expression. It then takes the configured path, or asks for one in a save dialog,
 * and asks before overwriting an existing file. It passes the path and the formulas flag to
 * RTFormulaLoaderSaver, and on success it may show a finished dialog whose check box is written
 * back into the stored settings. Configure copies the four settings into
 * RTFormulasSaveConfigDialog and back, and GetObjectData writes the same four keys that the
 * deserialization constructor reads.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Interfaces;
using Perception.Win32;
using Perception.Properties;
using Perception.RTFormulaDatabase;

namespace Perception.Scripting
{
    /// <summary>
    /// A <see cref="IScriptAction">script action</see> to save real time data to a file.
    /// </summary>
    public class RTFormulasSaveAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        #region Private Constants

        /// <summary>
        /// Key names in the SerializationInfo. GetObjectData and the deserialization constructor
        /// must use the same strings, or settings written earlier no longer match on load.
        /// </summary>
        private const string FIELDNAME_FILENAME = "RF_FILENAME";
        private const string FIELDNAME_HIDE_OK_DIALOG = "RF_HIDE_OK_DIALOG";
        private const string FIELDNAME_FILETYPE = "RF_FILETYPE";
        private const string FIELDNAME_RTFORMULASFLAG = "RF_FORMULAS_FLAG";

        #endregion
        #region Private Data
        /// <summary>
        /// An empty value means the path is asked for at run time in a save dialog. HelpText also
        /// chooses a different message when it is empty.
        /// </summary>
        private string _fileName = string.Empty;

        /// <summary>
        /// When true, the finished dialog is skipped after a successful save. Each time that dialog
        /// is shown, this field is overwritten with its check box, so the choice carries into the
        /// next serialization.
        /// </summary>
        private bool _hideOKDialog;

        /// <summary>
        /// True selects the Excel writer and the xlsx filter in the save dialog; false selects the
        /// text writer and the txt filter.
        /// </summary>
        private bool _IsExcelFileType = true;

        /// <summary>
        /// Written to the stream as an int. On load, 0 becomes OnlyFormulas and any other
        /// value becomes FormulasAndPublishing.
        /// </summary>
        private enumRTFormulasFlag _rtFormulasFlag;
        #endregion

        #region Construction and Finalization

        /// <summary>.ctor() - default constructor
        /// </summary>
        public RTFormulasSaveAction()
        {
            _fileName = String.Empty;
        }

        /// <summary>.ctor - deserialization constructor
        /// </summary>
        public RTFormulasSaveAction(SerializationInfo info, StreamingContext context)
        {
            _fileName = Tools.GetValue<string>(info, FIELDNAME_FILENAME, String.Empty);
            _hideOKDialog = Tools.GetValue<bool>(info, FIELDNAME_HIDE_OK_DIALOG, false);
            _IsExcelFileType = Tools.GetValue<bool>(info, FIELDNAME_FILETYPE, true);
            int nFormulasFlag = Tools.GetValue<int>(info, FIELDNAME_RTFORMULASFLAG, 0);

            //0 means save all RTformulas,
            //other other means store only RF used by datarows
            if (nFormulasFlag == 0)
            {
                _rtFormulasFlag = enumRTFormulasFlag.OnlyFormulas;
            }
            else
            {
                _rtFormulasFlag = enumRTFormulasFlag.FormulasAndPublishing;
            }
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
            string cError;

            // A cancelled save dialog or a declined overwrite makes ExecuteAction return true, so
            // both end as Success without a file being written. The failure paths are no formulas,
            // no owner window for the file dialog, or a failed write, and they go to HandleError
            // with their message.
            if (!ExecuteAction(context.OwnerWindow, out cError))
            {
                return HandleError(context, cError, ScriptActionResult.Error);
            }

            return ScriptActionResult.Success;
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// With a context, the user is notified and the result returned by NotifyUser replaces
        /// actionResult. Without one, the message goes to PERC_ASSERT with error severity and
        /// actionResult is returned unchanged.
        /// </summary>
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
        /// Returns true on success or when the user backs out; returns false with cError set on
        /// failure. A null owner means no UI at all: no file dialog, no overwrite prompt and no
        /// finished dialog.
        /// </summary>
        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            string rtfFile = _fileName;
            RTFormulasManager realTimeFormulasManager = RTFormulasManager.Instance;
            // Checked before any dialog, so the user is not asked for a file name when there is
            // nothing to export.
            if (!CheckIfFormulasAreAvailable(realTimeFormulasManager))
            {
                cError = Resources.IDS_RTSave_NoRealTimeFormulasToBeExported;
                return false;
            }

            if (string.IsNullOrEmpty(rtfFile))
            {
                // The chosen path only goes into the local rtfFile, so _fileName stays empty and
                // the dialog appears again on every run.
                if (!GetNewFileName(owner, ref rtfFile, out cError))
                {
                    // Example: the user presses Cancel, cError is "" and the method returns true
                    // with nothing saved. With no owner, cError holds the no-folder message and
                    // the method returns false.
                    return string.IsNullOrEmpty(cError);
                }
            }
            else if (File.Exists(rtfFile) && (owner != null))
            {
                // This prompt only appears with an owner window; without one, an existing file
                // goes straight to the writer.
                string strMsg = string.Format(Resources.IDS_RTSave_FileAlreadyExists, rtfFile);
                strMsg += Environment.NewLine + Environment.NewLine + Resources.IDS_RTSave_Overwrite_File;
                // Button2 (No) is the default, so pressing Enter keeps the existing file;
                // answering No returns true with an empty error.
                if (PerceptionMessageBox.Show(owner, strMsg, Resources.IDS_RTSave_FileAlreadyExists2,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    cError = "";
                    return true;
                }
            }

            bool bGood = false;
            // The formulas flag is passed unchanged to whichever writer the file type selects.
            if (_IsExcelFileType)
            {
                bGood = RTFormulaLoaderSaver.SaveRTFormulasToExcelFile(rtfFile, _rtFormulasFlag, out cError);
            }
            else
            {
                bGood = RTFormulaLoaderSaver.SaveRTFormulasToFile(rtfFile, _rtFormulasFlag, out cError);
            }
            // Without an owner the save result is returned at once, and _hideOKDialog is left
            // untouched.
            if (owner == null)
            {
                return bGood;
            }

            if (bGood)
            {
                if (!_hideOKDialog)
                {
                    using (RTFormulasSaveFinishedDialog dlg = new RTFormulasSaveFinishedDialog(rtfFile))
                    {
                        dlg.Text = Text;
                        dlg.ShowDialog(owner);
                        // Ticking the box hides the dialog on later runs of this action, and
                        // GetObjectData stores that choice.
                        _hideOKDialog = dlg.chkDoNotShowAgain.Checked;
                    }
                }
            }

            return bGood;
        }

        /// <summary>
        /// Sets rtfFilename only when the dialog returns OK. Cancel returns false with an empty
        /// cError; a null owner returns false with a message, and the caller tells these apart by
        /// cError.
        /// </summary>
        private bool GetNewFileName(IWin32Window owner, ref string rtfFilename, out string cError)
        {
            if (owner == null)
            {
                cError = Resources.IDS_RTSave_No_Folder_name_entered;
                return false;
            }

            cError = "";

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                if (_IsExcelFileType)
                {
                    sfd.DefaultExt = "xlsx";
                    sfd.Filter = Resources.IDS_RTLoad_EXCELFilter;
                }
                else
                {
                    sfd.DefaultExt = "txt";
                    sfd.Filter = Resources.IDS_RTLoad_ASCIIFilter;
                }
                sfd.FilterIndex = 1;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes.
                sfd.RestoreDirectory = true;
                // The title is built from Text, the action's display name.
                sfd.Title = string.Format(Resources.IDS_RTSave_NewFile_Title, Text);
                if (sfd.ShowDialog(owner) != DialogResult.OK)
                {
                    cError = "";
                    return false;
                }
                rtfFilename = sfd.FileName;
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as any entry in any formula collection has a non-empty Name and a
        /// non-empty Expression. Entries with an empty name are skipped, and a null list or no such
        /// entry gives false.
        /// </summary>
        private bool CheckIfFormulasAreAvailable(RTFormulasManager manager)
        {
            ReadOnlyCollection<RTFormulas> AllRTFormulas = manager.GetFormulas();

            //as Item[0] is the invalid Truefalse variable, start counting with 1
            //if all formulas are being saved, check for empty FormulaName and expression
            if (AllRTFormulas != null)
            {
                if (AllRTFormulas.Count >= 0)
                {
                    foreach (RTFormulas formula in AllRTFormulas)
                    {
                        for (int i = 1; i <= formula.Count; i++)
                        {
                            if (String.IsNullOrEmpty(formula[i].Name))
                            {
                                continue;
                            }
                            // Example: for entries (Name "A", Expression ""), (Name "", Expression
                            // "x") and (Name "B", Expression "y"), the first fails here, the
                            // second was skipped for its empty name, and the third returns true.
                            if (!String.IsNullOrEmpty(formula[i].Expression))
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return false;
        }

        #endregion

        #region Implementation of ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELDNAME_FILENAME, _fileName);
            info.AddValue(FIELDNAME_HIDE_OK_DIALOG, _hideOKDialog);
            info.AddValue(FIELDNAME_FILETYPE, _IsExcelFileType);
            // The enum is stored as an int so that the constructor can map it back with the zero /
            // non-zero rule.
            info.AddValue(FIELDNAME_RTFORMULASFLAG, (int)_rtFormulasFlag);
        }
        #endregion

        #region Implementation of IScriptActionInfo

        public string Text
        {
            get
            {
                return Resources.IDS_RTSave_Text;
            }
        }

        public string Category
        {
            get
            {
                return Resources.IDS_RTLoadSave_Category;
            }
        }

        /// <summary>
        /// Picks one of four messages from two choices: whether a file is set, and which formulas
        /// flag is set. With a file, only its name part is shown, for example C:\data\rt.xlsx
        /// becomes rt.xlsx.
        /// </summary>
        public string HelpText
        {
            get
            {
                string strHelpText;
                if (string.IsNullOrEmpty(_fileName))
                {
                    if (_rtFormulasFlag == enumRTFormulasFlag.OnlyFormulas)
                    {
                        strHelpText = Resources.IDS_RTSave_Help1;
                    }
                    else
                    {
                        strHelpText = Resources.IDS_RTSave_Help1b;
                    }
                }
                else
                {
                    string filename = Path.GetFileName(_fileName);
                    if (_rtFormulasFlag == enumRTFormulasFlag.OnlyFormulas)
                    {
                        strHelpText = string.Format(Resources.IDS_RTSave_Help2, filename);
                    }
                    else
                    {
                        strHelpText = string.Format(Resources.IDS_RTSave_Help2b, filename);
                    }
                }
                return strHelpText;
            }
        }

        public System.Drawing.Image Image
        {
            get
            {
                return Resources.userkey_save_RT_Formulas_icon_32x32;
            }
        }

        #endregion

        #region IConfigurable Members

        /// <summary>
        /// The settings are copied into the dialog before it is shown and copied back only on OK,
        /// so Cancel leaves them unchanged. The method returns OK in both cases.
        /// </summary>
        public DialogResult Configure(IWin32Window owner)
        {
            using (RTFormulasSaveConfigDialog dlg = new RTFormulasSaveConfigDialog(Text))
            {
                dlg.txtFilename.Text = _fileName;
                dlg.chkDoNotShow.Checked = _hideOKDialog;
                dlg.IsExcelFileType = _IsExcelFileType;
                dlg.RTFormulasFlag = _rtFormulasFlag;

                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    _fileName = dlg.txtFilename.Text;
                    _hideOKDialog = dlg.chkDoNotShow.Checked;
                    _IsExcelFileType = dlg.IsExcelFileType;
                    _rtFormulasFlag = dlg.RTFormulasFlag;
                }
            }
            return DialogResult.OK;
        }
        #endregion
    }
}
