/*
 * Loads experiment files through a lazily created singleton. Every dialog and path overload of
 * Load ends in the four-argument path overload, which checks that loading is allowed and the file
 * exists, then runs LoadInternal between begin and end defer-update events. LoadInternal decides
 * whether the file holds workbench regions. If it does, it opens them; otherwise it applies the
 * recording's preferred layout or auto-configures the active sheet. The returned
 * LoadExperimentResult collects flags for each step that ran. Exceptions are logged through
 * PERC_ASSERT_FAILURE_EXCEPTION and not rethrown.
 */
using System;
using System.IO;
using System.Windows.Forms;

using CommonProperties = global::Perception.Properties;
using GenericMessageBox = Perception.Common.PerceptionMessageBox;
using PerceptionMessageBoxButtons = Perception.Common.PerceptionMessageBoxButtons;
using PerceptionMessageBoxIcon = Perception.Common.PerceptionMessageBoxIcon;
using TR = Perception.Common.UpdatePerformanceManager;

namespace Perception
{
    /// <summary>
    /// Support class for managing an experiment file.
    /// </summary>
    internal class Experiment : Interfaces.IExperiment
    {
        /// <summary>
        /// Created on the first read of Instance and never cleared afterwards.
        /// </summary>
        private static Experiment s_Experiment;
        /// <summary>
        /// Counts loads made while data source statistics are enabled. On the first load it is 0,
        /// so nothing is dumped. On the second load it is 1, so the statistics gathered since the
        /// first load are written to FDBDataSourceDiagnostics-1.csv.
        /// </summary>
        private static int s_LogIndex = 0;

        #region Reg Support

        /// <summary>
        /// Checks to see whether the specified region exists in a file.
        /// </summary>
        /// <param name="Path">Param not validated; expected to be valid full path otherwise returns false.</param>
        /// <param name="Region">The region to detect.</param>
        /// <returns>True if the region exists, else false.</returns>
        internal static bool CheckRegionExists(string Path, NssRegion Region)
        {
            // Declared outside the try so the finally can dispose the opened file even when
            // ContainsNssRegion throws.
            Nss newNss = null;
            try
            {
                newNss = Nss.OpenNssFile(Path);
                if (newNss != null)
                {
                    return newNss.ContainsNssRegion(Region);
                }
                return false;
            }
            catch (Exception ex)
            {
                // A path that cannot be opened or read is reported as "region absent" rather than
                // as an error.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            finally
            {
                newNss?.Dispose();
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        private Experiment()
        {
        }

        #endregion
        #region Singleton Access

        public static Experiment Instance
        {
            get
            {
                if (s_Experiment == null)
                    s_Experiment = new Experiment();
                return s_Experiment;
            }
        }

        #endregion

        #region Private Methods

        private void AutoConfigAllSheets()
        {
            Vwb.Instance.ConfigSheets(SheetConfigAction.AutoConfig, false);
        }
        #endregion Private Methods

        #region Public Methods

        public LoadExperimentResult Load()
        {
            // The "as" cast yields null when the primary workbook is not a PrimaryWorkbook, and
            // that null is then passed on as the dialog owner.
            var primary = GlobalManager.Instance.Workbench.PrimaryWorkbook as PrimaryWorkbook;
            return Load(primary);
        }

        /// <summary>
        /// The overload chain fills in defaults: no hardware settings, change user mode, and load
        /// experiment data.
        /// </summary>
        public LoadExperimentResult Load(IWin32Window Owner)
        {
            return Load(Owner, false);
        }

        public LoadExperimentResult Load(IWin32Window Owner, bool LoadHardwareSettings)
        {
            return Load(Owner, LoadHardwareSettings, true);
        }

        public LoadExperimentResult Load(IWin32Window Owner, bool LoadHardwareSettings, bool ChangeUserMode)
        {
            return Load(Owner, LoadHardwareSettings, ChangeUserMode, true);
        }

        public LoadExperimentResult Load(IWin32Window Owner, bool LoadHardwareSettings, bool ChangeUserMode,
            bool LoadExpData)
        {
            OpenFileDialog fd = null;
            // Starts as Cancelled, so closing the dialog without choosing a file returns
            // Cancelled.
            LoadExperimentResult Result = LoadExperimentResult.Cancelled;

            try
            {
                fd = new OpenFileDialog();
                fd.Multiselect = false;
                fd.Filter = CommonProperties.Resources.IDS_EXPERIMENT_FILTER;
                // The hardware flag only changes the dialog title here; it affects which regions
                // are opened later in LoadInternal.
                if (LoadHardwareSettings)
                {
                    fd.Title = CommonProperties.Resources.IDS_EXPERIMENT_OPEN_TITLE_WITH_DATA;
                }
                else
                {
                    fd.Title = CommonProperties.Resources.IDS_EXPERIMENT_OPEN_TITLE_FOR_REVIEW;
                }

                if (fd.ShowDialog(Owner) == DialogResult.OK)
                {
                    Result = Load(fd.FileName, LoadHardwareSettings, ChangeUserMode, LoadExpData);
                }
            }
            catch (Exception ex)
            {
                // If the dialog or the load throws, the error is shown to the user and Result
                // keeps its Cancelled value.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                string str = string.Format(CommonProperties.Resources.IDS_OPEN_EXPERIMENT_ERROR,
                    Environment.NewLine, ex.Message);

                GenericMessageBox.Show(Owner, str,
                    Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
            finally
            {
                fd?.Dispose();
            }

            return Result;
        }

        /// <summary>
        /// Uses the same defaults as the dialog overloads.
        /// </summary>
        public LoadExperimentResult Load(string Path)
        {
            return Load(Path, false);
        }

        public LoadExperimentResult Load(string Path, bool LoadHardwareSettings)
        {
            return Load(Path, LoadHardwareSettings, true);
        }

        public LoadExperimentResult Load(string Path, bool LoadHardwareSettings, bool ChangeUserMode)
        {
            return Load(Path, LoadHardwareSettings, ChangeUserMode, true);
        }

        public LoadExperimentResult Load(string Path, bool LoadHardwareSettings, bool ChangeUserMode, bool LoadExpData)
        {
            LoadExperimentResult Result;
            // When loading is refused, Result already carries the busy flags set by
            // CanLoadExperiment.
            if (!this.CanLoadExperiment(out Result))
                return Result;

            // Starts true and becomes false only if building the FileInfo throws. In that case the
            // load goes ahead as a data-only file.
            bool bContainsWorkbench = true;
            if (string.IsNullOrEmpty(Path))
                return Result;
            try
            {
                FileInfo f = new FileInfo(Path);
                // A missing file returns the plain Cancelled value set by CanLoadExperiment.
                if (!f.Exists)
                    return Result;
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                bContainsWorkbench = false;
            }

            // The finally guarantees the matching end event even if LoadInternal throws. If it
            // does, the caller gets the pre-load Result.
            TR.FireBeginDeferUpdatesEvent(TR.Action.Experiment);
            try
            {
                Result = LoadInternal(Path, LoadHardwareSettings, ChangeUserMode, bContainsWorkbench, Result,
                    LoadExpData);
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                TR.FireEndDeferUpdatesEvent(TR.Action.Experiment);
            }

            return Result;
        }

        #endregion

        private static void CheckForDataSourceStatistics(string Path)
        {
            if (FormulaDatabase.Support.DataSourceStatistics.Instance.Enabled)
            {
                // The dump is written before Reset, so each file holds the statistics of the
                // previous load.
                if (s_LogIndex > 0)
                {
                    string logpath = System.IO.Path.Combine(Common.Folders.Diagnostics,
                        string.Format(@"FDBDataSourceDiagnostics-{0}.csv", s_LogIndex));
                    using (StreamWriter writer = new StreamWriter(logpath))
                    {
                        FormulaDatabase.Support.DataSourceStatistics.Instance.Dump(writer);
                    }
                }

                s_LogIndex++;
                FormulaDatabase.Support.DataSourceStatistics.Instance.Reset(Path);
            }
        }

        private LoadExperimentResult LoadInternal(string Path, bool LoadHardwareSettings, bool ChangeUserMode,
            bool bContainsWorkbench, LoadExperimentResult result, bool LoadExpData)
        {
            // Statistics are dumped and reset before anything from the new file is opened.
            CheckForDataSourceStatistics(Path);
            if (bContainsWorkbench)
            {
                // The file counts as a workbench if any one of the three regions exists.
                // Short-circuiting stops further checks once one is found, and each check opens
                // and disposes the file separately.
                bContainsWorkbench = CheckRegionExists(Path, NssRegion.Description);
                bContainsWorkbench = bContainsWorkbench || CheckRegionExists(Path, NssRegion.CustomData);
                bContainsWorkbench = bContainsWorkbench || CheckRegionExists(Path, NssRegion.WorkbenchPreferences);
            }
            // Displays are cleared only for workbench files; data-only files keep the current
            // displays and are reconfigured further down.
            if (bContainsWorkbench)
            {
                //We don't want to do this on components attached to the ActiveWorkbench
                //so do it here as part of loading. This prevents any data, adornments and
                //such from showing up before we load all the sheets and plots
                Misc.ClearDisplays();
            }

            // The active recording is closed and hardware disconnected for both kinds of file.
            GlobalManager.Instance.CloseActiveRecording();
            Misc.DisconnectHardware(true);

            if (bContainsWorkbench)
            {
                // ReviewWorkbenchSetup is always opened with the workbench regions, while
                // HardwareSetup is added only when the caller asked for hardware settings.
                NssRegion regions = NssRegion.Description | NssRegion.CustomData | NssRegion.WorkbenchPreferences |
                                    NssRegion.ReviewWorkbenchSetup;
                if (LoadHardwareSettings)
                    regions |= NssRegion.HardwareSetup;
                GlobalManager.Instance.InternalWorkbench.OpenExperiment(Path, regions, ChangeUserMode);
                result |= LoadExperimentResult.Workbench;
            }

            // Runs after the workbench regions are opened and before the recording data is loaded.
            Common.GCSupport.CollectNow();

            ILO.Engine.RmOpenRecording newRecording = null;
            if (LoadExpData)
            {
                try
                {
                    // If OpenRecordings is null, nothing is opened and newRecording stays null,
                    // yet the Data flag is still added.
                    var openRecordings = GlobalManager.Instance.RecordingManager.OpenRecordings;
                    openRecordings?.OpenRecording(Path, @"Active", out newRecording);
                    result |= LoadExperimentResult.Data;
                }
                catch (Exception ex)
                {
                    Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    // A failed recording open does not stop the load; it only marks the result
                    // with DataSourceError.
                    result |= LoadExperimentResult.DataSourceError;
                }
            }

            // Auto-Config doesn't depend on data already being in the plot, which is a good thing here
            // because we've also called OpenRecording above.
            if (!bContainsWorkbench)
            {
                // Reached only for data-only files. Without a recording, because LoadExpData was
                // false or opening failed, the preferred layout is unknown and the auto-config
                // path runs.
                RecordingInterface.IRecording thisRecording = null;
                if (newRecording != null)
                    thisRecording = newRecording.RecordingInterface as RecordingInterface.IRecording;

                // A recording whose PreferredDisplayLayout is non-empty takes precedence over
                // auto-config.
                bool usePreferredSetup = (thisRecording != null) &&
                                         !string.IsNullOrEmpty(thisRecording.PreferredDisplayLayout);
                // Clearing the current workbench name before SetWorkbookTitles makes the titles
                // stop naming the previous workbench.
                GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;
                Misc.SetWorkbookTitles();
                if (usePreferredSetup)
                {
                    var activeSheet = Perception.CSI.Support.Sheets.Active.Sheet;
                    // With no active sheet, neither PreferredSetup nor AutoConfig is added to the
                    // result.
                    if (activeSheet != null)
                    {
                        activeSheet.LoadPreferredDisplaySetup(thisRecording.PreferredDisplayLayout);
                        result |= LoadExperimentResult.PreferredSetup;
                    }
                }
                else
                {
                    var activeSheet = Perception.CSI.Support.Sheets.Active.Sheet;
                    if (activeSheet != null)
                    {
                        activeSheet.AutoConfig();
                        result |= LoadExperimentResult.AutoConfig;
                    }
                }
            }

            // Notify the world that we have loaded a new experiment data file so that certain UI components will know to update
            GlobalManager.Instance.ExperimentLoaded();
            // Flags are OR'ed onto the value from CanLoadExperiment. For example, a data-only file
            // whose recording has a preferred layout adds Data and PreferredSetup.
            return result;
        }

        /// <summary>
        /// Determines whether an experiment can be loaded - managed code implementation
        /// </summary>
        /// <param name="Result">If the result is false, this will indicate the failure modes</param>
        /// <returns>true if the load can proceed, otherwise false</returns>
        private bool CanLoadExperiment(out LoadExperimentResult Result)
        {
            // Cancelled is the baseline, so a refused load always reports Cancelled alongside any
            // busy flags.
            Result = LoadExperimentResult.Cancelled;

            // A pending auto-merge refuses the load without adding any busy flags.
            if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                return false;

            BusyReason busyreason;
            bool bBusy = Misc.IsPerceptionBusy(out busyreason);
            if (bBusy)
            {
                // A busy state adds PerceptionBusy plus one flag per reason found. For example, an
                // active recording with storage running yields PerceptionBusy, RecordingActive and
                // StorageActive, and the method returns false.
                Result |= LoadExperimentResult.PerceptionBusy;
                if ((busyreason & BusyReason.RecordingActive) == BusyReason.RecordingActive)
                    Result |= LoadExperimentResult.RecordingActive;
                if ((busyreason & BusyReason.StorageActive) == BusyReason.StorageActive)
                    Result |= LoadExperimentResult.StorageActive;
            }
            return !bBusy;
        }
    }
}
