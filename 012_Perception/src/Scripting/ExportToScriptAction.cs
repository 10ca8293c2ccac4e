/*
 * Exports recording data to a chosen format from a script, and keeps the settings for that export.
 * The deserializing constructor and GetObjectData persist the format, setup string, part and
 * channel styles, selected channels, resample options and the hide-dialog flag; the constructor
 * also maps values stored under older keys and seeds resample choices from the exporter. RunAction
 * resolves the active display and turns the styles into pool data source names and a start/end
 * time through GetExportDataSourcesAndTimes. It then builds an ExportInfo and runs it either in a
 * modal progress dialog or on a worker thread that reports back through two fields. Configure
 * shows the export dialog against the action's own fields, saving and restoring the export
 * registry values around it.
 */
using Perception.Common;
using Perception.Common.Automation;
using Perception.Components;
using Perception.Core.Diagnostics;
using Perception.Core.Serialization;
using Perception.DataSrc.Core;
using Perception.Interfaces;
using Perception.ManagedExport.ExportFramework;
using Perception.ManagedExport.ExportFramework.Enums;
using Perception.ManagedExport.ExportFramework.Helpers;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.ManagedExport.ExportFramework.Views;
using Perception.Properties;
using RecordingInterface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using TimeDisplayLib;
using TimeView;
using static Perception.Win32.percLib32;
using Application = System.Windows.Forms.Application;

namespace Perception.Scripting
{
  /// <summary>
  /// Script action shown with the export icon; the export dialog reads and writes its settings
  /// through the explicit callback interface members at the end of the class.
  /// </summary>
  [IconFromResourceAttribute(typeof(Resources), "userkey_Export_icon_32x32")]
  public class ExportToScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable, 
                                      IExportSerializationCallback, IExportResampleSerializationCallback, IExportDialogSetupCallback
  {
    /// <summary>
    /// Numeric values stored under the older time-interval key; ConvertPartStyle maps each to the
    /// ExportPartStyle of the same name, e.g. a stored 2 becomes ZoomedSegment.
    /// </summary>
    private enum ExportTimeInterval
    {
      CompleteRecording = 0,
      BetweenCursors = 1,
      ZoomedSegment = 2,
      AlternateZoomedSegment = 3,
      ActiveTriggeredSegment = 4
    }

    /// <summary>
    /// Numeric values stored under the older channel-selection key, mapped by ConvertChannelsStyle;
    /// there is no entry for AllSelectedChannels, so that style can only come from the newer
    /// ChannelsStyle key.
    /// </summary>
    private enum ExportChannelSelection
    {
      SelectedChannel = 0,
      AllChannelsOnTheSelectedPane = 1,
      AllChannelsOnTheSelectedPage = 2,
      AllChannelsOnTheSelectedDisplay = 3,
      AllChannelsOnTheActiveRecording = 4
    }

    /// <summary>
    /// Keys in the serialized data. The two *_OLD keys are only read, never written by
    /// GetObjectData, so an action loaded from older data is saved back under the newer PartStyle
    /// and ChannelsStyle keys.
    /// </summary>
    private const string EXPORT_FORMAT_NAME = "ExportFormatName";
    private const string EXPORT_FORMAT_SETUP = "ExportFormatSetup";
    private const string EXPORT_TIME_INTERVAL_OLD = "ExportTimeInterval";
    private const string EXPORT_CHANNEL_SELECTION_OLD = "ExportChannelSelection";

    private const string EXPORT_PART_STYLE = "PartStyle";
    private const string EXPORT_CHANNELS_STYLE = "ChannelsStyle";
    private const string EXPORT_SELECTED_CHANNELS = "SelectedChannels";
    private const string EXPORT_SYNC_RESAMPLE_STYLE = "SyncResampleStyle";
    private const string EXPORT_SYNC_RESAMPLE_CUSTOM_RATE = "SyncResampleCustomRate";
    private const string EXPORT_ASYNC_RESAMPLE_STYLE = "AsyncResampleStyle";
    private const string EXPORT_ASYNC_RESAMPLE_CUSTOM_RATE = "AsyncResampleCustomRate";
    private const string EXPORT_HIDE_FINISHING_DIALOG = "ExportHideDialog";

    /// <summary>
    /// Defaults for a newly made action: ASCII format, no setup string, whole recording, all
    /// channels of the active recording.
    /// </summary>
    private string  _selectedExportFormat = "ASCII";
    private string  _selectedExportSetup  = string.Empty;

    private ExportPartStyle _partStyle = ExportPartStyle.CompleteRecording;
    private ExportChannelsStyle _channelsStyle = ExportChannelsStyle.AllChannelsOnTheActiveRecording;
    /// <summary>
    /// Channel names that the export uses only under AllSelectedChannels; the constructor sets an
    /// empty list when the key is absent.
    /// </summary>
    private IReadOnlyCollection<string> _selectedChannels = new List<string>();

    private ExportResampleStyle _syncResampleStyle = ExportResampleStyle.Default;
    private double _syncResampleCustomRate = 20000;
    /// <summary>
    /// Forward is kept only by actions built with the parameterless constructor; a deserialized
    /// action without the AsyncResampleStyle key gets Default instead.
    /// </summary>
    private ExportResampleAsyncStyle _asyncResampleStyle = ExportResampleAsyncStyle.Forward;
    private double _asyncResampleCustomRate = 20000;

    /// <summary>
    /// The hide flag is persisted and round-trips through both dialogs; the other two fields carry
    /// the worker thread's outcome back to RunAction and are not serialized.
    /// </summary>
    private bool m_bHideFinishingDialog = false;
    private bool m_bExportSuccessful = false;
    private string m_ExportResultMessage = string.Empty;

    #region Registry keys for Export

    /// <summary>
    /// Registry paths under the current user hive used by Configure: the live export settings, a
    /// temporary backup of them, and the values left after the last configuration.
    /// </summary>
    private const string REG_EXPORT           = @"Software\SELDAVIK\Perception\Export\";
    private const string REG_EXPORT_TMP       = @"Software\SELDAVIK\Perception\Export_TMP\";
    private const string REG_EXPORT_LAST_USED = @"Software\SELDAVIK\Perception\Export_Last_Used\";

    #endregion Registry keys for Export

    public ExportToScriptAction()
    {
    }

    /// <summary>
    /// Reads settings in a fixed order where later keys win: format name, then the older style
    /// keys, then the exporter's own resample mode, then the newer keys. Example: data holding
    /// ExportTimeInterval 1 and PartStyle 2 first sets BetweenCursors, then ZoomedSegment. With
    /// null info it returns at once and every field keeps its default.
    /// </summary>
    public ExportToScriptAction(SerializationInfo info, StreamingContext context)
    {
      if (info == null) return;

      _selectedExportFormat = info.GetValue(EXPORT_FORMAT_NAME, _selectedExportFormat);
      // The stored name is passed through the helper before use, and the exporter below is looked
      // up by the result.
      _selectedExportFormat = ExportToHelper.CreateExportFormatName(_selectedExportFormat);

      // The out flag tells whether the key was read; only then is the old number mapped, otherwise
      // the current default stays.
      var exportTimeInterval = (ExportTimeInterval)SerializationHelper.TryGetValue(info, EXPORT_TIME_INTERVAL_OLD, (int)_partStyle, out var convertTimeInterval);
      if (convertTimeInterval) _partStyle = ConvertPartStyle(exportTimeInterval);

      var exportChannelSelection = (ExportChannelSelection)SerializationHelper.TryGetValue(info, EXPORT_CHANNEL_SELECTION_OLD, (int)_channelsStyle, out var convertChannelSelection);
      if (convertChannelSelection) _channelsStyle = ConvertChannelsStyle(exportChannelSelection);

      _selectedExportSetup = info.GetValue(EXPORT_FORMAT_SETUP, _selectedExportSetup);

      // Only an IExporterEx exporter is consulted: it is loaded with the stored setup string, and
      // its resample mode and custom rate become the sync defaults. An unmatched mode leaves the
      // style as it was, and explicit SyncResample keys further down override both.
      if (ExportToHelper.Instance.GetExporter(_selectedExportFormat) is IExporterEx exporter)
      {
        exporter.LoadSettings(_selectedExportSetup);
        switch (exporter.ResampleMode)
        {
          case ResampleMode.Default:
            _syncResampleStyle = ExportResampleStyle.Default;
            break;

          case ResampleMode.Interpolation:
            _syncResampleStyle = ExportResampleStyle.Interpolation;
            break;

          case ResampleMode.CubicSpline:
            _syncResampleStyle = ExportResampleStyle.CubicSpline;
            break;

          case ResampleMode.Custom:
            _syncResampleStyle = ExportResampleStyle.Custom;
            break;

          default:
            break;
        }
        _syncResampleCustomRate = exporter.CustomResampleRate;
      }
      var partStyle = SerializationHelper.TryGetValue(info, EXPORT_PART_STYLE, (int)_partStyle, out var convertPartStyle);
      if (convertPartStyle) _partStyle = (ExportPartStyle)partStyle;

      var channelsStyle = SerializationHelper.TryGetValue(info, EXPORT_CHANNELS_STYLE, (int)_channelsStyle, out var convertChannelStyle);
      if (convertChannelStyle) _channelsStyle = (ExportChannelsStyle)channelsStyle;

      // A missing key yields a fresh empty list rather than keeping the earlier value.
      var exportSelectedChannels = SerializationHelper.TryGetValue(info, EXPORT_SELECTED_CHANNELS, new List<string>(), out var convertSelectedChannels);
      if (convertSelectedChannels)
        _selectedChannels = exportSelectedChannels;
      else
        _selectedChannels = new List<string>();

      var syncResampleStyle = SerializationHelper.TryGetValue(info, EXPORT_SYNC_RESAMPLE_STYLE, (int)_syncResampleStyle, out var convertSyncResampleStyle);
      if (convertSyncResampleStyle) _syncResampleStyle = (ExportResampleStyle)syncResampleStyle;

      var syncResampleCustomRate = SerializationHelper.TryGetValue(info, EXPORT_SYNC_RESAMPLE_CUSTOM_RATE, _syncResampleCustomRate, out var convertSyncResampleCustomRate);
      if (convertSyncResampleCustomRate) _syncResampleCustomRate = syncResampleCustomRate;

      var asyncResampleStyle = SerializationHelper.TryGetValue(info, EXPORT_ASYNC_RESAMPLE_STYLE, (int)_asyncResampleStyle, out var convertAsyncResampleStyle);
      if (convertAsyncResampleStyle) _asyncResampleStyle = (ExportResampleAsyncStyle)asyncResampleStyle;
      else _asyncResampleStyle = ExportResampleAsyncStyle.Default;

      var asyncResampleCustomRate = SerializationHelper.TryGetValue(info, EXPORT_ASYNC_RESAMPLE_CUSTOM_RATE, _asyncResampleCustomRate, out var convertAsyncResampleCustomRate);
      if (convertAsyncResampleCustomRate) _asyncResampleCustomRate = asyncResampleCustomRate;

      m_bHideFinishingDialog = info.GetValue(EXPORT_HIDE_FINISHING_DIALOG, m_bHideFinishingDialog);
    }

    /// <summary>
    /// Runs the export with the stored settings against the active display. Whole recording of all
    /// active-recording channels is the only combination that works without a display; any other
    /// returns Error through HandleError when none is active. The sweep index starts at -1, is
    /// taken from the display's ActiveSweep pool entry when a display exists, and may be filled in
    /// later for a triggered segment.
    /// </summary>
    ScriptActionResult IScriptAction.RunAction(IScriptContext context)
    {
      double dStartTime = double.MinValue;
      double dEndTime = double.MaxValue;
      string[] dataSources = null;
      int sweepIndex = -1;

      Display display = ActiveDisplay;
      if (null != display) sweepIndex = GetActiveSweepIndex(display);

      if (ExportPartStyle.CompleteRecording != _partStyle || ExportChannelsStyle.AllChannelsOnTheActiveRecording != _channelsStyle)
        if (null == display)
          return HandleError(context, Resources.USERKEY_EXPORT_NoActiveDisplayFound, ScriptActionResult.Error);

      // Null when there is no display; GetRecordingStartEndTime accepts null only for
      // CompleteRecording.
      ITimeDisplay itfDisplay = display?.ComInterface as ITimeDisplay;

      string strErrorMsg = string.Empty;
      if (!GetExportDataSourcesAndTimes(itfDisplay, out dataSources, out dStartTime, out dEndTime, out strErrorMsg, ref sweepIndex))
      {
        return HandleError(context, strErrorMsg, ScriptActionResult.Error);
      }

      // Names the pool cannot resolve are dropped by CreateDataSourceArrayFromRecording, so
      // ExportInfo may hold fewer channels than dataSources.
      var exportInfo = new ExportInfo(
        _selectedExportFormat,
        dStartTime,
        dEndTime,
        _selectedExportSetup,
        CreateDataSourceArrayFromRecording(dataSources),
        sweepIndex,
        _syncResampleStyle, _syncResampleCustomRate, _asyncResampleStyle, _asyncResampleCustomRate);

      string strMessage = string.Empty;
      // ExportInfo checks its own parameters before anything runs; its message becomes the error
      // shown to the user.
      if (!exportInfo.ParameterVerification(out strMessage))
      {
        return HandleError(context, strMessage, ScriptActionResult.Error);
      }

      // With an owner window the export goes through a modal progress dialog and the action
      // returns Success whatever that dialog reports; the user's hide-OK choice is copied back so
      // the next run and serialization keep it.
      if(null != context.OwnerWindow)
      {
        using (ExportToScriptProgressDialog ExportProgressDialog = new ExportToScriptProgressDialog(exportInfo))
        {
          IScriptActionInfo itf = this;
          ExportProgressDialog.lblInfoHelpText.Text = itf.HelpText;
          ExportProgressDialog.HideOKDialog = m_bHideFinishingDialog;
          ExportProgressDialog.ExportInfo = exportInfo;
          ExportProgressDialog.ShowDialog(context.OwnerWindow);
          m_bHideFinishingDialog = ExportProgressDialog.HideOKDialog;
        }
      }
      else
      {
        // Without an owner window a named worker thread runs DoExportScriptAction and Join blocks
        // until it ends, so m_bExportSuccessful and m_ExportResultMessage are read only after the
        // worker has written them.
        Thread thread = new Thread(DoExportScriptAction)
        {
          Name = "ExportingAction"
        };
        thread.Start(exportInfo);
        thread.Join();
        if (m_bExportSuccessful == false)
          return HandleError(context, m_ExportResultMessage, ScriptActionResult.Error);
      }

      return ScriptActionResult.Success;
    }


    /// <summary>
    /// The channels and the time span of the chosen channel and part styles on the display, as the
    /// action exports them (and the export dialog of File > Export recording); false with the
    /// message when a choice can't be met.
    /// </summary>
    internal bool GetExportDataSourcesAndTimes(ITimeDisplay itfDisplay, out string[] dataSources,
      out double dStartTime, out double dEndTime, out string strErrorMsg, ref int sweepIndex)
    {
      // With AllChannelsOnTheActiveRecording the names come from the active recording and the
      // display isn't consulted for channels; every other style reads them from the display.
      if (_channelsStyle == ExportChannelsStyle.AllChannelsOnTheActiveRecording)
        dataSources = Perception.Common.Automation.CommonAutomation.CreateDataSourceArrayFromActiveRecording();
      else
        dataSources = GetDataSourceArrayFromDisplay(itfDisplay, _channelsStyle);

      // Times are resolved before the null check on dataSources, so a missing-cursor or
      // missing-zoom message takes precedence over NoDataFound.
      if (!GetRecordingStartEndTime(itfDisplay, _partStyle,
        dataSources, out dStartTime, out dEndTime, out strErrorMsg, ref sweepIndex))
      {
        return false;
      }

      if (dataSources == null)
      {
        strErrorMsg = Resources.USERKEY_EXPORT_NoDataFound;
        return false;
      }

      // Reversed spans are swapped, e.g. start 5 and end 2 become 2 and 5.
      if(dStartTime > dEndTime)
      {
        double temp = dStartTime;
        dStartTime = dEndTime;
        dEndTime = temp;
      }

      return true;
    }

    /// <summary>
    /// Worker-thread entry point; param is the ExportInfo given to Thread.Start. Results go only to
    /// the two fields that RunAction reads after Join.
    /// </summary>
    internal void DoExportScriptAction(object param)
    {
      if(param is null)
      {
        m_bExportSuccessful = false;
        m_ExportResultMessage = Resources.USERKEY_EXPORT_NoParameters;
        return;
      }

      // A param that isn't an ExportInfo reaches ExportToExporter as null through the as cast.
      var exportToExporter = new ExportToExporter(param as ExportInfo);
      this.m_bExportSuccessful = exportToExporter.Execute(out this.m_ExportResultMessage);
    }

    /// <summary>
    /// Writes only the newer keys; styles are stored as their int values, matching the casts in the
    /// deserializing constructor.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (null == info)
        return ;

      info.AddValue(EXPORT_FORMAT_NAME, _selectedExportFormat);
      info.AddValue(EXPORT_FORMAT_SETUP, _selectedExportSetup);
      info.AddValue(EXPORT_PART_STYLE, (int)_partStyle);
      info.AddValue(EXPORT_CHANNELS_STYLE, (int)_channelsStyle);
      info.AddValue(EXPORT_SELECTED_CHANNELS, new List<string>(_selectedChannels)); // IReadOnlyCollection<string> is not serializable
      info.AddValue(EXPORT_SYNC_RESAMPLE_STYLE, (int)_syncResampleStyle);
      info.AddValue(EXPORT_SYNC_RESAMPLE_CUSTOM_RATE, _syncResampleCustomRate);
      info.AddValue(EXPORT_ASYNC_RESAMPLE_STYLE, (int)_asyncResampleStyle);
      info.AddValue(EXPORT_ASYNC_RESAMPLE_CUSTOM_RATE, _asyncResampleCustomRate);
      info.AddValue(EXPORT_HIDE_FINISHING_DIALOG, m_bHideFinishingDialog);
    }

    #region IScriptActionInfo

    Image IScriptActionInfo.Image  => Resources.userkey_Export_icon_32x32;

    string IScriptActionInfo.Text  => Resources.USERKEY_EXPORT_Export_To;

    /// <summary>
    /// Fills the format name, the part style text and the channel style text into the localized
    /// help template; RunAction also puts this text on the progress dialog.
    /// </summary>
    string IScriptActionInfo.HelpText => string.Format(Resources.USERKEY_EXPORT_HELPTEXT, _selectedExportFormat, ExportTimeInterval2String(_partStyle), ExportChannelSelection2String(_channelsStyle));

    string IScriptActionInfo.Category => Resources.USERKEY_EXPORT_CATEGORY;

    #endregion IScriptActionInfo
    #region Helper methods

    /// <summary>
    /// Null when no program is available or when the active component is not a Display.
    /// </summary>
    internal Display ActiveDisplay
    {
      get
      {
        IProgram program = ProgramProvider.Program;
        if (program == null)
          return null;

        return program.ComponentManager.ActiveDisplay as Display;
      }
    }

    /// <summary>
    /// CompleteRecording and any value not listed fall to the default text.
    /// </summary>
    internal string ExportTimeInterval2String(ExportPartStyle exportTimeInterval)
    {
      switch(exportTimeInterval)
      {
        case ExportPartStyle.BetweenCursors:
            return Resources.USERKEY_EXPORT_BetweenCursors;

        case ExportPartStyle.ZoomedSegment:
            return Resources.USERKEY_EXPORT_ZoomedSegment;

        case ExportPartStyle.AlternateZoomedSegment:
            return Resources.USERKEY_EXPORT_AlternateZoomedSegment;

        case ExportPartStyle.ActiveTriggeredSegment:
          return Resources.USERKEY_EXPORT_ActiveTriggeredSegment;

        default:
          return Resources.USERKEY_EXPORT_CompleteRecording;
      }
    }

    /// <summary>
    /// AllChannelsOnTheActiveRecording and any unlisted value use the default text.
    /// </summary>
    internal string ExportChannelSelection2String(ExportChannelsStyle exportChannelStyle)
    {
      switch (exportChannelStyle)
      {
        case ExportChannelsStyle.SelectedChannel:
          return Resources.USERKEY_EXPORT_SelectedChannel;

        case ExportChannelsStyle.AllChannelsOnTheSelectedPane:
          return Resources.USERKEY_EXPORT_AllChannelsOnTheSelectedPane;

        case ExportChannelsStyle.AllChannelsOnTheSelectedPage:
          return Resources.USERKEY_EXPORT_AllChannelsOnTheSelectedPage;

        case ExportChannelsStyle.AllChannelsOnTheSelectedDisplay:
          return Resources.USERKEY_EXPORT_AllChannelsOnTheSelectedDisplay;

        case ExportChannelsStyle.AllSelectedChannels:
          return Resources.USERKEY_EXPORT_AllSelectedChannels;

        default:
          return Resources.USERKEY_EXPORT_AllChannelsOnTheActiveRecording;
      }
    }

    /// <summary>
    /// Returns the data source behind a pool entry name, or null when the entry does not exist or
    /// cannot be fetched.
    /// </summary>
    private static IDataSrc GetDataSrcFromPoolStringName(string strPoolVariableName)
    {
      if(false == PoolEntryEx.EntryExists(strPoolVariableName))
        return null;

      PoolEntryEx poolEntry = PoolEntryEx.GetPoolEntry(strPoolVariableName);
      if (null == poolEntry)
        return null;

      return poolEntry.DataSource;
    }


    /// <summary>
    /// Reads the display's active sweep index from a pool entry named after the display, with
    /// spaces and dots turned into underscores. Example: a display named Main view.2 is looked up
    /// as Display.Main_view_2.ActiveSweep.Index. Returns -1 when the entry or its value is missing.
    /// </summary>
    private int GetActiveSweepIndex(Display display)
    {
      int nSweepIndex = -1;

      string datasourceName = display.UserName;
      datasourceName = datasourceName.Replace(' ', '_');
      datasourceName = datasourceName.Replace('.', '_');

      IDataSrc src = GetDataSrcFromPoolStringName("Display." + datasourceName + ".ActiveSweep.Index");
      if (src != null)
      {
        object value = src.Value;
        if (null != value)
        {
          nSweepIndex = Convert.ToInt32(value);
        }
      }

      return nSweepIndex;
    }

    /// <summary>
    /// Wraps each name that resolves in the pool in a TraceDataInfo, keeping input order and
    /// skipping unresolved names. Example: for three names where the second is not in the pool, two
    /// entries come back. Expects a non-null array.
    /// </summary>
    private TraceDataInfo[] CreateDataSourceArrayFromRecording(string[] datasourceArray)
    {
      int arrayLength = datasourceArray.Length;

      List<TraceDataInfo> existentDataSourceList = new List<TraceDataInfo>();

      for (int i = 0; i < arrayLength; i++)
      {
        IDataSrc itfTraceDataSrc = GetDataSrcFromPoolStringName(datasourceArray[i]);
        if (itfTraceDataSrc != null)
        {
          TraceDataInfo traceDataInfo = new TraceDataInfo(datasourceArray[i], itfTraceDataSrc); ;
          existentDataSourceList.Add(traceDataInfo);
        }
      }
      return existentDataSourceList.ToArray();
    }

    /// <summary>
    /// With a context the user is notified and the result it returns replaces the given one, so the
    /// user's reply can change the outcome; without one an error-severity assertion is raised and
    /// actionResult is returned unchanged.
    /// </summary>
    private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
    {
      if (null != context)
        actionResult = context.NotifyUser(this, message, actionResult);
      else
        PERC_ASSERT(false, message, PercSeverity.PERC_SEVERITY_ERROR);

      return actionResult;
    }

    /// <summary>
    /// Collects pool names of the traces in the chosen scope; traces without properties or without
    /// a data source name are skipped. An empty result, including for
    /// AllChannelsOnTheActiveRecording which no case handles, comes back as null, which the caller
    /// reports as NoDataFound.
    /// </summary>
    private string[] GetDataSourceArrayFromDisplay(ITimeDisplay itfDisplay, ExportChannelsStyle exportChannelsStyle)
    {
      List<string> dataSourcesList = new List<string>();

      switch (exportChannelsStyle)
      {
        case ExportChannelsStyle.SelectedChannel:
          // Each link of the active trace chain is checked for null before the name is read.
          if(itfDisplay.ActiveTrace != null && 
            ((IDTrace)itfDisplay.ActiveTrace).TraceProp != null && 
            ((IDTraceProp)((IDTrace)itfDisplay.ActiveTrace).TraceProp).DataSourceName != null)
            dataSourcesList.Add(((IDTraceProp)((IDTrace)itfDisplay.ActiveTrace).TraceProp).DataSourceName);
          break;

        case ExportChannelsStyle.AllChannelsOnTheSelectedPane:
          GetDisplayTraceNamesFromPane(itfDisplay.ActivePane, dataSourcesList);
          break;

        case ExportChannelsStyle.AllChannelsOnTheSelectedPage:
          GetDisplayTraceNamesFromPage(itfDisplay.ActivePage, dataSourcesList);
          break;

        case ExportChannelsStyle.AllChannelsOnTheSelectedDisplay:
          GetAllDisplayTraceNames(itfDisplay, dataSourcesList);
          break;

        case ExportChannelsStyle.AllSelectedChannels:
          // Copies the stored selection instead of reading the display.
          dataSourcesList = new List<string>(((IExportSerializationCallback)this).SelectedChannels);
          break;
      }

      if (dataSourcesList == null) return null;
      if (dataSourcesList.Count < 1) return null;

      return dataSourcesList.ToArray();
    }

    /// <summary>
    /// Pages, panes and traces are walked from index 1 through Count, so these collections are
    /// indexed from 1; names are appended in page, pane, trace order and duplicates are kept.
    /// </summary>
    private void GetAllDisplayTraceNames(ITimeDisplay itfDisplay, List<string> dataSourcesList)
    {
      for (int pageIndex = 1; pageIndex <= ((IDLayout)itfDisplay.Layout).Pages.Count; pageIndex++)
      {
        GetDisplayTraceNamesFromPage(((IDLayout)itfDisplay.Layout).Pages[pageIndex], dataSourcesList);
      }
    }

    private  void GetDisplayTraceNamesFromPage(DPage page, List<string> dataSourcesList)
    {
      for (int paneIndex = 1; paneIndex <= ((IDPage)page).Panes.Count; paneIndex++)
      {
        GetDisplayTraceNamesFromPane(((IDPage)page).Panes[paneIndex], dataSourcesList);
      }
    }

    private void GetDisplayTraceNamesFromPane(DPane pane, List<string> dataSourcesList)
    {
      for (int traceIndex = 1; traceIndex <= ((IDPane)pane).Traces.Count; traceIndex++)
      {
        if (((IDTrace)((IDPane)pane).Traces[traceIndex]).TraceProp != null &&
            ((IDTraceProp)((IDTrace)((IDPane)pane).Traces[traceIndex]).TraceProp).DataSourceName != null)
        {
          dataSourcesList.Add(((IDTraceProp)((IDTrace)((IDPane)pane).Traces[traceIndex]).TraceProp).DataSourceName);
        }
      }
    }

    /// <summary>
    /// Finds the export time span for the part style. Zoom and cursor styles read view or cursor
    /// times from the display and convert them to relative time; triggered segment and whole
    /// recording take the union over all named sources, with -1 marking a bound not yet set.
    /// Returns false with a message when the style's precondition fails, and false with an empty
    /// message when no time was found.
    /// </summary>
    private bool GetRecordingStartEndTime(ITimeDisplay itfDisplay, ExportPartStyle exportTimeInterval, 
      string[] dataSources, out double startTime, out double endTime, out string strErrorMsg, ref int triggerNr)
    {
      startTime = -1;
      endTime = -1;
      strErrorMsg = string.Empty;
      double cursorStart = -1;
      double cursorEnd = -1;

      // Every style except whole recording needs a display.
      if (exportTimeInterval != ExportPartStyle.CompleteRecording)
      {
        if (null == itfDisplay)
        {
          strErrorMsg = Resources.USERKEY_EXPORT_NoActiveDisplayFound;
          return false;
        }
      }

      if (exportTimeInterval == ExportPartStyle.AlternateZoomedSegment)
      {
        if (IsZoomAvailable(itfDisplay, DisplayModeType.Alternate))
        {
          itfDisplay.GetViewTime(DisplayModeType.Alternate, ref cursorStart, ref cursorEnd);
          Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(itfDisplay, ref cursorStart, ref cursorEnd);
        }
        else
        {
          strErrorMsg = Resources.USERKEY_EXPORT_NoALT_ZoomedDisplayFound;
          return false;
        }
      }
      else if (exportTimeInterval == ExportPartStyle.ZoomedSegment)
      {
        if (IsZoomAvailable(itfDisplay, DisplayModeType.Primary))
        {
          itfDisplay.GetViewTime(DisplayModeType.Primary, ref cursorStart, ref cursorEnd);
          Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(itfDisplay, ref cursorStart, ref cursorEnd);
        }
        else
        {
          strErrorMsg = Resources.USERKEY_EXPORT_No_ZoomedDisplayFound;
          return false;
        }
      }
      else if (exportTimeInterval == ExportPartStyle.BetweenCursors)
      {
        if (IsCursorAvailable(itfDisplay))
        {
          CDCursors cursors = itfDisplay.Cursors;
          cursorStart = cursors.get_time((int)CursorActiveType.C_CURSOR_1_ACTIVE);
          cursorEnd = cursors.get_time((int)CursorActiveType.C_CURSOR_2_ACTIVE);
          Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(itfDisplay, ref cursorStart, ref cursorEnd);
          // Cursor 2 may sit left of cursor 1; the order is normalized here.
          if (cursorStart > cursorEnd) { double temp = cursorStart; cursorStart = cursorEnd; cursorEnd = temp; }
        }
        else
        {
          strErrorMsg = Resources.USERKEY_EXPORT_NoCursorsFound;
          return false;
        }
      }
      else if(exportTimeInterval == ExportPartStyle.ActiveTriggeredSegment)
      {
        if (!IsTriggeredSegmentAvailable(itfDisplay))
        {
          strErrorMsg = Resources.USERKEY_EXPORT_NoActiveTriggeredSegmentAvailable;
          return false;
        }
        // The trigger time is the active cursor item's time converted to relative time; the second
        // converted value is discarded. It stays 0 when there is no active cursor item.
        double experimentTriggerTime = 0.0d;
        CDCursors cursors = itfDisplay.Cursors;
        if (cursors != null && cursors.ActiveItem != null)
        {
          experimentTriggerTime = cursors.ActiveItem.time;
          double adHocPointTime = 0.0d;
          Perception.Common.Automation.CommonAutomation.ConvertDisplayTimeToRelative(itfDisplay, ref experimentTriggerTime, ref adHocPointTime);
        }

        // Unlike the cursor and zoom styles, this style needs the channel names.
        if (dataSources == null)
        {
          strErrorMsg = Resources.USERKEY_EXPORT_NoDataFound;
          return false;
        }

        long nLengthDataSources = dataSources.GetLongLength(0);
        for (long i = 0; i < nLengthDataSources; i++)
        {
          if (!String.IsNullOrEmpty(dataSources[i]))
          {
            IDataSrc itfTraceDataSrc = GetDataSrcFromPoolStringName(dataSources[i]);
            if (itfTraceDataSrc != null)
            {
              IDataSweeps itfDataSweeps = itfTraceDataSrc.Sweeps;
              if (itfDataSweeps != null)
              {
                // Only the first array entry may fill the sweep index, and only when the caller
                // passed none (below 0); it becomes the index of the sweep containing the trigger
                // time, or -1. If that first entry is empty or unresolved, the index stays as
                // passed in.
                if (i == 0 && triggerNr < 0)
                {
                  triggerNr = GetSweepIndex(itfDataSweeps, experimentTriggerTime);
                }

                // Per source, the sweep that last started before the trigger is merged into the
                // span: its start can lower cursorStart and its end can raise cursorEnd. Example:
                // sweeps 2 to 4 and 3 to 6 on two sources give 2 to 6.
                IDataSweep itfTriggerSweep = itfDataSweeps.FindLastStartingBefore(experimentTriggerTime);

                if (itfTriggerSweep != null)
                {
                  double LastSweepTime = 0;
                  LastSweepTime = itfTriggerSweep.StartTime;
                  if ((LastSweepTime < cursorStart) || (cursorStart == -1))
                  {
                    cursorStart = LastSweepTime;
                  }
                  LastSweepTime = itfTriggerSweep.EndTime;
                  if ((LastSweepTime > cursorEnd) || (cursorEnd == -1))
                  {
                    cursorEnd = LastSweepTime;
                  }
                }
              }
            }
          }
        }
      }
      else // ExportPartStyle.CompleteRecording
      {
        // Whole recording: the span is the union of each resolvable source's sweep range, e.g.
        // sources spanning 0 to 10 and 1 to 12 give 0 to 12. Empty names and names missing from
        // the pool are skipped.
        if (dataSources == null)
        {
          strErrorMsg = Resources.USERKEY_EXPORT_NoDataFound;
          return false;
        }

        long nLengthDataSources = dataSources.GetLongLength(0);
        for (long i = 0; i < nLengthDataSources; i++)
        {
          if (!String.IsNullOrEmpty(dataSources[i]))
          {
            IDataSrc itfTraceDataSrc = GetDataSrcFromPoolStringName(dataSources[i]);
            if (itfTraceDataSrc != null)
            {
              IDataSweeps itfDataSweeps   = itfTraceDataSrc.Sweeps;
              if (itfDataSweeps != null)
              {
                 double StartStopTime = 0;
                 StartStopTime = itfDataSweeps.StartTime;
                 if( StartStopTime < cursorStart || cursorStart == -1)
                 {
                   cursorStart = StartStopTime;
                 }
                 StartStopTime = itfDataSweeps.EndTime;
                 if (StartStopTime > cursorEnd || cursorEnd == -1)
                 {
                   cursorEnd = StartStopTime;
                 }
              }
            }
          }
        }
      }

      startTime = cursorStart;
      endTime = cursorEnd;

      // Both still -1 means no source contributed a time.
      if (cursorEnd == -1 && cursorStart == -1)
        return false;

      return true;
    }

    /// <summary>
    /// Returns the first sweep whose range contains dTrigTime, inclusive at both ends, or -1. The
    /// index runs from the enumerator's first valid item index through Count inclusive.
    /// </summary>
    private int GetSweepIndex(IDataSweeps itfDataSweeps, double dTrigTime)
    {
      for (int nSweepIndex = (int)CppEnumeratorBaseValue.C_ENUM_FIRST_VALID_ITEM_INDEX;
        nSweepIndex <= itfDataSweeps.Count; nSweepIndex++)
      {
        IDataSweep itfDataSweep = itfDataSweeps[nSweepIndex];
        if (itfDataSweep.StartTime <= dTrigTime && itfDataSweep.EndTime >= dTrigTime)
          return nSweepIndex;
      }
      return -1;
    }

    /// <summary>
    /// A cursor span exists only when both cursor times are numbers and differ; differences up to
    /// double.Epsilon count as equal, so cursors at 1.0 and 1.0 give false. Exceptions from the
    /// display are reported and give false.
    /// </summary>
    private bool IsCursorAvailable(ITimeDisplay itfDisplay)
    {
      double cursor1 = double.NaN;
      double cursor2 = double.NaN;

      try
      {
        cursor1 = itfDisplay.Cursors.get_time((int)CursorActiveType.C_CURSOR_1_ACTIVE);
        cursor2 = itfDisplay.Cursors.get_time((int)CursorActiveType.C_CURSOR_2_ACTIVE);

        if (double.IsNaN(cursor1)) return false;
        if (double.IsNaN(cursor2)) return false;
        if (Math.Abs(cursor1 - cursor2) <= double.Epsilon) return false;
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// A zoom counts as available when the display fills both view times of that mode with numbers;
    /// they start as NaN, so a call that leaves either unset yields false.
    /// </summary>
    private bool IsZoomAvailable(ITimeDisplay itfDisplay, DisplayModeType Zoom)
    {
      double dZoomStartTime = double.NaN;
      double dZoomEndTime = double.NaN;
      try
      {
        itfDisplay.GetViewTime(Zoom, ref dZoomStartTime, ref dZoomEndTime);
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }

      if (double.IsNaN(dZoomStartTime)) return false;
      if (double.IsNaN(dZoomEndTime)) return false;

      return true;
    }

    /// <summary>
    /// Converts the active cursor item's time to the active trace's relative time and asks whether
    /// it lies on a triggered sweep of any source in the channel scope. Any exception, such as from
    /// a missing active cursor or trace, is reported and gives false. A null display throws
    /// instead; GetRecordingStartEndTime rejects null earlier for this style.
    /// </summary>
    private bool IsTriggeredSegmentAvailable(ITimeDisplay itfDisplay)
    {
      if (null == itfDisplay)
        throw new ArgumentNullException(nameof(itfDisplay));

      try
      {
        double dAdHocPointTime = itfDisplay.Cursors.ActiveItem.time;
        itfDisplay.ConvertDisplayTimeToRelativeTraceTime(itfDisplay.ActiveTrace, dAdHocPointTime, out dAdHocPointTime);

        switch (_channelsStyle)
        {
          case ExportChannelsStyle.SelectedChannel:
            return IsTimeOnTriggeredSegment(itfDisplay.ActiveTrace.TraceProp.DataSrc, dAdHocPointTime);
          case ExportChannelsStyle.AllChannelsOnTheSelectedPane:
            return IsTriggerOnPane(itfDisplay.ActivePane, dAdHocPointTime);
          case ExportChannelsStyle.AllChannelsOnTheSelectedPage:
            return IsTriggerOnPage(itfDisplay.ActivePage, dAdHocPointTime);
          case ExportChannelsStyle.AllChannelsOnTheSelectedDisplay:
            return IsTriggerOnPages(itfDisplay.Layout.Pages, dAdHocPointTime);
          case ExportChannelsStyle.AllSelectedChannels:
            return IsTriggerOnDataSources(_selectedChannels, dAdHocPointTime);
          // AllChannelsOnTheActiveRecording and unknown styles fall back to the active trace's
          // source.
          default:   // ExportChannelsStyle.AllChannelsOnTheActiveRecording
            return IsTimeOnTriggeredSegment(itfDisplay.ActiveTrace.TraceProp.DataSrc, dAdHocPointTime);
        }
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }
    }

    /// <summary>
    /// True only when dTime lies inside the source's overall sweep range, inside the last sweep
    /// starting before it, and that sweep has a trigger source. Example: sweeps 0 to 1 and 5 to 6
    /// with dTime 3: the last sweep starting before 3 is 0 to 1, which ends before 3, so false.
    /// </summary>
    private static bool IsTimeOnTriggeredSegment(IDataSrc DataSrc, double dTime)
    {
      try
      {
        if (DataSrc == null)
          return false;

        IDataSweeps sweeps = DataSrc.Sweeps;
        if (sweeps == null)
          return false;

        double endtime = sweeps.EndTime;
        if (dTime > endtime)
          return false;

        double starttime = sweeps.StartTime;
        if (dTime < starttime)
          return false;

        IDataSweep sweep = sweeps.FindLastStartingBefore(dTime);
        if (sweep == null)
          return false;

        endtime = sweep.EndTime;
        if (dTime > endtime)
          return false;

        starttime = sweep.StartTime;
        if (dTime < starttime)
          return false;

        if (TriggerSourceInfo.C_TRIGGER_SOURCE_NONE == sweep.TriggerSource)
          return false;
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Stops at the first trace that qualifies; an exception during the walk is reported and
    /// returns false.
    /// </summary>
    private static bool IsTriggerOnPane(DPane Pane, double dTime)
    {
      try
      {
        foreach (DTrace dTrace in Pane.Traces)
          if (dTrace.TraceProp != null && dTrace.TraceProp.DataSrc != null && IsTimeOnTriggeredSegment(dTrace.TraceProp.DataSrc, dTime))
            return true;
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }

      return false;
    }

    private static bool IsTriggerOnPage(DPage Page, double dTime)
    {
      try
      {
        foreach (DPane dPane in Page.Panes)
          if (IsTriggerOnPane(dPane, dTime))
            return true;
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }

      return false;
    }

    /// <summary>
    /// Walks pages, then their panes, then their traces, stopping at the first match.
    /// </summary>
    private static bool IsTriggerOnPages(DPages Pages, double dTime)
    {
      try
      {
        foreach (DPage dPage in Pages)
          if (IsTriggerOnPage(dPage, dTime))
            return true;
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }

      return false;
    }

    /// <summary>
    /// Channel names not found in the pool are skipped; a null collection gives false.
    /// </summary>
    private static bool IsTriggerOnDataSources(IReadOnlyCollection<string> channels, double dTime)
    {
      try
      {
        if (channels == null)
          return false;

        foreach (string channel in channels)
        {
          IDataSrc itfTraceDataSrc = GetDataSrcFromPoolStringName(channel);
          if (itfTraceDataSrc != null && IsTimeOnTriggeredSegment(itfTraceDataSrc, dTime))
            return true;
        }
      }
      catch (Exception ex)
      {
        PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }

      return false;
    }

    #endregion Helper methods

    #region IConfigurable

    /// <summary>
    /// Wraps the export dialog with registry handling: current export values are backed up to the
    /// temporary key, last-used values are copied over them, and a stored setup string is pushed
    /// into the exporter. Afterwards the export values are copied to last-used whatever the result,
    /// and the backup is copied back only if the first copy returned true. On OK the dialog saves
    /// its choices and the exporter's settings are read back into _selectedExportSetup.
    /// </summary>
    DialogResult IConfigurable.Configure(IWin32Window owner)
    {
      bool bCopyFromSettingsBackupFound = CopyRegistryExportFormat(REG_EXPORT, REG_EXPORT_TMP);
      CopyRegistryExportFormat(REG_EXPORT_LAST_USED, REG_EXPORT);

      if (!string.IsNullOrEmpty(_selectedExportSetup))
      {
        LoadExportFormatSettingsIntoRegistry(_selectedExportFormat, _selectedExportSetup);
      }

      ExportActionDialog dialog = new ExportActionDialog(isConfigurationDialog: true);
      // Passes null when there is no active display, because ActiveDisplay is then null.
      dialog.Setup(ActiveDisplay?.ComInterface as ITimeDisplay, this, this, 
        string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, ((IScriptActionInfo)this).Text));

      dialog.HideFinishingDialog = m_bHideFinishingDialog;

      DialogResult result = dialog.ShowDialog(owner);
      if (result == DialogResult.OK)
      {
        dialog.SaveSettings();
        m_bHideFinishingDialog = dialog.HideFinishingDialog;
        // The setup string is taken from the exporter of _selectedExportFormat as it stands after
        // SaveSettings.
        SaveExpertFormatSettings(_selectedExportFormat, out _selectedExportSetup);
      }
      CopyRegistryExportFormat(REG_EXPORT, REG_EXPORT_LAST_USED);

      if (bCopyFromSettingsBackupFound)
        CopyRegistryExportFormat(REG_EXPORT_TMP, REG_EXPORT);

      return result;
    }

    /// <summary>
    /// Loads the setup string into the format's exporter and has it save its settings; an exporter
    /// that isn't an IExporterEx is left alone, and exceptions are logged and otherwise ignored.
    /// </summary>
    private void LoadExportFormatSettingsIntoRegistry(string exportFormatName, string setting)
    {
      try
      {
        if (ExportToHelper.Instance.GetExporter(exportFormatName) is IExporterEx exporter)
        {
          exporter?.LoadSettings(setting);
          exporter.SaveSettings();
        }
      }
      catch (Exception e)
      {
        DiagnosticsLogger.ReportException(e);
      }
    }

    /// <summary>
    /// Gives back the exporter's saved setup, or an empty string when the exporter is not an
    /// IExporterEx or an exception is logged.
    /// </summary>
    private void SaveExpertFormatSettings(string exportFormatName, out string setting)
    {
      setting = string.Empty;
      try
      {
        (ExportToHelper.Instance.GetExporter(exportFormatName) as IExporterEx)?.SaveSettings(out setting);
      }
      catch (Exception e)
      {
        DiagnosticsLogger.ReportException(e);
      }
    }

    /// <summary>
    /// Unknown stored numbers fall back to CompleteRecording.
    /// </summary>
    private ExportPartStyle ConvertPartStyle(ExportTimeInterval exportTimeInterval)
    {
      switch (exportTimeInterval)
      {
        case ExportTimeInterval.CompleteRecording:     return ExportPartStyle.CompleteRecording;
        case ExportTimeInterval.BetweenCursors:        return ExportPartStyle.BetweenCursors;
        case ExportTimeInterval.ZoomedSegment:         return ExportPartStyle.ZoomedSegment;
        case ExportTimeInterval.AlternateZoomedSegment:return ExportPartStyle.AlternateZoomedSegment;
        case ExportTimeInterval.ActiveTriggeredSegment:return ExportPartStyle.ActiveTriggeredSegment;
        default:                                        return ExportPartStyle.CompleteRecording;
      }
    }

    /// <summary>
    /// Unknown stored numbers fall back to all channels of the active recording.
    /// </summary>
    private ExportChannelsStyle ConvertChannelsStyle(ExportChannelSelection exportChannelSelection)
    {
      switch (exportChannelSelection)
      {
        case ExportChannelSelection.SelectedChannel:            return ExportChannelsStyle.SelectedChannel;
        case ExportChannelSelection.AllChannelsOnTheSelectedPane: return ExportChannelsStyle.AllChannelsOnTheSelectedPane;
        case ExportChannelSelection.AllChannelsOnTheSelectedPage: return ExportChannelsStyle.AllChannelsOnTheSelectedPage;
        case ExportChannelSelection.AllChannelsOnTheSelectedDisplay: return ExportChannelsStyle.AllChannelsOnTheSelectedDisplay;
        case ExportChannelSelection.AllChannelsOnTheActiveRecording: return ExportChannelsStyle.AllChannelsOnTheActiveRecording;
        default:                                                 return ExportChannelsStyle.AllChannelsOnTheActiveRecording;
      }
    }

    /// <summary>
    /// Copies each value of one current-user key into another, creating the destination if needed;
    /// subkeys are not copied and destination values with other names remain. Returns false when
    /// the source key is missing, the destination can't be opened, or a value fails to copy, in
    /// which case values copied before the failure stay.
    /// </summary>
    private bool CopyRegistryExportFormat(string fromKey, string toKey)
    {
      Microsoft.Win32.RegistryKey rkFromKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(fromKey);
      if (rkFromKey == null) return false;

      Microsoft.Win32.RegistryKey rkToKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(toKey, true);
      if (rkToKey == null)
      {
        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(toKey);
        rkToKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(toKey, true);
      }
      if (rkToKey == null) return false;

      try
      {
        foreach (string valueName in rkFromKey.GetValueNames())
        {
          object objRegValue = rkFromKey.GetValue(valueName);
          Microsoft.Win32.RegistryValueKind ValKind = rkFromKey.GetValueKind(valueName);
          rkToKey.SetValue(valueName, objRegValue, ValKind);
        }
      }
      catch (System.Exception)
      {
        return false;
      }
      return true;
    }
    #endregion IConfigurable

    #region Export callbacks

    /// <summary>
    /// The export dialog reads and writes the action's fields through these properties, so its
    /// changes land on the action directly and are persisted by GetObjectData.
    /// </summary>
    string IExportSerializationCallback.SelectedExportFormat
    {      
      get { return _selectedExportFormat; }
      set { _selectedExportFormat = value; }
    }

    string IExportSerializationCallback.SelectedExportSetup
    {      
      get { return _selectedExportSetup; }
      set { _selectedExportSetup = value; }
    }

    ExportPartStyle IExportSerializationCallback.PartStyle
    {      
      get { return _partStyle; }
      set { _partStyle = value; }
    }

    ExportChannelsStyle IExportSerializationCallback.ChannelsStyle
    {
      get { return _channelsStyle; }
      set { _channelsStyle = value; }
    }

    IReadOnlyCollection<string> IExportSerializationCallback.SelectedChannels
    {
      get { return _selectedChannels; }
      set { _selectedChannels = value; }
    }

    ExportResampleStyle IExportResampleSerializationCallback.SyncResampleStyle
    {
      get { return _syncResampleStyle; }
      set { _syncResampleStyle = value; }
    }

    double IExportResampleSerializationCallback.SyncResampleCustomRate
    {
      get { return _syncResampleCustomRate; }
      set { _syncResampleCustomRate = value; }
    }

    ExportResampleAsyncStyle IExportResampleSerializationCallback.AsyncResampleStyle
    {
      get { return _asyncResampleStyle; }
      set { _asyncResampleStyle = value; }
    }

    double IExportResampleSerializationCallback.AsyncResampleCustomRate
    {
      get { return _asyncResampleCustomRate; }
      set { _asyncResampleCustomRate = value; }
    }

    /// <summary>
    /// The dialog shows the part and channel choices but hides statistics.
    /// </summary>
    bool IExportDialogSetupCallback.PartsOptionVisible    => true;

    bool IExportDialogSetupCallback.ChannelsOptionVisible => true;

    bool IExportDialogSetupCallback.StatisticsVisible     => false;

    #endregion Export callbacks
  }
}
