using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Dialogs;
using Perception.Interfaces;
using Perception.DXperience;
using Perception.Win32;
using Perception.UserKeys;
using Perception.ILO.Engine;
using Perception.Properties;

namespace Perception.Scripting
{
  /// <summary>
  /// Opens a recording.
  /// <para>
  /// <list>
  /// <item>If no recording is specified in the action arguments, the browse for recording dialog is launched.</item>
  /// <item>If a recording is specified in the action arguments, the recording specified is opened.</item>
  /// </list>
  /// </para>
  /// </summary>
  public class OpenRecordingAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
  {

    #region Constants

    /// <summary>
    /// The serialized keys are read back by the deserialization constructor. Renaming them makes
    /// saved actions fall back to the defaults there.
    /// </summary>
    private const string    RECORDING_NAME = "Recording_Name";
    private const string    REFERENCE_NAME = "Reference_Name";
    private const string     LOADTYPE    = "Load_Type";
    private const string     ACTIVE      = "Active";

    #endregion

    #region Members

    /// <summary>
    /// Stored as an int under LOADTYPE. It selects how ReferenceName derives the name passed to the
    /// recording manager.
    /// </summary>
    private LoadRecordingType m_LoadType;
    private string m_Recording_Name = String.Empty;
    /// <summary>
    /// This field is kept whatever the load type is. Configure always copies the text box back, so
    /// a typed reference name survives a switch to another mode and back.
    /// </summary>
    private string m_Reference_Name = ACTIVE;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public OpenRecordingAction()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public OpenRecordingAction(SerializationInfo info,
                               StreamingContext context)
    {
      m_Recording_Name = Tools.GetValue(info, RECORDING_NAME, String.Empty);
      m_Reference_Name = Tools.GetValue(info, REFERENCE_NAME, ACTIVE);
      // A missing key reads as AsActive, and any stored int is cast without a range check. Values other
      // than AsReference and UsingFilename take the default branch in ReferenceName, HelpText and
      // the dialog.
      m_LoadType       = (LoadRecordingType) Tools.GetValue(info, LOADTYPE, (int)LoadRecordingType.AsActive);
    }

    #endregion

    #region IScriptAction Members

    /// <summary>
    /// When no file is configured this returns Success whatever the user does in the browse dialog.
    /// It also returns Success when the dialog throws, because the exception only goes to the
    /// assert handler.
    /// </summary>
    public ScriptActionResult RunAction(IScriptContext context)
    {
      string rec        = m_Recording_Name;
      string refName    = ReferenceName;

      if (String.IsNullOrEmpty(rec))
      {
        // if no recording specified, browse for one.
        try
        {
          using (LoadRecording dlg = new LoadRecording())
            dlg.ShowDialog(GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook,
                           GlobalManager.Instance);
        }
        catch (Exception e)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
        }
        return ScriptActionResult.Success;
      }

      // a recording was specified so attempt to open it. all error
      // handling is encapsulated in the open file method
      return OpenRecordingFile(this, context, rec, refName);
    }

    /// <summary>
    /// Example: with UsingFilename and C:\Data\run12.pnrf this yields run12. AsActive and
    /// unrecognised values yield Active.
    /// </summary>
    private string ReferenceName
    {
      get
      {
        switch (m_LoadType)
        {
        case LoadRecordingType.AsReference:
          return m_Reference_Name;

        case LoadRecordingType.UsingFilename:
          return Path.GetFileNameWithoutExtension(m_Recording_Name);

        default:
          return ACTIVE;
        }
      }
    }

    /// <summary>
    /// Serialize the object.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info,
                              StreamingContext context)
    {
      info.AddValue(RECORDING_NAME, m_Recording_Name);
      info.AddValue(REFERENCE_NAME, m_Reference_Name);
      info.AddValue(LOADTYPE,       (int) m_LoadType);
    }

    public Image Image
    {
      get { return Resources.userkey_opennextrec_icon_32x32; }
    }

    /// <summary>
    /// Gets a role informative string.
    /// </summary>
    public string Text
    {
      get { return Resources.IDS_ACTION_OPENRECORDING_NAME; }
    }

    /// <summary>
    /// Gets the action help text.
    /// </summary>
    public string HelpText
    {
      get
      {
        // These branches mirror ReferenceName, so the help text names the same target that
        // RunAction will use.
        switch (m_LoadType)
        {
        case LoadRecordingType.AsReference:
          return String.Format(
            Resources.IDS_ACTION_OPENRECORDING_HELP_REFERENCE,
            m_Recording_Name,
            m_Reference_Name);

        case LoadRecordingType.UsingFilename:
          return String.Format(
            Resources.IDS_ACTION_OPENRECORDING_HELP_FILENAME,
            m_Recording_Name);

        default:
          return String.Format(
            Resources.IDS_ACTION_OPENRECORDING_HELP_ACTIVE,
            m_Recording_Name);
        }
      }
    }

    #endregion

    #region IScriptActionInfo Members

    /// <summary>
    /// Gets the category for the action.
    /// </summary>
    public string Category
    {
      get { return Resources.IDS_ACTION_RECORDING_CATEGORY; }
    }

    #endregion

    #region IConfigurable Members

    /// <summary>
    /// Returns OK even when the user cancels. The fields change only on an OK result, which the
    /// dialog gets from the DialogResult set on its buttons.
    /// </summary>
    public DialogResult Configure(IWin32Window owner)
    {
      using (OpenRecordingActionPropertiesForm dlg = new OpenRecordingActionPropertiesForm(this.Text))
      {
        // The reference name is handed over whatever the load type, so the dialog can return it
        // unchanged.
        dlg.RecordingName = m_Recording_Name;
        dlg.ReferenceName = m_Reference_Name;
        dlg.LoadType      = m_LoadType;

        if (dlg.ShowDialog(owner) == DialogResult.OK)
        {
          m_Recording_Name = dlg.RecordingName;
          m_Reference_Name = dlg.ReferenceName;
          m_LoadType       = dlg.LoadType;
        }
      }

      return DialogResult.OK;
    }

    #endregion

    #region static Methods

    /// <summary>
    /// Opens the recording with the specific name and assigns the specified reference.
    /// </summary>
    /// <param name="sAction">Calling action.</param>
    /// <param name="context">Calling context.</param>
    /// <param name="recordingName">File name of the recording to open.</param>
    /// <param name="referenceName">The reference name to be assigned to the recording.</param>
    /// <returns>Action result.</returns>
    private static ScriptActionResult OpenRecordingFile(IScriptAction sAction,
                                                        IScriptContext context,
                                                        string recordingName,
                                                        string referenceName)
    {
      // verify that the there is a valid recording at the path specified.
      if(!File.Exists(recordingName))
      {
        // File.Exists is also false for an empty, malformed or inaccessible path, so all of these
        // are reported as file not found.
        return HandleError(sAction,
                           context,
                           string.Format(Resources.IDS_ACTION_RECORDING_ERROR_FILENOTFOUND, recordingName),
                           ScriptActionResult.Error);
      }

      // load the recording and assign a reference name
      try
      {
        // Any exception from the manager becomes DataError without notifying the context. Only the
        // missing-file case goes through HandleError.
        RmOpenRecording openRecord;
        RecordingManagerFactory.Create().OpenRecordings.OpenRecording(recordingName,
                                                  referenceName,
                                                  out openRecord);
      }
      catch (Exception)
      {
        return ScriptActionResult.Error;
      }

      return ScriptActionResult.Success;
    }

    /// <summary>
    /// Specific error handler for this class. This method will notify the context
    /// of the error and instruct it how to proceed, or it will assert an error if
    /// no context exists.
    /// </summary>
    /// <param name="action">The action that failed.</param>
    /// <param name="context">The context.</param>
    /// <param name="message">The error message to be reported.</param>
    /// <param name="actionResult">The result of the failed action.</param>
    /// <returns>A scrip action result that indicates success/failure or request to interrupt context execution.</returns>
    private static ScriptActionResult HandleError(IScriptAction action,
                                                  IScriptContext context,
                                                  string message,
                                                  ScriptActionResult actionResult)
    {
      // With a context, the user's answer may replace the result, for example to interrupt the
      // script. Without one, the original result is returned after the assert.
      if (context != null)
      {
        actionResult = context.NotifyUser(action,
                                          message,
                                          actionResult);
      }
      else
      {
        // if no context exists let the assert failure handle it
        percLib32.PERC_ASSERT(false,
                              message,
                              percLib32.PercSeverity.PERC_SEVERITY_ERROR);
      }

      return actionResult;
    }

    #endregion
  }

  #region Properties Form

  /// <summary>
  /// Provides a user interface to define the properties for <see cref="OpenRecordingAction"/> action.
  /// </summary>
  internal class OpenRecordingActionPropertiesForm : PerceptionForm
  {
    #region Members

    private OpenFileDialog m_OpenFileDialog;

    #endregion

    #region Components

    private IContainer components;
    private TextBox tbReferenceName;
    private RadioButton radFileName;
    private RadioButton radReference;
    private RadioButton radActive;
    private Label lblOpen;
    private Label lblRecording;
    private Button btnOk;
    private Button btnCancel;
    private TextBox tbRecording;
    private Button btnBrowse;

    #endregion

    #region Constructor

    #region OpenRecordingActionPropertiesForm

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="actionName">The name of the action.</param>
    public OpenRecordingActionPropertiesForm(string actionName)
    {
      InitializeComponent();

      // Suggests file-system paths while the user types a recording name.
      tbRecording.AutoCompleteSource = AutoCompleteSource.FileSystem;
      tbRecording.AutoCompleteMode   = AutoCompleteMode.SuggestAppend;

      this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION,
                                actionName);
      // The designer checks radActive, so the reference box starts disabled. Later changes,
      // including those from the LoadType setter, go through radReference_CheckedChanged.
      tbReferenceName.Enabled = radReference.Checked;
    }

    #endregion

    #endregion

    #region Event Handlers

    #region btnOk_Click

    /// <summary>
    /// OK button clicks.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnOk_Click(object sender,
                             EventArgs e)
    {
      this.Close();
    }

    #endregion

    #region btnCancel_Click

    /// <summary>
    /// Cancel button clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnCancel_Click(object sender,
                                 EventArgs e)
    {
      this.Close();
    }

    #endregion

    #endregion

    #region Properties

    #region RecordingName

    internal string RecordingName
    {
      get { return tbRecording.Text; }
      set { tbRecording.Text = value; }
    }

    #endregion

    #region ReferenceName

    internal string ReferenceName
    {
      get { return tbReferenceName.Text; }
      set { tbReferenceName.Text = value; }
    }

    #endregion

    #region LoadType

    internal LoadRecordingType LoadType
    {
      get
      {
        // Reference is tested before file name. When neither is checked the result is AsActive,
        // which matches the setter's default branch.
        if (radReference.Checked)
          return LoadRecordingType.AsReference;

        if (radFileName.Checked)
          return LoadRecordingType.UsingFilename;

        return LoadRecordingType.AsActive;
      }
      set
      {
        switch (value)
        {
        case LoadRecordingType.AsReference:
          radReference.Checked = true;
          break;

        case LoadRecordingType.UsingFilename:
          radFileName.Checked = true;
          break;

        default:
          radActive.Checked = true;
          break;
        }
      }
    }

    #endregion

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Handles browsing for recording files.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnBrowse_Click(object sender,
                                 EventArgs e)
    {
      // Created on first use and kept, so the filter and last folder persist between clicks. It is
      // released in Dispose.
      if (this.m_OpenFileDialog == null)
      {
        this.m_OpenFileDialog = new OpenFileDialog
        {
          Title       = Resources.IDS_ACTION_RECORDING_OPENFILE_HEADER,
          Filter      = Resources.IDS_EXPERIMENT_FILTER,
          Multiselect = false
        };
      }

      if (!string.IsNullOrEmpty(this.RecordingName))
      {
        // GetFileName and GetDirectoryName throw on paths with invalid characters. The dialog then
        // opens without a preset path. A bare file name gives an empty initial directory.
        try
        {
          m_OpenFileDialog.FileName         = Path.GetFileName(this.RecordingName);
          m_OpenFileDialog.InitialDirectory = Path.GetDirectoryName(this.RecordingName);
        }
        catch (Exception exp)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exp);
        }
      }

      if (m_OpenFileDialog.ShowDialog(this) == DialogResult.OK)
      {
        // The typed text is replaced only on OK; Cancel leaves it as it was.
        this.RecordingName = m_OpenFileDialog.FileName;
      }
    }

    /// <summary>
    /// Adds/Removes ability to enter a reference name.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void radReference_CheckedChanged(object sender,
                                             EventArgs e)
    {
      // Only the reference mode uses the typed name, so the box is editable only then.
      // ReferenceName still returns its text while it is disabled.
      tbReferenceName.Enabled = radReference.Checked;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Cleanup any resources allocated here.
        if (this.m_OpenFileDialog != null)
        {
          this.m_OpenFileDialog.Dispose();
          this.m_OpenFileDialog = null;
        }

        if (components != null)
          components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenRecordingActionPropertiesForm));
      this.tbReferenceName = new System.Windows.Forms.TextBox();
      this.radFileName = new System.Windows.Forms.RadioButton();
      this.radReference = new System.Windows.Forms.RadioButton();
      this.radActive = new System.Windows.Forms.RadioButton();
      this.lblOpen = new System.Windows.Forms.Label();
      this.btnBrowse = new System.Windows.Forms.Button();
      this.tbRecording = new System.Windows.Forms.TextBox();
      this.lblRecording = new System.Windows.Forms.Label();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // tbReferenceName
      // 

      resources.ApplyResources(this.tbReferenceName, "tbReferenceName");
      this.tbReferenceName.Name = "tbReferenceName";
      // 
      // radFileName
      // 
      resources.ApplyResources(this.radFileName, "radFileName");
      this.radFileName.Name = "radFileName";

      // 
      // radReference
      // 
      resources.ApplyResources(this.radReference, "radReference");
      this.radReference.Name = "radReference";
      this.radReference.CheckedChanged += new System.EventHandler(this.radReference_CheckedChanged);
      // 
      // radActive
      // 
      resources.ApplyResources(this.radActive, "radActive");
      this.radActive.Checked = true;
      this.radActive.Name = "radActive";
      this.radActive.TabStop = true;
      // 
      // lblOpen
      // 
      resources.ApplyResources(this.lblOpen, "lblOpen");
      this.lblOpen.Name = "lblOpen";
      // 
      // btnBrowse
      // 
      resources.ApplyResources(this.btnBrowse, "btnBrowse");
      this.btnBrowse.Name = "btnBrowse";
      this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
      // 
      // tbRecording
      // 
      resources.ApplyResources(this.tbRecording, "tbRecording");
      this.tbRecording.Name = "tbRecording";
      // 
      // lblRecording
      // 
      resources.ApplyResources(this.lblRecording, "lblRecording");
      this.lblRecording.Name = "lblRecording";
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      // 
      // btnOk
      // 
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Name = "btnOk";
      // 
      // OpenRecordingActionPropertiesForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.tbReferenceName);
      this.Controls.Add(this.radFileName);
      this.Controls.Add(this.radReference);
      this.Controls.Add(this.radActive);
      this.Controls.Add(this.lblOpen);
      this.Controls.Add(this.btnBrowse);
      this.Controls.Add(this.tbRecording);
      this.Controls.Add(this.lblRecording);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "OpenRecordingActionPropertiesForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }

  #endregion
}
