using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Perception;
using Perception.Common;
using Perception.Core.FileSystem;
using Perception.Interfaces;

namespace Perception.Dialogs
{

    // Present a dialog for saving recordings
    internal partial class SaveCopyAs : UserControl, IPerceptionProgress
    {
        #region Variables

        // Name of the default recordings folder
        private const string s_MyRecordingsFolder = "My Recordings";

        // The save recording class
        private RecordingLoaders.SaveRecording m_SaveRecording;

        #endregion

        #region Static Variables

        // The save recording dialog's file name builder
        private static Perception.Core.FileSystem.FileNameBuilder s_FileNameBuilder = null;

        // The save recording dialog's advanced settings dialog
        private static SaveCopyAsAdvanced s_ConfigureDialog = null;

        // Previously used initial directory
        private static string m_strInitialDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), s_MyRecordingsFolder);

        #endregion

        #region Properties

        private static FileNameBuilder FileNameBuilder
        {
            get
            {
                if (s_FileNameBuilder == null)
                {
                    s_FileNameBuilder = new FileNameBuilder();
                }
                return s_FileNameBuilder;
            }
        }

        private static SaveCopyAsAdvanced AdvancedSave
        {
            get
            {
                if (s_ConfigureDialog == null)
                {
                    s_ConfigureDialog = new SaveCopyAsAdvanced(new List<string>() { Properties.Resources.IDS_EXPERIMENT_EXTENSION }, FileNameBuilder);
                }
                return s_ConfigureDialog;
            }
        }

        private CustomFileSaveDialog m_CustomSaveFileDialog = null;

        string m_strDescription = string.Empty;
        string m_strStatusDescription = string.Empty;
        string m_strFileName = string.Empty;
        #endregion

        #region Construction and Destruction

        // Constructor
        public SaveCopyAs()
        {
            InitializeComponent();
        }

        #endregion

        #region Save Recording

        // Show the save dialog
        internal void ShowDialog(IWin32Window owner, IProgram aIProgram)
        {
            RecordingInterface.IRecording ActiveRecording = RecordingHelper.GetActiveRecording();
            // Without an active recording or a Workbook owner there is nothing to copy or to
            // parent the dialog to, so the dialog is never shown.
            if (ActiveRecording == null)
            {
                return;
            }

            Workbook Workbook = owner as Workbook;
            if (Workbook == null)
            {
                return;
            }

            // The file dialog is parented to the workbook's first child control when one exists,
            // and to the workbook itself otherwise.
            Control Parent =  Workbook.Controls.Count > 0 ? Workbook.Controls[0] : Workbook;
            m_CustomSaveFileDialog = new CustomFileSaveDialog();
            m_CustomSaveFileDialog.Title = @"Save a Copy as";
            m_CustomSaveFileDialog.CheckFileExists = false;
            m_CustomSaveFileDialog.FolderChanged += mySaveFileDialog_FolderChanged;
            m_CustomSaveFileDialog.FileSelectionChanged += mySaveFileDialog_FileSelectionChanged;

            // If the folder root is null then use the last folder root
            if(string.IsNullOrEmpty(FileNameBuilder.FormattedFolder))
            {
                FileNameBuilder.FormattedFolder = m_strInitialDir;
            }

            // The suggested name is the recording title with "_Copy" appended. For example, a
            // title of "Run1" gives "Run1_Copy".
            m_strFileName = ActiveRecording.Title + @"_Copy";
            m_CustomSaveFileDialog.InitialDirectory = FileNameBuilder.FormattedFolder;
            m_CustomSaveFileDialog.FileName = m_strFileName;
            m_CustomSaveFileDialog.Filter = Properties.Resources.IDS_EXPERIMENT_SAVE_FILTER;
            // The build info is replaced on every showing so advanced names come from the
            // recording that is active now, even though the builder and advanced dialog are shared
            // statics.
            FileNameBuilder.BuilderInfo = new ManagedExport.ExportFramework.FileNameBuildInfoFromRecording(ActiveRecording);
            AdvancedSave.SetupControl();
            SetSettings(FileNameBuilder, AdvancedSave);
            m_CustomSaveFileDialog.Panel = this;

            // Show the save dialog
            if (m_CustomSaveFileDialog.ShowDialog(Parent) == System.Windows.Forms.DialogResult.OK)
            {
                Save(m_CustomSaveFileDialog.FileName, AdvancedSave);
            }
        }

        /// <summary>
        /// Save a recording to a specific file path
        /// </summary>
        /// <param name="strFileName">
        /// The file path
        /// </param>
        /// <param name="configureDialog">
        /// The save options to use
        /// </param>
        private void Save(string strFileName, SaveCopyAsAdvanced configureDialog)
        {
            // The copy runs on a separate thread while the progress form is shown modally.

            // Check for valid file
            if (string.IsNullOrEmpty(strFileName))
            {
                return;
            }

            Perception.Controls.PerceptionProgressForm ppf = null;
            try
            {
                // Do not allow changing anything while copying
                StartManager.Instance.Block(this, "Copying recording...");

                // The copier is built before the progress form because the form takes it as its
                // progress source; this control's own IPerceptionProgress members are not what the
                // form reports.
                var copier = new CopyRecording(strFileName, configureDialog);

                // Display the progress form
                ppf = new Perception.Controls.PerceptionProgressForm(copier);

                // Start the thread that saves the copy
                PerceptionThread thread = PerceptionThread.CreateUIThread(() =>
                {
                    try
                    {
                        copier.Save();

                    }
                    // Catch all exceptions so they signal here
                    catch (Exception ex)
                    {
                        // Assert
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                    finally
                    {
                        // Close the progress form
                        if (ppf != null)
                        {
                            // Closing the form here in finally means the modal dialog ends even
                            // when the save throws, so Save can reach Unblock.
                            ppf.SafeClose();
                        }
                    }
                }, @"SaveRecordingAs"); // end PerceptionThread
                // The thread is started before the modal ShowDialog call, since ShowDialog does
                // not return until the worker's finally block closes the form.
                thread.Start();

                // IMPORTANT - show MODAL dialog to prevent other actions while saving

                // The return code isn't used for this extra dialog
                ppf.ShowDialog(this);
                // The copier reference is dropped only after the modal dialog returns, when the
                // worker has already finished with it.
                copier = null;
            }
            catch (Exception ex)
            {
                // Assert
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                // Unblock runs in finally so a failure while creating the copier or the form never
                // leaves the application blocked.
                StartManager.Instance.Unblock(this);

                if (ppf != null)
                {
                    ppf.Dispose();
                }
                ppf = null;
            }
        }

        // Handle the file selection event
        void mySaveFileDialog_FileSelectionChanged(object Sender, string[] Item)
        {
            // If file exists
            if(Item != null && Item.Length > 0)
            {
                // Only an existing file updates the base name; a typed name that does not exist
                // leaves the previous name in place.
                if(File.Exists(Item[0]))
                {
                    m_strFileName = Path.GetFileNameWithoutExtension(Item[0]);
                }
            }
            else
            {
                // An empty selection clears the name, so the next advanced build starts from the
                // builder's own file name.
                m_strFileName = string.Empty;
            }
        }

        // Handle the folder changed event
        void mySaveFileDialog_FolderChanged(object Sender, string Item)
        {
            // Remembering the browsed folder in the shared static builder carries it over to the
            // next time the dialog is opened.
            FileNameBuilder.FormattedFolder = Item;
        }

        #endregion

        #region Resizing

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Recenter the advanced button across the panel
            btnAdvanced.Left = (Width + Left - btnAdvanced.Width) / 2 - Left;
        }

        #endregion

        #region Event Handlers

        // Handle the advanced save event
        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // FileNameBuilder and AdvancedSave create themselves on first access, so in practice
            // only a missing file dialog ends the handler here.
            if(m_CustomSaveFileDialog == null || FileNameBuilder == null || AdvancedSave == null)
            {
                return;
            }

            // Use the current file name unless the formatted file name already contains it
            string strFilename = FileNameBuilder.FormattedFile;
            // A built name that already holds the current name is kept, so earlier advanced
            // formatting survives reopening the advanced dialog; an empty current name is
            // contained in any string and also keeps it.
            if(string.IsNullOrEmpty(strFilename) || !strFilename.Contains(m_strFileName))
            {
                FileNameBuilder.FormattedFile = m_strFileName;
            }

            if (AdvancedSave.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Update the file name
            m_CustomSaveFileDialog.FileName = FileNameBuilder.Build(AdvancedSave.FileNameBuilder, FileNameBuilder.BuilderInfo);

            // Change the file name but not the path
            m_strFileName = Path.GetFileNameWithoutExtension(m_CustomSaveFileDialog.FileName);

            // Show the built file name in the dialog
            m_CustomSaveFileDialog.SetFileName(Path.GetFileName(m_CustomSaveFileDialog.FileName));

            // Update the dialog controls
            SetSettings(FileNameBuilder, AdvancedSave);
            
            // Close the file dialog so the copy is saved
            m_CustomSaveFileDialog.CloseDialog(System.Windows.Forms.DialogResult.OK);
        }

        // Update the page from a file format
        private void SetSettings(FileNameBuilder fnb, SaveCopyAsAdvanced scac)
        {
            // Description

            if (scac != null)
            {
                lblSavewhat.Text = scac.SaveWhat;
            }
        }
        #endregion

        #region IPerceptionProgress Members

        public string Description
        {
            get { return m_strDescription; }
        }

        public string StatusDescription
        {
            get { return m_strStatusDescription; }
        }

        public long Completion
        {
            get
            {
                // Return zero unless there is something to report
                if (m_SaveRecording != null)
                {
                    RecordingInterface.SaveStatus Status;
                    double PlayTotal, PlayDone;
                    int PercentHighBoundary, PercentLowBoundary;
                    ((RecordingInterface.ISaveRecording)m_SaveRecording).GetProgress(out Status, out PlayTotal, out PlayDone, out PercentLowBoundary, out PercentHighBoundary);
                    // A zero total would divide by zero, so the property reports 0 until a
                    // positive total is known.
                    if (PlayTotal > 0)
                    {
                        // The ratio is scaled to a percentage and truncated. For example, 30 done
                        // out of 120 gives 25.
                        return (long)((PlayDone / PlayTotal) * 100);
                    }
                }
                return 0;
            }
        }

        public void Abort()
        {
            // Abort the actual saving
            if (m_SaveRecording != null)
            {
                ((RecordingInterface.ISaveRecording)m_SaveRecording).Abort();
            }
        }

        public Image Image
        {
            get { return Properties.Resources.Toolbar_icon15_CopyRecording; }
        }


        #endregion

        #region Disposal

        // Override disposing function to clean up resources
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(m_CustomSaveFileDialog != null)
                {
                    // The file dialog is created once per showing and owned by this control, so it
                    // is disposed here along with the designer components.
                    m_CustomSaveFileDialog.Dispose();
                }
                m_CustomSaveFileDialog = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
