/*
 * Merges several recording files into one output storage. Add collects distinct paths, and
 * SaveInto starts the merge on a background MTA task and returns a progress object at once. The
 * merge opens every input and groups recordings whose recording-info XML is identical. It writes
 * one merged recording-info stream into the output's System storage, merges the mainframes of each
 * group in parallel, then copies workbench data. Inputs without recording info are kept apart as
 * workbenches, and when any exist they replace the System content of the recordings.
 */
using Microsoft.Win32.SafeHandles;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.PNRF.Settings;
using Perception.StructuredStorage.NSS;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Perception.PNRF.Merge
{
    public partial class PNRFMerge
    {
        private List<string> _files = new List<string>();

        /// <summary>
        /// Duplicates are found by exact, case-sensitive path comparison, so each distinct path is
        /// opened once.
        /// </summary>
        public void Add(string filename)
        {
            if (_files.Contains(filename))
                return;

            _files.Add(filename);
        }

        /// <summary>
        /// Opens every added file and groups recordings by equal recording-info XML text through
        /// RecordingInfo.Comparer. Each set is ordered by RecordingInfo.CompareTo and also contains
        /// the key recording itself. Files without recording info go to _workbenches instead.
        /// Example: a.pnrf and b.pnrf with identical recording info give one key whose set holds
        /// both.
        /// </summary>
        internal Dictionary<RecordingInfo, SortedSet<RecordingInfo>> BuildRecordingInfos()
        {
            var result = new Dictionary<RecordingInfo, SortedSet<RecordingInfo>>(new RecordingInfo.Comparer());
            // Clearing keeps workbenches from an earlier build out of this one.
            _workbenches.Clear();
            foreach (var filename in _files)
            {
                RecordingInfo info;
                try
                {
                    info = new RecordingInfo(filename);
                }
                catch
                {
                    // An input that can't be opened ends the build; the recordings opened before
                    // it are closed first, since the caller never gets them to dispose. The
                    // workbenches stay in their field, which the merge releases.
                    foreach (var opened in result.Values.SelectMany(set => set))
                    {
                        opened.Dispose();
                    }
                    throw;
                }
                // A file ending in VWB is appended and any other file without recording info is
                // put in front, so the latter is cloned first by CloneWorkbench.
                if (!info.IsValid)
                {
                    if (IsWorkbench(filename))
                    {
                        _workbenches.Add(info);
                    }
                    else
                    {
                        _workbenches.Insert(0, info);
                    }
                    continue;
                }
                // The first file with a given XML becomes the dictionary key; later files with
                // equal XML only join its set.
                if (!result.ContainsKey(info))
                {
                    result[info] = new SortedSet<RecordingInfo>();
                }
                result[info].Add(info);
            }

            return result;
        }

        private List<RecordingInfo> _workbenches = new List<RecordingInfo>();

        /// <summary>
        /// The extension is compared after upper-casing, so .vwb matches as well.
        /// </summary>
        private bool IsWorkbench(string filename)
        {
            return Path.GetExtension(filename).ToUpperInvariant().EndsWith("VWB");
        }

        /// <summary>
        /// Returns immediately. The caller follows State, Processed and Error on the returned
        /// progress, and the token cancels the merge.
        /// </summary>
        public IMergeProgress SaveInto(string filename, CancellationToken token)
        {
            var result = new MergeProgress(token);
            Task.Factory.StartNewInMta(() =>
            {
                MergeFiles(filename, result);
            });

            return result;
        }

        private void MergeFiles(string filename, MergeProgress progress)
        {
            NSSStorageHelper destinationHelper = null;
            progress.State = ProgressState.Processing;
            Dictionary<RecordingInfo, SortedSet<RecordingInfo>> recordingInfos = null;
            NSSFiles destinationFile = null;
            try
            {
                recordingInfos = BuildRecordingInfos();
                destinationFile = new NSSFiles();

                var createFlags = nssFlags.nssACCESS_READ_WRITE |
                                  nssFlags.nssCREATE_NEW |
                                  nssFlags.nssSHARE_DENY_WRITE |
                                  nssFlags.nssSIZE_64;
                if(SingleFile)
                {
                    createFlags |= nssFlags.nssSTANDALONE_STORAGE;
                }

                destinationFile.CreateStorage(filename, createFlags, out var root);

                // The expected total is the summed size of all input storages, an estimate that
                // drives progress.
                var totalSize = CalculateExpectedSize(recordingInfos);
                progress.TotalSize = totalSize;

                destinationHelper = new NSSStorageHelper(root, filename);
                var system = destinationHelper.CreateStorage(PNRFNames.System);
                var recordingInfoStream = system.CreateStream(PNRFNames.RecordingInfo);

                // Generating the XML first also sets each group's MainframeStartOffset and renames
                // clashing groups and mainframes. The mainframe storages written below rely on
                // those offsets.
                var info = GenerateRecordingInfo(recordingInfos);
                // 0xFEFF is written ahead of the XML text as a byte-order mark; progress counts
                // two bytes per character.
                recordingInfoStream.Write((ushort)0xFEFF);
                recordingInfoStream.Write(info);
                ((INSSProgress)progress).IncrementProcessed(info.Length * 2);

                // Each group writes its own Mainframe storages concurrently into the same
                // destination. Their names don't overlap because the offsets from
                // GenerateRecordingInfo give each group a disjoint range.
                Parallel.ForEach(recordingInfos, item =>
                {
                    item.Key.SaveInto(destinationHelper, item.Value, progress);
                });

                if (!progress.IsCancelled)
                {
                    CloneWorkbench(system, recordingInfos, progress);
                }

                if (string.IsNullOrEmpty(progress.Error))
                {
                    // Tops up Processed to TotalSize, because the estimate and the bytes actually
                    // counted can differ. A successful merge therefore ends at the full total.
                    var increment = progress.TotalSize - progress.Processed;
                    ((INSSProgress)progress).IncrementProcessed(increment);
                }
                root = null;
            }
            catch (Exception e)
            {
                progress.Error = "Error " + e.InnerException?.StackTrace;
                progress.State |= ProgressState.Error;
                DiagnosticsLogger.ReportException(e);
            }
            finally
            {
                // The destination has to be closed before the inputs are disposed, on success and
                // on error alike. A cancelled or failed output is deleted only after that.
                destinationHelper?.Dispose();
                if (recordingInfos != null)
                {
                    foreach (var item in recordingInfos)
                    {
                        foreach (var subitem in item.Value)
                        {
                            if (subitem == null)
                                continue;
                            subitem.Dispose();
                        }
                    }
                }
                foreach (var wb in _workbenches)
                {
                    wb.Dispose();
                }
                if ((progress.IsCancelled || (destinationHelper != null && progress.State.HasFlag(ProgressState.Error))) && destinationFile != null)
                    destinationFile.DeleteStorage(filename);
            }

            progress.State |= ProgressState.Finished;
        }

        /// <summary>
        /// When there are workbench files, the System storage of each one is cloned in turn.
        /// Otherwise the group keys are tried in order until one CloneWorkbench call returns true,
        /// so the System content of at most one recording is kept.
        /// </summary>
        private void CloneWorkbench(NSSStorageHelper system, Dictionary<RecordingInfo, SortedSet<RecordingInfo>> recordingInfos, MergeProgress progress)
        {
            if(_workbenches.Count > 0)
            {
                foreach(var wb in _workbenches)
                {
                    wb.CloneWorkbench(system, progress);
                }
                return;
            }
                
            foreach(var item in recordingInfos)
            {
                if (item.Key.CloneWorkbench(system, progress))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Sums the root storage sizes of every grouped recording and of every workbench file.
        /// </summary>
        private long CalculateExpectedSize(Dictionary<RecordingInfo, SortedSet<RecordingInfo>> recordingInfos)
        {
            long size = 0;

            foreach (var info in recordingInfos)
            {
                size += CalculateExpectedSize(info.Value);
            }

            foreach (var wb in _workbenches)
            {
                size += wb.GetSize();
            }
         
            return size;
        }

        private long CalculateExpectedSize(SortedSet<RecordingInfo> value)
        {
            long result = 0;
            foreach (var item in value)
            {
                result += item.GetSize();
            }

            return result;
        }

        /// <summary>
        /// Runs a full build on the added files and returns the merged XML without creating any
        /// output.
        /// </summary>
        internal string ResultRecordingInfo => GenerateRecordingInfo(BuildRecordingInfos());

        public bool SingleFile { get; set; }

        /// <summary>
        /// Three passes over the groups, each in dictionary order: assign mainframe offsets, make
        /// group names unique, then make mainframe network names unique. The key recordings' XML is
        /// edited in place and then appended. Example: groups with 2 and 3 mainframes get offsets 0
        /// and 2, so their storages become Mainframe 1 to 2 and Mainframe 3 to 5.
        /// </summary>
        private string GenerateRecordingInfo(Dictionary<RecordingInfo, SortedSet<RecordingInfo>> recordingInfos)
        {
            var start = 0;

            foreach (var item in recordingInfos)
            {
                foreach (var first in item.Value)
                {
                    first.MainframeStartOffset = start;
                }
                start += item.Key.MainframeCount;
            }

            var allRecorderNames = new Dictionary<string, string>();

            foreach (var item in recordingInfos)
            {
                var first = item.Key;

                first.MakeGroupsUnique(allRecorderNames);
            }

            // A fresh dictionary keeps group names and mainframe network names in separate
            // namespaces.
            allRecorderNames = new Dictionary<string, string>();
            foreach (var item in recordingInfos)
            {
                var first = item.Key;
                first.MakeMainframesUnique(allRecorderNames);
            }

            var recordingInfoMerger = new RecordingInfoMerger();
            foreach (var item in recordingInfos)
            {
                if (!item.Key.IsValid)
                    continue;
                recordingInfoMerger.Append(item.Key.Info);
            }

            return recordingInfoMerger.ToString();
        }
    }
}
