/*
 * Decides, for each menu or toolbar command, whether its bar item link should be enabled, and
 * along the way sets the link's visibility, check state, caption or tooltip. A static table built
 * once maps each ExecutableFunction to a private handler, and UpdateItemStatus looks up and runs
 * that handler, returning its result. Most handlers ignore the passed DXperience and read shared
 * application state through singletons: busy flags, user mode, engine groups, security key
 * options, the value logger and the password settings. Several acquisition handlers pass their own
 * condition through EnableAllowed, which adds main frame, recorder and channel checks and rewrites
 * the first tooltip item to say which one is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraBars;
using Perception.Common;
using Perception.Components;
using Perception.Controls;
using Perception.Controls.ValueLogger;
using Perception.Controls.VoiceMarkRecorder;
using Perception.DXperience;
using Perception.EngineCommon;
using Perception.ILO.Engine;
using Perception.ILO.Interops.Engine;
using Perception.Processing;
using Perception.Properties;
using Perception.Sheets;
using Perception.Win32;

namespace Perception;

/// <summary>
/// Holds only static members: the handler table, the public lookup and one handler per command.
/// Handlers both report an enable state and change properties on the link they receive.
/// </summary>
internal abstract class UIControl
{
	/// <summary>
	/// Signature every handler shares. The returned bool is the enable state; the handler may also
	/// change Visible, Checked, Caption or the tooltip on the link.
	/// </summary>
	private delegate bool UpdateItemStatusDelegate(DXperience.DXperience DX, BarItemLink itemLink);

	/// <summary>
	/// Keyed by command and filled only in the static constructor. Commands with no entry make
	/// UpdateItemStatus return false.
	/// </summary>
	private static readonly Dictionary<ExecutableFunction, UpdateItemStatusDelegate> s_dctUpdateHandlers;

	static UIControl()
	{
		// The capacity of 30 is only a starting size; more entries than that are added below, so
		// the dictionary grows. Dictionary.Add throws on a duplicate key, so registering a
		// function twice makes the static constructor fail and the whole class unusable.
		s_dctUpdateHandlers = new Dictionary<ExecutableFunction, UpdateItemStatusDelegate>(30);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileNew, UpdateItemStatus_FileNew);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileOpen, UpdateItemStatus_FileOpen);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileWorkbookNew, UpdateItemStatus_FileWorkbookNew);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileWorkbookDuplicate, UpdateItemStatus_FileWorkbookDuplicate);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileWorkbookDelete, UpdateItemStatus_FileWorkbookDelete);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileExportRecording, UpdateItemStatus_FileExportRecording);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileLoadExperiment, UpdateItemStatus_FileLoadExperiment);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileSaveExperiment, UpdateItemStatus_FileSaveExperiment);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileSaveExperimentAs, UpdateItemStatus_FileSaveExperimentAs);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileSaveOffline, UpdateItemStatus_FileSaveOffline);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileCloseExperiment, UpdateItemStatus_FileCloseExperiment);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileSelectUserMode, UpdateItemStatus_FileSelectUserMode);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileLoadRecording, UpdateItemStatus_FileLoadRecording);
		s_dctUpdateHandlers.Add(ExecutableFunction.FilePrintPreview, UpdateItemStatus_FilePrintPreview);
		s_dctUpdateHandlers.Add(ExecutableFunction.FilePrint, UpdateItemStatus_FilePrint);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileDefinerMode, UpdateItemStatus_FileDefinerMode);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileLastUsedExperiments, UpdateItemStatus_FileLastUsedExperiments);
		s_dctUpdateHandlers.Add(ExecutableFunction.FileLastUsedWorkbenches, UpdateItemStatus_FileLastUsedWorkbenches);
		s_dctUpdateHandlers.Add(ExecutableFunction.EditCut, UpdateItemStatus_EditCut);
		s_dctUpdateHandlers.Add(ExecutableFunction.EditCopy, UpdateItemStatus_EditCopy);
		s_dctUpdateHandlers.Add(ExecutableFunction.EditPaste, UpdateItemStatus_EditPaste);
		s_dctUpdateHandlers.Add(ExecutableFunction.EditCopyToFile, UpdateItemStatus_EditCopyToFile);
		s_dctUpdateHandlers.Add(ExecutableFunction.EditPasteFromFile, UpdateItemStatus_EditPasteFromFile);
		s_dctUpdateHandlers.Add(ExecutableFunction.EditPasteSpecial, UpdateItemStatus_EditPasteSpecial);
		s_dctUpdateHandlers.Add(ExecutableFunction.EditDelete, UpdateItemStatus_EditDelete);
		s_dctUpdateHandlers.Add(ExecutableFunction.Control, UpdateItemStatus_Control);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlConfigureHardware, UpdateItemStatus_ControlConfigureHardware);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlPreview, UpdateItemStatus_ControlPreview);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlRun, UpdateItemStatus_ControlRun);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlResume, UpdateItemStatus_ControlResume);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlStop, UpdateItemStatus_ControlStop);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlSingleShot, UpdateItemStatus_ControlSingleShot);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlPause, UpdateItemStatus_ControlPause);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlTrigger, UpdateItemStatus_ControlTrigger);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlVoiceMark, UpdateItemStatus_ControlVoiceMark);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlCSS, UpdateItemStatus_ControlCSS);
		s_dctUpdateHandlers.Add(ExecutableFunction.ControlSystemDiagnostics, UpdateItemStatus_ControlSystemDiagnostics);
		s_dctUpdateHandlers.Add(ExecutableFunction.ZeroBalanceBalance, UpdateItemStatus_ZeroBalanceBalance);
		s_dctUpdateHandlers.Add(ExecutableFunction.ZeroBalanceUndoBalance, UpdateItemStatus_ZeroBalanceUndoBalance);
		s_dctUpdateHandlers.Add(ExecutableFunction.ZeroBalanceVerifyBalance, UpdateItemStatus_ZeroBalanceVerifyBalance);
		s_dctUpdateHandlers.Add(ExecutableFunction.AutomationDisplay, UpdateItemStatus_AutomationDisplay);
		s_dctUpdateHandlers.Add(ExecutableFunction.AutomationFiles, UpdateItemStatus_AutomationFiles);
		s_dctUpdateHandlers.Add(ExecutableFunction.AutomationAcquisition, UpdateItemStatus_AutomationAcquisition);
		s_dctUpdateHandlers.Add(ExecutableFunction.LogManualEnable, UpdateItemStatus_LogManualEnable);
		s_dctUpdateHandlers.Add(ExecutableFunction.LogConfigure, UpdateItemStatus_LogConfigure);
		s_dctUpdateHandlers.Add(ExecutableFunction.LogAppend, UpdateItemStatus_LogAppend);
		s_dctUpdateHandlers.Add(ExecutableFunction.LogClear, UpdateItemStatus_LogClear);
		s_dctUpdateHandlers.Add(ExecutableFunction.LogOpenInExcel, UpdateItemStatus_LogOpenInExcel);
		s_dctUpdateHandlers.Add(ExecutableFunction.WindowTreeHardware, UpdateItemStatus_WindowTreeHardware);
		s_dctUpdateHandlers.Add(ExecutableFunction.WindowAcqControls, UpdateItemStatus_WindowAcqControls);
		s_dctUpdateHandlers.Add(ExecutableFunction.WindowBatControls, UpdateItemStatus_WindowBatControls);
		s_dctUpdateHandlers.Add(ExecutableFunction.WindowStatus, UpdateItemStatus_WindowStatus);
		s_dctUpdateHandlers.Add(ExecutableFunction.WindowAutomationProgress, UpdateItemStatus_WindowAutomationProgress);
		s_dctUpdateHandlers.Add(ExecutableFunction.DefinerModeSetPassword, UpdateItemStatus_DefinerModeSetPassword);
		s_dctUpdateHandlers.Add(ExecutableFunction.DefinerModeChangePassword, UpdateItemStatus_DefinerModeChangePassword);
		s_dctUpdateHandlers.Add(ExecutableFunction.DefinerModeClearPassword, UpdateItemStatus_DefinerModeClearPassword);
	}

	/// <summary>
	/// False when the active sheet is null or does not implement ICommon, since the type pattern
	/// does not match null; otherwise the sheet decides.
	/// </summary>
	public static bool CanExecuteCommonOption(DXperience.DXperience dx, CommonOption option)
	{
		return dx.Workbook.ActiveSheet is ICommon iCommon && iCommon.CanExecute(option);
	}

	/// <summary>
	/// Single entry point for all commands: the handler's result is returned as is, and null
	/// arguments, an unknown function or any exception from a handler all give false.
	/// </summary>
	public static bool UpdateItemStatus(DXperience.DXperience dx, BarItemLink link, ExecutableFunction function)
	{
		try
		{
			if (dx == null || link == null || s_dctUpdateHandlers == null)
			{
				return false;
			}
			if (s_dctUpdateHandlers.TryGetValue(function, out var value))
			{
				return value(dx, link);
			}
			return false;
		}
		catch (Exception dwExcept)
		{
			// The exception is reported, not rethrown, so one failing handler leaves its item
			// disabled instead of breaking the update of the other items.
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
			return false;
		}
	}

	/// <summary>
	/// Enabled while the application is not busy. If the busy check throws, result stays false, so
	/// the item is reported enabled.
	/// </summary>
	private static bool UpdateItemStatus_FileNew(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool result = false;
		try
		{
			result = Misc.IsPerceptionBusy(out _);
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return !result;
	}

	/// <summary>
	/// Same rule as FileNew: enabled when not busy, and also enabled if the busy check throws.
	/// </summary>
	private static bool UpdateItemStatus_FileOpen(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool result = false;
		try
		{
			result = Misc.IsPerceptionBusy(out _);
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return !result;
	}

	/// <summary>
	/// Depends only on the security key option, not on busy state.
	/// </summary>
	private static bool UpdateItemStatus_FileWorkbookNew(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return SecurityKeyHelper.Instance.OptionAllowed(SecurityKeyCode.AllowNewOption);
	}

	/// <summary>
	/// Uses the same security key option as creating a new workbook.
	/// </summary>
	private static bool UpdateItemStatus_FileWorkbookDuplicate(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return SecurityKeyHelper.Instance.OptionAllowed(SecurityKeyCode.AllowNewOption);
	}

	private static bool UpdateItemStatus_FileWorkbookDelete(DXperience.DXperience dx, BarItemLink itemLink)
	{
		// Also requires the current workbook not to be a PrimaryWorkbook, so the primary workbook
		// can never be deleted from here.
		return SecurityKeyHelper.Instance.OptionAllowed(SecurityKeyCode.AllowNewOption) && !(dx.Workbook is PrimaryWorkbook);
	}

	/// <summary>
	/// All three must hold: the active sheet is a user sheet, its active display is a COM
	/// component, and at least one recording is open.
	/// </summary>
	private static bool UpdateItemStatus_FileExportRecording(DXperience.DXperience dx, BarItemLink itemLink)
	{
		IUserSheet userSheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
		if (userSheet == null)
		{
			return false;
		}
		if (!(userSheet.ActiveDisplay is IComComponent))
		{
			return false;
		}
		if (GlobalManager.Instance.RecordingManager.OpenRecordings.Count <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same busy rule as FileNew.
	/// </summary>
	private static bool UpdateItemStatus_FileLoadExperiment(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool result = false;
		try
		{
			result = Misc.IsPerceptionBusy(out _);
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return !result;
	}

	/// <summary>
	/// Starts at true, so if the idle check throws the item stays enabled. The check here is for
	/// idle, unlike the busy checks used by the other File handlers.
	/// </summary>
	private static bool UpdateItemStatus_FileSelectUserMode(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool result = true;
		try
		{
			result = Misc.IsPerceptionIdle();
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return result;
	}

	/// <summary>
	/// Same busy rule as FileNew.
	/// </summary>
	private static bool UpdateItemStatus_FileLoadRecording(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool result = false;
		try
		{
			result = Misc.IsPerceptionBusy(out _);
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return !result;
	}

	/// <summary>
	/// Defers entirely to GlobalManager; an exception gives false.
	/// </summary>
	private static bool UpdateItemStatus_FileSaveExperiment(DXperience.DXperience dx, BarItemLink itemLink)
	{
		try
		{
			return GlobalManager.Instance.CanSaveExperiment;
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
			return false;
		}
	}

	/// <summary>
	/// Enabled by the presence of an active recording, not by GlobalManager's save flag as plain
	/// Save is.
	/// </summary>
	private static bool UpdateItemStatus_FileSaveExperimentAs(DXperience.DXperience dx, BarItemLink itemLink)
	{
		try
		{
			return RecordingHelper.GetActiveRecording() != null;
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
			return false;
		}
	}

	/// <summary>
	/// Needs both CanCloseExperiment and a not-busy state. Unlike FileNew, an exception here
	/// disables the item.
	/// </summary>
	private static bool UpdateItemStatus_FileCloseExperiment(DXperience.DXperience dx, BarItemLink itemLink)
	{
		try
		{
			bool busy = Misc.IsPerceptionBusy(out _);
			return GlobalManager.Instance.CanCloseExperiment && !busy;
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
			return false;
		}
	}

	/// <summary>
	/// Disabled when there are no main frames or when any main frame lacks offline support.
	/// Example: frames reporting OfflineSupported true and false give offlineUnsupported true, so
	/// the result is false. If an exception is thrown, the value reached so far is kept; a throw
	/// before the first assignment leaves false, so the item is enabled.
	/// </summary>
	private static bool UpdateItemStatus_FileSaveOffline(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool offlineUnsupported = false;
		try
		{
			offlineUnsupported = GlobalManager.Instance.AcquisitionSystem.MainFrames.Count <= 0;
			foreach (CtrlMainFrame mainFrame in GlobalManager.Instance.AcquisitionSystem.MainFrames)
			{
				offlineUnsupported = offlineUnsupported || !mainFrame.OfflineSupported;
			}
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return !offlineUnsupported;
	}

	/// <summary>
	/// Print preview is gated by the Print option of the active sheet.
	/// </summary>
	private static bool UpdateItemStatus_FilePrintPreview(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return CanExecuteCommonOption(dx, CommonOption.Print);
	}

	/// <summary>
	/// Always enabled, whatever the sheet or state.
	/// </summary>
	private static bool UpdateItemStatus_FilePrint(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return true;
	}

	/// <summary>
	/// Keeps the check mark in step with definer mode, and shows the item only when definer mode is
	/// allowed. A hidden item is also reported disabled.
	/// </summary>
	private static bool UpdateItemStatus_FileDefinerMode(DXperience.DXperience dx, BarItemLink itemLink)
	{
		if (itemLink.Item is BarCheckItem barCheckItem)
		{
			barCheckItem.Checked = GlobalManager.Instance.DefinerMode;
		}
		itemLink.Visible = GlobalManager.Instance.DefinerModeAllowed;
		return itemLink.Visible;
	}

	/// <summary>
	/// Same busy rule as FileNew.
	/// </summary>
	private static bool UpdateItemStatus_FileLastUsedExperiments(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool result = false;
		try
		{
			result = Misc.IsPerceptionBusy(out _);
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return !result;
	}

	/// <summary>
	/// Same busy rule as FileNew.
	/// </summary>
	private static bool UpdateItemStatus_FileLastUsedWorkbenches(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool result = false;
		try
		{
			result = Misc.IsPerceptionBusy(out _);
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		return !result;
	}

	private static bool UpdateItemStatus_EditCut(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return CanExecuteCommonOption(dx, CommonOption.Cut);
	}

	private static bool UpdateItemStatus_EditCopy(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return CanExecuteCommonOption(dx, CommonOption.Copy);
	}

	private static bool UpdateItemStatus_EditPaste(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return CanExecuteCommonOption(dx, CommonOption.Paste);
	}

	private static bool UpdateItemStatus_EditCopyToFile(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return CanExecuteCommonOption(dx, CommonOption.CopyToFile);
	}

	private static bool UpdateItemStatus_EditPasteFromFile(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return CanExecuteCommonOption(dx, CommonOption.PasteFromFile);
	}

	/// <summary>
	/// Paste Special uses the plain Paste option, so it is enabled exactly when Paste is.
	/// </summary>
	private static bool UpdateItemStatus_EditPasteSpecial(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return CanExecuteCommonOption(dx, CommonOption.Paste);
	}

	/// <summary>
	/// The active sheet decides through DeleteActiveItemSupported; a sheet that is not an ISheet,
	/// or a null sheet, gives false.
	/// </summary>
	private static bool UpdateItemStatus_EditDelete(DXperience.DXperience dx, BarItemLink itemLink)
	{
		if (dx.Workbook.ActiveSheet is ISheet iSheet)
		{
			return iSheet.DeleteActiveItemSupported;
		}
		return false;
	}

	/// <summary>
	/// Hidden in demo mode. The visibility value is returned as the enable state, so a hidden item
	/// is also disabled.
	/// </summary>
	private static bool UpdateItemStatus_Control(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		return itemLink.Visible;
	}

	/// <summary>
	/// Same demo-mode rule as the Control item.
	/// </summary>
	private static bool UpdateItemStatus_ControlConfigureHardware(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		return itemLink.Visible;
	}

	/// <summary>
	/// Busy reasons are bit flags, so each state is tested with a mask. Preview is visible outside
	/// demo mode only while neither recording nor storage is active. It is enabled only if channels
	/// are available and acquisition is not paused, and EnableAllowed must also find enabled
	/// channels.
	/// </summary>
	private static bool UpdateItemStatus_ControlPreview(DXperience.DXperience dx, BarItemLink itemLink)
	{
		BusyReason pdwReason = BusyReason.Unknown;
		Misc.IsPerceptionBusy(out pdwReason);
		// Example: a reason of StorageActive alone makes notAcquiring false, which hides the item.
		bool notAcquiring = (pdwReason & BusyReason.RecordingActive) != BusyReason.RecordingActive && (pdwReason & BusyReason.StorageActive) != BusyReason.StorageActive;
		bool notPaused = (pdwReason & BusyReason.Paused) != BusyReason.Paused;
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo && notAcquiring;
		return EnableAllowed(itemLink, Resources.IDS_MENU_CONTROL_PREVIEW, itemLink.Visible && Misc.CheckChannelsAvailable() && notPaused);
	}

	/// <summary>
	/// Each check runs only if the one before it passed: recorders are checked only with main
	/// frames present, and channels only with enabled recorders, so each later flag stays false
	/// after an earlier failure. The result is the button's own condition AND enabled channels, and
	/// the tooltip is updated on every call.
	/// </summary>
	private static bool EnableAllowed(BarItemLink itemLink, string buttonSpecificText, bool bButtonSpecificEnable)
	{
		bool recordersAvailable = false;
		bool channelsAvailable = false;
		bool mainFramesAvailable = EngineHelper.Engine.MainFrames.Count > 0;
		if (mainFramesAvailable)
		{
			recordersAvailable = EngineHelper.Engine.Groups.GroupAll.HasEnabledRecorders();
		}
		if (recordersAvailable)
		{
			channelsAvailable = EngineHelper.Engine.Groups.GroupAll.HasEnabledChannels();
		}
		bool enableAllowed = bButtonSpecificEnable && channelsAvailable;
		UpdateTooltip(itemLink, buttonSpecificText, enableAllowed, mainFramesAvailable, recordersAvailable, channelsAvailable);
		return enableAllowed;
	}

	/// <summary>
	/// Changes nothing when the link has no SuperToolTip. The first tooltip item is cast to
	/// ToolTipItem and its text is replaced.
	/// </summary>
	private static void UpdateTooltip(BarItemLink itemLink, string buttonSpecificText, bool bEnableAllowed, bool bMainFramesAvailable, bool bRecordersAvailable, bool bChannelsAvailable)
	{
		SuperToolTip superTip = itemLink.GetSuperTip();
		if (superTip == null)
		{
			return;
		}
		// When the item is disabled only by its own condition, with main frames, recorders and
		// channels all present, none of the branches below matches, so the previous tooltip text
		// stays.
		if (!bEnableAllowed)
		{
			// Reasons are tested in order (main frame, recorder, channel), so only the first
			// missing one is shown under the button text. The button text is the part after the
			// last '|': "A|B" gives "B", and a string without '|' is used whole.
			if (!bMainFramesAvailable)
			{
				((ToolTipItem)superTip.Items[0]).Text = buttonSpecificText.Split('|').Last() + "\n" + Resources.IDS_BUTTON_DISABLED_NOMAINFRAME;
			}
			else if (!bRecordersAvailable)
			{
				((ToolTipItem)superTip.Items[0]).Text = buttonSpecificText.Split('|').Last() + "\n" + Resources.IDS_BUTTON_DISABLED_NORECORDER;
			}
			else if (!bChannelsAvailable)
			{
				((ToolTipItem)superTip.Items[0]).Text = buttonSpecificText.Split('|').Last() + "\n" + Resources.IDS_BUTTON_DISABLED_NOCHANNEL;
			}
		}
		else
		{
			((ToolTipItem)superTip.Items[0]).Text = buttonSpecificText.Split('|').Last();
		}
	}

	/// <summary>
	/// Run's enable state is computed here, and EnableAllowed is called only to refresh the
	/// tooltip; its result is discarded. As a result, a ready sequencer can enable Run even with no
	/// enabled channels.
	/// </summary>
	private static bool UpdateItemStatus_ControlRun(DXperience.DXperience dx, BarItemLink itemLink)
	{
		BusyReason pdwReason = BusyReason.Unknown;
		Misc.IsPerceptionBusy(out pdwReason);
		// A switch on an enum matches exact values first, so combined flags fall to the default
		// case. Example: Unknown, Paused or StorageActive alone show Run. RecordingActive alone
		// hides it. RecordingActive together with StorageActive shows it.
		bool result = pdwReason switch
		{
			BusyReason.Unknown => true, 
			BusyReason.Paused => true, 
			BusyReason.StorageActive => true, 
			_ => (pdwReason & BusyReason.RecordingActive) == BusyReason.RecordingActive && (pdwReason & BusyReason.StorageActive) == BusyReason.StorageActive, 
		};
		// Example: with reason Paused, neither bit is set, so notAcquiring is true, and Run can
		// enable if channels are available and enabled.
		bool notAcquiring = (pdwReason & BusyReason.RecordingActive) != BusyReason.RecordingActive && (pdwReason & BusyReason.StorageActive) != BusyReason.StorageActive;
		bool channelsEnabled = EngineHelper.Engine.Groups.GroupAll.HasEnabledChannels();
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo && result;
		bool enable = itemLink.Visible && (Misc.CheckChannelsAvailable() && notAcquiring && channelsEnabled || Misc.CheckSequencerReady());
		EnableAllowed(itemLink, Resources.IDS_MENU_CONTROL_RUN, enable);
		return enable;
	}

	/// <summary>
	/// Visibility is the mirror of Run's rule. Unknown, Paused or StorageActive alone hide Resume,
	/// while any other reason shows it unless both the recording and storage bits are set. Example:
	/// RecordingActive alone shows Resume and hides Run.
	/// </summary>
	private static bool UpdateItemStatus_ControlResume(DXperience.DXperience dx, BarItemLink itemLink)
	{
		BusyReason pdwReason = BusyReason.Unknown;
		Misc.IsPerceptionBusy(out pdwReason);
		bool result = pdwReason switch
		{
			BusyReason.Unknown => false, 
			BusyReason.Paused => false, 
			BusyReason.StorageActive => false, 
			_ => (pdwReason & BusyReason.RecordingActive) != BusyReason.RecordingActive || (pdwReason & BusyReason.StorageActive) != BusyReason.StorageActive, 
		};
		bool channelsReady = true;
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo && result;
		if (!itemLink.Visible)
		{
			return false;
		}
		// Once visible, Resume is enabled when channels are available or the sequencer is ready.
		// channelsReady is fixed at true, so it does not change the outcome.
		if (!(Misc.CheckChannelsAvailable() && channelsReady) && !Misc.CheckSequencerReady())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Visible outside demo mode. Enabling also goes through EnableAllowed, which needs enabled
	/// channels and sets the tooltip reason.
	/// </summary>
	private static bool UpdateItemStatus_ControlStop(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		bool buttonSpecificEnable = itemLink.Visible && Misc.CheckChannelsAvailable();
		return EnableAllowed(itemLink, Resources.IDS_MENU_CONTROL_STOP, buttonSpecificEnable);
	}

	/// <summary>
	/// Needs the same conditions as Stop but skips EnableAllowed, so its tooltip is never rewritten
	/// and enabled channels are not required.
	/// </summary>
	private static bool UpdateItemStatus_ControlSingleShot(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		if (!itemLink.Visible)
		{
			return false;
		}
		if (!Misc.CheckChannelsAvailable())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Visible while either recording or storage is active, but enabled only when the recording bit
	/// is set. Example: StorageActive alone shows Pause disabled.
	/// </summary>
	private static bool UpdateItemStatus_ControlPause(DXperience.DXperience dx, BarItemLink itemLink)
	{
		BusyReason pdwReason = BusyReason.Unknown;
		Misc.IsPerceptionBusy(out pdwReason);
		bool acquiring = (pdwReason & BusyReason.RecordingActive) == BusyReason.RecordingActive || (pdwReason & BusyReason.StorageActive) == BusyReason.StorageActive;
		bool recording = (pdwReason & BusyReason.RecordingActive) == BusyReason.RecordingActive;
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo && acquiring;
		if (!itemLink.Visible)
		{
			return false;
		}
		if (!(Misc.CheckChannelsAvailable() && recording))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same rule as Stop, with the Trigger text for the tooltip.
	/// </summary>
	private static bool UpdateItemStatus_ControlTrigger(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		bool buttonSpecificEnable = itemLink.Visible && Misc.CheckChannelsAvailable();
		return EnableAllowed(itemLink, Resources.IDS_MENU_CONTROL_TRIGGER, buttonSpecificEnable);
	}

	/// <summary>
	/// Enabling needs PC storage available, the recording bit set and channels available.
	/// </summary>
	private static bool UpdateItemStatus_ControlVoiceMark(DXperience.DXperience dx, BarItemLink itemLink)
	{
		BusyReason pdwReason = BusyReason.Unknown;
		Misc.IsPerceptionBusy(out pdwReason);
		bool storageRecording = Misc.CheckPCStorageAvailable() && (pdwReason & BusyReason.RecordingActive) == BusyReason.RecordingActive;
		// The check mark follows the voice mark recorder before visibility is tested, so it stays
		// current even while the item is hidden.
		if (itemLink.Item is BarCheckItem barCheckItem)
		{
			barCheckItem.Checked = VoiceMarkRecorder.Instance.Recording;
		}
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		if (!itemLink.Visible)
		{
			return false;
		}
		if (!(Misc.CheckChannelsAvailable() && storageRecording))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Outside demo mode, enabled when channels are available or a sequencer is present; a present
	/// sequencer alone is enough.
	/// </summary>
	private static bool UpdateItemStatus_ControlCSS(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		if (itemLink.Visible)
		{
			return Misc.CheckChannelsAvailable() || Misc.CheckSequencerPresent();
		}
		return false;
	}

	/// <summary>
	/// Same demo-mode and channel rule as Single Shot.
	/// </summary>
	private static bool UpdateItemStatus_ControlSystemDiagnostics(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		if (!itemLink.Visible)
		{
			return false;
		}
		if (!Misc.CheckChannelsAvailable())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Routed through EnableAllowed, so balancing also needs enabled channels and gets the
	/// explanatory tooltip.
	/// </summary>
	private static bool UpdateItemStatus_ZeroBalanceBalance(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		bool buttonSpecificEnable = itemLink.Visible && Misc.CheckChannelsAvailable();
		return EnableAllowed(itemLink, Resources.IDS_MENU_CONTROL_BALANCE_BALANCE, buttonSpecificEnable);
	}

	/// <summary>
	/// Same rule as Balance, with its own tooltip text.
	/// </summary>
	private static bool UpdateItemStatus_ZeroBalanceUndoBalance(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		bool buttonSpecificEnable = itemLink.Visible && Misc.CheckChannelsAvailable();
		return EnableAllowed(itemLink, Resources.IDS_MENU_CONTROL_BALANCE_BALANCE_UNDO, buttonSpecificEnable);
	}

	/// <summary>
	/// Visible outside demo mode. Enabled only with channels available and the application not
	/// busy. If the busy check throws, busy stays false and the application is treated as not busy.
	/// </summary>
	private static bool UpdateItemStatus_ZeroBalanceVerifyBalance(DXperience.DXperience dx, BarItemLink itemLink)
	{
		bool busy = false;
		try
		{
			busy = Misc.IsPerceptionBusy(out _);
		}
		catch (Exception dwExcept)
		{
			percLib32.PERC_ASSERT_FAILURE_EXCEPTION(dwExcept);
		}
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		if (!itemLink.Visible)
		{
			return false;
		}
		if (!Misc.CheckChannelsAvailable())
		{
			return false;
		}
		if (busy)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same sheet and display tests as Export Recording, but no open recording is required.
	/// </summary>
	private static bool UpdateItemStatus_AutomationDisplay(DXperience.DXperience dx, BarItemLink itemLink)
	{
		IUserSheet userSheet = SheetManager.Instance.GetActiveSheet() as IUserSheet;
		if (userSheet == null)
		{
			return false;
		}
		if (!(userSheet.ActiveDisplay is IComComponent))
		{
			return false;
		}
		return true;
	}

	private static bool UpdateItemStatus_AutomationFiles(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return true;
	}

	/// <summary>
	/// Hidden in demo mode but always reported enabled, so visibility alone controls access.
	/// </summary>
	private static bool UpdateItemStatus_AutomationAcquisition(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		return true;
	}

	/// <summary>
	/// Caption, tooltip and description switch between the enable and disable texts according to
	/// whether manual log entries are allowed. Always enabled.
	/// </summary>
	private static bool UpdateItemStatus_LogManualEnable(DXperience.DXperience dx, BarItemLink itemLink)
	{
		MenuItemData menuItemData = ((!ValueLogger.Instance.AllowManualEntries) ? new MenuItemData(Resources.IDS_MENU_LOGFILE_ENABLE) : new MenuItemData(Resources.IDS_MENU_LOGFILE_DISABLE));
		if (itemLink.Item is BarItem barItem)
		{
			barItem.Caption = menuItemData.Text;
			// The old SuperToolTip is disposed before a new one replaces it, since a new tooltip
			// is built on every update.
			if (barItem.SuperTip != null)
			{
				barItem.SuperTip.Dispose();
				barItem.SuperTip = null;
			}
			barItem.SuperTip = new SuperToolTip();
			barItem.SuperTip.Items.Add(menuItemData.ToolTip);
			barItem.Description = menuItemData.Description;
		}
		return true;
	}

	/// <summary>
	/// Configure, Append and Clear are enabled only while manual log entries are allowed, so
	/// switching that setting enables or disables all three together.
	/// </summary>
	private static bool UpdateItemStatus_LogConfigure(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return ValueLogger.Instance.AllowManualEntries;
	}

	private static bool UpdateItemStatus_LogAppend(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return ValueLogger.Instance.AllowManualEntries;
	}

	private static bool UpdateItemStatus_LogClear(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return ValueLogger.Instance.AllowManualEntries;
	}

	/// <summary>
	/// Always enabled, whatever the logger state.
	/// </summary>
	private static bool UpdateItemStatus_LogOpenInExcel(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return true;
	}

	/// <summary>
	/// The window items below are hidden in demo mode but always report enabled.
	/// </summary>
	private static bool UpdateItemStatus_WindowTreeHardware(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		return true;
	}

	private static bool UpdateItemStatus_WindowStatus(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		return true;
	}

	private static bool UpdateItemStatus_WindowAcqControls(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		return true;
	}

	private static bool UpdateItemStatus_WindowBatControls(DXperience.DXperience dx, BarItemLink itemLink)
	{
		itemLink.Visible = GlobalManager.Instance.UserMode != UserMode.Demo;
		return true;
	}

	/// <summary>
	/// The check mark shows whether automation progress is visible. A link whose item is not a
	/// BarCheckItem is reported disabled and left unchanged.
	/// </summary>
	private static bool UpdateItemStatus_WindowAutomationProgress(DXperience.DXperience dx, BarItemLink itemLink)
	{
		if (!(itemLink.Item is BarCheckItem barCheckItem))
		{
			return false;
		}
		barCheckItem.Checked = AutomationProcess.Instance.ProgressVisible;
		return true;
	}

	/// <summary>
	/// Set is offered only while no password is required, and Change and Clear only while one is.
	/// Set is therefore never enabled at the same time as the other two.
	/// </summary>
	private static bool UpdateItemStatus_DefinerModeSetPassword(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return !PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.PasswordRequired;
	}

	private static bool UpdateItemStatus_DefinerModeChangePassword(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.PasswordRequired;
	}

	private static bool UpdateItemStatus_DefinerModeClearPassword(DXperience.DXperience dx, BarItemLink itemLink)
	{
		return PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.PasswordRequired;
	}
}
