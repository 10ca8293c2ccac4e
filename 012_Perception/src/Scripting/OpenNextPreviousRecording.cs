using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Dialogs;
using Perception.Interfaces;
using Perception.DXperience;
using Perception.Win32;
using Perception.UserKeys;
using Perception.ILO.Engine;
using Perception.Properties;
using static Perception.Win32.percLib32;

namespace Perception.Scripting
{
  /// <summary>
  /// Base class for OpenNextRecordingAction and OpenPreviousRecordingAction scripting actions.
  /// </summary>
  public abstract class OpenNextPreviousRecordingAction : IScriptAction,
                                                 ISerializable,
                                                 IScriptActionInfo,
                                                 IConfigurable
  {
    #region Constants

    private const string     FILESORTING     = "FileSorting";
    private const string     ACTIVERECORDING = "Active";
    /// <summary>
    /// Marker text returned in place of a path when the active recording's folder contains "::\".
    /// RunAction compares against it by value.
    /// </summary>
    internal const string    IS_AT_LOCAL_RECORDING = "File is recorded at local storage, is not supported";

    #endregion

    #region Members
    internal FileSorting m_FileSorting = FileSorting.ByName;

    #endregion

    #region Abstract members
    /// <summary>
    /// True for the next-direction action. It also picks which end the first/last branch jumps to
    /// and which no-file message is shown.
    /// </summary>
    internal abstract bool Next { get; }
    internal abstract string PropertiesHelpText { get; }
    public abstract Image Image { get; }
    public abstract string Text { get; }
    public abstract string HelpText { get; }
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public OpenNextPreviousRecordingAction()
    {
      m_FileSorting = FileSorting.ByName;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public OpenNextPreviousRecordingAction(SerializationInfo info,
                                  StreamingContext context)
    {
      this.OpenNextPrevSerializer(info, context);
    }
    internal void OpenNextPrevSerializer(SerializationInfo info,StreamingContext context)
    {
      // A missing key reads as ByName, and the int is cast without a range check. Values other than
      // BySize and ByDateCreated sort by name in GetFileNames.
      int fileSorting = Tools.GetValue(info, FILESORTING, (int)FileSorting.ByName);
      m_FileSorting = (FileSorting) fileSorting;
    }

    #endregion

    #region IScriptAction Members

    /// <summary>
    /// Run the action.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public ScriptActionResult RunAction(IScriptContext context)
    {
      string ofilename = string.Empty;

      // In the first/last branch bFirst is !Next, so the next action jumps to the last file and
      // the previous action to the first.
      if (Convert.ToBoolean(User32.GetKeyState(VK.SHIFT) & 0x8000)) // check if shift was pressed
      {
        // User pressed shift with script. Open the first or last recording depending on Next value.
        ofilename = GetFirstOrLastRecordingFile(!this.Next, this.m_FileSorting);
      }
      else
      {
        ofilename = GetNextOrPreviousRecordingFile(this.Next, this.m_FileSorting);
      }
      // This is tested before the empty check. The marker is non-empty and would otherwise reach
      // the open step and be reported as a missing file.
      if(ofilename == IS_AT_LOCAL_RECORDING)
      {
        string msg = Resources.IDS_ACTION_NEXTRECORDING_ERROR_NO_SUPPORT;
        // Without an owner window no message box can be shown, so the error goes to the context or
        // the assert handler.
        if (context == null || context.OwnerWindow == null)
        {
          return HandleError(this, context, msg, ScriptActionResult.Error);
        }
        else
        {
          PerceptionMessageBox.Show(context.OwnerWindow,
                                    msg,
                                    this.Text,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);

          return ScriptActionResult.Success;
        }
      }
      // Empty covers several cases: no active recording, an active recording never saved to file,
      // an empty folder, and no neighbour in the chosen direction.
      if( string.IsNullOrEmpty(ofilename))
      {
        string msg = this.Next ? Resources.IDS_ACTION_NEXTRECORDING_ERROR_NOFILE : Resources.IDS_ACTION_PREVIOUSRECORDING_ERROR_NOFILE;
        if (context == null || context.OwnerWindow == null)
        {
          return HandleError(this, context, msg, ScriptActionResult.Error);
        }
        else
        {
          msg += Environment.NewLine;
          msg += Environment.NewLine;
          msg += Resources.IDS_ACTION_RECORDING_ERROR_NOFILE;
          msg += Environment.NewLine;
          msg += Environment.NewLine + " "; 

          // Success is returned whether the user declines or opens a file, and also when the load
          // dialog throws.
          if (PerceptionMessageBox.Show(context.OwnerWindow,
                                        msg, 
                                        this.Text,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Asterisk) == DialogResult.Yes)
          {
            try
            {
              // if no recording specified, browse for one.
              using (LoadRecording dlg = new LoadRecording())
                dlg.ShowDialog(GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook,
                                            GlobalManager.Instance);
            }
            catch (Exception exception)
            {
              percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
            }
          }
          return ScriptActionResult.Success;
        }

      }
      // a recording was specified so attempt to open it. all error
      // handling is encapsulated in the open file method
      return OpenRecordingFileAsActive(this, context, ofilename);
    }

    /// <summary>
    /// Serialize the object.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info,
                              StreamingContext context)
    {
      int fileSorting = (int) this.m_FileSorting;
      info.AddValue(FILESORTING, fileSorting);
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
    /// Returns OK even on cancel. The sorting changes only when the dialog result is OK.
    /// </summary>
    public DialogResult Configure(IWin32Window owner)
    {
      using (OpenNextPreviousRecordingPropertiesForm dlg = new OpenNextPreviousRecordingPropertiesForm(this.Text))
      {
        dlg.Sorting = this.m_FileSorting;
        // The text comes from the derived class, so one dialog serves both directions.
        dlg.HelpText = this.PropertiesHelpText;

        if (dlg.ShowDialog(owner) == DialogResult.OK)
        {
          this.m_FileSorting = dlg.Sorting;
        }
      }

      return DialogResult.OK;
    }

    #endregion

    /// <summary>
    /// Gets the first or the last recording file in the folder of the
    /// active recording according to the sorting mode.
    /// </summary>
    /// <param name="bFirst">True for the first file, false for the last one.</param>
    /// <param name="sort">File sort method.</param>
    private static string GetFirstOrLastRecordingFile(bool bFirst, FileSorting sort = FileSorting.ByName)
    {
      // Returns empty when nothing is active or the active recording has no path, so the caller
      // shows the no-file message.
      RmOpenRecordings openRecording = RecordingManagerFactory.Create().OpenRecordings;
      if (openRecording.ActiveRecording == null)
      {
        return string.Empty;
      }
      else
      {
        string cRecName = openRecording.ActiveRecording.FullPath;
        if (string.IsNullOrEmpty(cRecName)) return string.Empty;
        string folder = Path.GetDirectoryName(cRecName);
        if (folder.Contains(@"::\")) return IS_AT_LOCAL_RECORDING;
        string[] sortedRecordings = GetFileNames(folder, folder, sort);
        // An empty listing returns empty instead of indexing an empty array.
        if (sortedRecordings.Length < 1) return string.Empty;
        if (bFirst)
          return sortedRecordings[0];
        return sortedRecordings[sortedRecordings.Length - 1];
      }
    }
    
    /// <summary>
    /// Finds the neighbour of the active recording in its folder, in the chosen sort order. Empty
    /// and marker results follow the same rules as GetFirstOrLastRecordingFile.
    /// </summary>
    private static string GetNextOrPreviousRecordingFile(bool bNext, FileSorting sort = FileSorting.ByName)
    {
      RmOpenRecordings openRecording = RecordingManagerFactory.Create().OpenRecordings;
      if (openRecording.ActiveRecording == null)
      {
        return string.Empty; // There is no recording
      }
      else
      {
        string cRecName = openRecording.ActiveRecording.FullPath;
        if (string.IsNullOrEmpty(cRecName)) return string.Empty; // Active recording is not saved to file
        string folder = Path.GetDirectoryName(cRecName);
        if (folder.Contains(@"::\")) return IS_AT_LOCAL_RECORDING; // Active recording is saved to local storage, not supported.
        return GetNextFile(bNext, folder, cRecName, "*.pnrf", sort);
      }
    }

    private static string GetNextFile(bool next, string folder, string cRecName, string mask, FileSorting sorting)
    {
      if (folder.Contains(@"::\")) return string.Empty;
      string[] sortedRecordings = GetFileNames(folder, mask, sorting);
      // This is an exact, case-sensitive match against FileInfo.FullName. If the active path
      // differs, fidx is -1: next then yields the first file and previous yields empty.
      int fidx = Array.FindIndex(sortedRecordings, w => w == cRecName); // index of the current recording name
      if (next)
      {
        // Example: with 3 files and fidx 1 this returns index 2; with fidx 2 it returns empty.
        // With no files fidx is -1, and -1 < -1 is false.
        if (fidx < sortedRecordings.Length - 1)  // It is not the last
        {
          return sortedRecordings[fidx + 1];// Get next in sequence
        }
        else
          return string.Empty; // This was the last recording in the log, abort
      }
      else // previous
      {
        if (fidx > 0)  // It is not the first
        {
          return sortedRecordings[fidx - 1];// Get previous in sequence
        }
        else // This was the first recording in the log, abort
          return string.Empty;
      }
    }

    /// <summary>
    /// Get list of path+file names of the recording files sorted by 
    /// file creation date/time, size or Logical. Name.
    /// </summary>
    /// <param name="folder">File folder path.</param>
    /// <param name="mask">Filna name filter.</param>
    /// <param name="sort">Sorting method.</param>
    /// <returns>Array of path+file names.</returns>
    private static string[] GetFileNames(string folder, string mask="*.pnrf", FileSorting sort = FileSorting.ByName)
    {
      if (folder.Contains(@"::\")) return new string[0]; // Active recording is saved to local storage, not supported.
      DirectoryInfo dh = new DirectoryInfo(folder);
      // Only the top folder is listed; subfolders are not searched. If the folder no longer
      // exists, GetFiles throws DirectoryNotFoundException to the caller.
      FileInfo[] aFileInfos = dh.GetFiles("*.pnrf"); // Only Recording files.
      switch (sort)
      {
        case FileSorting.BySize:
          SortArrayBySize(aFileInfos);
          break;
        case FileSorting.ByDateCreated:
          SortArrayDateTime(aFileInfos);
          break;
        default: // FileSorting.ByName:
          SortArrayLogical(aFileInfos);
          break;
      }
      // Full paths are returned so they can be matched against the active recording's full path
      // and opened directly.
      string[] sortedRecordings = new string[aFileInfos.Length];
      for (int i = 0; i < sortedRecordings.Length; i++)
      {
        sortedRecordings[i] = aFileInfos[i].FullName;
      }
      return sortedRecordings;
    }

    /// <summary>
    /// Sorts array of FileInfo objects in ascending order
    /// according to Creation Time.
    /// </summary>
    /// <param name="aFileInfos">Array of FileInfo objects.</param>
    private static void SortArrayDateTime(FileInfo[] aFileInfos)
    {
      // Array.Sort is not stable, so files with equal creation times have no fixed relative order
      // between calls.
      Array.Sort(aFileInfos, delegate (FileInfo p1,
                                       FileInfo p2)
      {
        return CompareDateTime(p1, p2);
      });
    }

    /// <summary>
    /// Sorts array of FileInfo objects in ascending order
    /// according to logical sort on Name.
    /// </summary>
    /// <param name="aFileInfos">Array of FileInfo objects.</param>
    private static void SortArrayLogical(FileInfo[] aFileInfos)
    {
      Array.Sort(aFileInfos, delegate (FileInfo p1,
                                       FileInfo p2)
      {
        // StrCmpLogicalW compares digit runs as numbers and ignores case. For example, run2.pnrf
        // sorts before run10.pnrf.
        return CompareLogical(p1.Name, p2.Name);
      });
    }

    /// <summary>
    /// Sorts array of FileInfo objects in ascending order
    /// according to Number Size with logical sort on Name ties.
    /// </summary>
    /// <param name="aFileInfos">Array of FileInfo objects.</param>
    private static void SortArrayBySize(FileInfo[] aFileInfos)
    {
      Array.Sort(aFileInfos, delegate (FileInfo p1,
                                       FileInfo p2)
      {
        return CompareBySize(p1, p2);
      });
    }

    /// <summary>
    /// Compares two FileInfo objects
    /// according to file creation time/date.
    /// </summary>
    /// <param name="p1">First object to compare.</param>
    /// <param name="p2">Second object to compare.</param>
    /// <returns>Negative if p1 is smaller, 0 if equal and positive if p1 is larger.</returns>
    private static int CompareDateTime(FileInfo p1,
                                       FileInfo p2)
    {
      // UTC keeps the order independent of daylight-saving changes. A copied file gets a new
      // creation time, so the order follows when each file arrived in the folder.
      return p1.CreationTimeUtc.CompareTo(p2.CreationTimeUtc);
    }


    /// <summary>
    /// Compares two FileInfo objects
    /// according to Length with logical sort on Name ties.
    /// </summary>
    /// <param name="p1">First object to compare.</param>
    /// <param name="p2">Second object to compare.</param>
    /// <returns>Negative if p1 is smaller, 0 if equal and positive if p1 is larger.</returns>
    private static int CompareBySize(FileInfo p1,
                                     FileInfo p2)
    {
      // Ties on length fall back to logical name order, so files of equal size still sort in a
      // repeatable order.
      if ((p1.Length == p2.Length)) // Size is equal so use the Name comparison
      {
        return CompareLogical(p1.Name, p2.Name);
      }
      return p1.Length.CompareTo(p2.Length);
   }

    /// <summary>
    /// Compares two string logically, so numerical parts are sorted the 
    /// same way as a person would do it.
    /// </summary>
    /// <param name="x">First compared string.</param>
    /// <param name="y">Second compared string.</param>
    /// <returns>Negative if x is smaller, 0 if equal and positive if x is larger.</returns>
    private static int CompareLogical(string x,
                                      string y)
    {
      // Call the imported external function.
      return Shlwapi.StrCmpLogicalW(x, y);
    }
    /// <summary>
    /// Always opens under the reference name Active. A missing file goes through HandleError, and
    /// any exception from the manager becomes DataError without a message.
    /// </summary>
    private static ScriptActionResult OpenRecordingFileAsActive(IScriptAction sAction,
                                                        IScriptContext context,
                                                        string RecordingName)
    {
      // verify that the there is a valid recording at the path specified.
      if (!File.Exists(RecordingName))
      {
        return HandleError(sAction,
                           context,
                           string.Format(Resources.IDS_ACTION_RECORDING_ERROR_FILENOTFOUND, RecordingName),
                           ScriptActionResult.Error);
      }

      // load the recording and assign a reference name
      try
      {
        RmOpenRecording openRecord;
        RecordingManagerFactory.Create().OpenRecordings.OpenRecording(RecordingName, ACTIVERECORDING, out openRecord);
      }
      catch (Exception)
      {
        return ScriptActionResult.Error;
      }

      return ScriptActionResult.Success;
    }
    #region MyRegion
    /// <summary>
    /// Follows the same rules as the handler in OpenRecordingAction. The context may replace the
    /// result; without a context the result is returned unchanged after the assert.
    /// </summary>
    private static ScriptActionResult HandleError(IScriptAction action,
                                                  IScriptContext context,
                                                  string message,
                                                  ScriptActionResult actionResult)
    {
      if (context != null)
      {
        actionResult = context.NotifyUser(action,
                                          message,
                                          actionResult);
      }
      else
      {
        // if no context exists let the assert failure handle it
        percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
      }

      return actionResult;
    }

    #endregion

  }

  #region Properties Form

  internal class OpenNextPreviousRecordingPropertiesForm : PerceptionForm
  {
    #region Components
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.RadioButton radioSize;
    private System.Windows.Forms.RadioButton radioDate;
    private System.Windows.Forms.RadioButton radioName;
    private System.Windows.Forms.Label label2;
    private Controls.Extended_Controls.BorderedLabel lblActionDescription;
    #endregion

    #region Constructor

    #region OpenNextPreviousRecordingPropertiesForm

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="actionName">The name of the action.</param>
    public OpenNextPreviousRecordingPropertiesForm(string actionName)
    {
      InitializeComponent();
      this.lblActionDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
      this.lblActionDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
      this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
      // Default selection only; Configure overwrites it through the same setter right after
      // construction.
      this.Sorting = FileSorting.ByName;

    }

    #endregion

    #endregion

    #region Properties

    #region HelpText

    internal string HelpText
    {
      set
      {
        this.lblActionDescription.Text = value;
      }
    }

    #endregion

    #region Sorting

    internal FileSorting Sorting
    {
      get
      {
        // Tested in name-then-date order, so when neither of those is checked the getter reports
        // BySize.
        if (this.radioName.Checked) return FileSorting.ByName;
        else if (this.radioDate.Checked) return  FileSorting.ByDateCreated;
        else return FileSorting.BySize;
      }
      set
      {
        switch (value)
        {
          case FileSorting.BySize:
            this.radioSize.Checked = true;
            break;
          case FileSorting.ByDateCreated:
            this.radioDate.Checked = true;
            break;
          default:
            this.radioName.Checked = true;
            break;
        }
      }
    }

    #endregion

    #endregion

    #region Windows Form Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenNextPreviousRecordingPropertiesForm));
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.radioSize = new System.Windows.Forms.RadioButton();
      this.radioDate = new System.Windows.Forms.RadioButton();
      this.radioName = new System.Windows.Forms.RadioButton();
      this.label2 = new System.Windows.Forms.Label();
      this.lblActionDescription = new Controls.Extended_Controls.BorderedLabel();
      this.SuspendLayout();
      // 
      // btnOk
      // 
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Name = "btnOk";
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      // 
      // radioSize
      // 
      resources.ApplyResources(this.radioSize, "radioSize");
      this.radioSize.Name = "radioSize";
      this.radioSize.TabStop = true;
      // 
      // radioDate
      // 
      resources.ApplyResources(this.radioDate, "radioDate");
      this.radioDate.Name = "radioDate";
      this.radioDate.TabStop = true;
      // 
      // radioName
      // 
      resources.ApplyResources(this.radioName, "radioName");
      this.radioName.Name = "radioName";
      this.radioName.TabStop = true;
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // lblActionDescription
      // 
      resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
      this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
      this.lblActionDescription.Name = "lblActionDescription";
      // 
      // OpenNextPreviousRecordingPropertiesForm
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = this.btnCancel;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.lblActionDescription);
      this.Controls.Add(this.radioSize);
      this.Controls.Add(this.radioDate);
      this.Controls.Add(this.radioName);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "OpenNextPreviousRecordingPropertiesForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }

  #endregion
}
