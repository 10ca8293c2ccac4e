using Perception.Common;
using Perception.Core.Property;
using Perception.Interfaces.InfoComment;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO
{
  /// <summary>
  /// Exported through MEF; the comment is stored in an info sheet's comment data source.
  /// </summary>
  [Export(typeof(IPWCommentHandler))]
  public class TALBEVIOPowerWizardCommentHandler : PropertyChanged, IPWCommentHandler
  {
    private string _comment;
    private ICommentDataSource _commentDataSource;

    public TALBEVIOPowerWizardCommentHandler()
    {
      InitTALBEVIOPowerWizardCommentProvider();
    }

    /// <summary>
    /// Get 'hidden' info sheet to get access to (hidden) 'ICommentDataSource'-DS 
    /// </summary>
    private void InitTALBEVIOPowerWizardCommentProvider()
    {
      // Runs once, unless a deferred retry is still pending.
      if (CommentDataSource != null)
        return;

      var infoSheet = GetInfoSheet();
      CommentDataSource = infoSheet?.CommentDataSource;

      // Pushes any comment set before the data source became available.
      if (_comment != null)
        SetCommentDataSourceComment(_comment);
    }

    /// <summary>
    /// Returns or creates 'info sheet'. 'Info sheet' is already available, when CM / CE is running. In that case activating 
    /// some (datasource) property aka 'CommentDataSource' write access is sufficient. In other cases 'info sheet' has 
    /// to be created,
    /// </summary>
    /// <returns>null, if no 'info sheet' could be created</returns>
    private IInfoSheet GetInfoSheet()
    {
      // Note: sheet creation is blocked by 'UpdatePerformanceManager' - so we need a workaround in that case

      // CM usage only:
      if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
      {
        // Sheets cannot be created while updates are deferred; retries in the EndDeferUpdates
        // handler.
        UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
        return null;
      }


      var program = ProgramProvider.Program;
      if (program == null)
        return null;


      // CE usage only: check, if an 'info sheet is already available 
      var sheetList = program.SheetManager.GetAllOfType<IInfoSheet>();
      // Reuses an existing info sheet rather than creating a second one.
      if (sheetList.Count > 0)
        return sheetList[0];


      // CM usage only: create 'info sheet'... 
      var infoSheetTypes = program.SheetManager.GetAllLoadedTypes<IInfoSheet>();
      if (infoSheetTypes.Count <= 0)
        return null;
      // Remembered so the newly created sheet does not keep focus.
      var currentActiveSheet = GetActiveSheet(program);
      program.SheetManager.Create(infoSheetTypes[0]); // 'DataManager' bug: first created sheet is NOT visible
      sheetList = program.SheetManager.GetAllOfType<IInfoSheet>();
      if (sheetList.Count > 0)
      {
        // ... and hide IInfoSheet (otherwise 'TALBEVIOPowerWizardDataSourceManager' would return some info sheet datasources)
        program.SheetManager.Hide(sheetList[0]);
        SetAsActiveSheet(currentActiveSheet, program);
        return sheetList[0];
      }

      return null;
    }

    /// <summary>
    /// Restarts info sheet operation request after deferred mode ended
    /// </summary>
    private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
    {
      // Ignores events that end only one of nested deferrals.
      if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
        return;

      // Unsubscribes before retrying, so the handler runs at most once per registration.
      UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;

      InitTALBEVIOPowerWizardCommentProvider();
    }

    /// <summary>
    /// Returns current active sheet
    /// </summary>
    private ISheet GetActiveSheet(IProgram program)
    {
      if (program == null)
        return null;
      var sheetManager = program.SheetManager;
      return sheetManager?.GetActiveSheet();
    }

    /// <summary>
    /// Sets sheet as active sheet
    /// </summary>
    private void SetAsActiveSheet(ISheet sheet, IProgram program)
    {
      if (sheet == null)
        return;
      var currentActiveSheet = GetActiveSheet(program);
      if (sheet == currentActiveSheet)
        return;

      if (program != null)
      {
        var sheetManager = program.SheetManager;
        sheetManager?.Show(sheet);
      }
    }

    private string Comment
    {
      get { return _commentDataSource != null ? _commentDataSource.OriginalText : _comment ?? string.Empty; }
      set
      {
        // Unchanged values neither write to the data source nor raise notifications.
        if (Comment == value)
          return;
        _comment = value;
        SetCommentDataSourceComment(_comment);
        NotifyPropertyChanged("Comment");
      }
    }

    private void SetCommentDataSourceComment(string comment)
    {
      var commentDataSouce = _commentDataSource;
      if (commentDataSouce == null)
        return;
      if (commentDataSouce.ReadOnlyDS)
        // HACK: (>ICommentDataSource< - 'ReadOnlyDS'==TRUE; Nevertheless the  property 'OriginalText' is
        // writeable. Thus for setting the comment we have to switch off the 'ReadOnly' flag of the DS manually:
        commentDataSouce.ActivateDataSource();

      commentDataSouce.OriginalText = comment;
    }

    private ICommentDataSource CommentDataSource
    {
      get { return _commentDataSource; }
      set
      {
        // Moves the event subscription to the new source so no old source keeps this handler
        // alive.
        if (_commentDataSource != null)
        {
          _commentDataSource.OriginalTextChanged -= CommentDataSource_OriginalTextChanged;
        }

        _commentDataSource = value;

        if (_commentDataSource != null)
        {
          _commentDataSource.OriginalTextChanged += CommentDataSource_OriginalTextChanged;
        }
      }
    }

    private void CommentDataSource_OriginalTextChanged(object sender, EventArgs e)
    {
      // A change made on the info sheet becomes the comment the wizard reads.
      _comment = _commentDataSource?.OriginalText ?? _comment;
      NotifyPropertyChanged("Comment");
    }

    string IPWCommentHandler.Comment { get => Comment;
      set => Comment = value;
    }

    protected override void DisposeInternal(bool disposing)
    {
      if (disposing)
      {
        CommentDataSource = null;
      }

      base.DisposeInternal(disposing);
    }
  }
}
