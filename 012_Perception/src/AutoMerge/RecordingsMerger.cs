/*
 * Merges a list of recording files into one destination through PNRFMerge and reports the outcome
 * through MergeFinished with an AutoMergeProgressEventArgs. Merge queues the files, starts the
 * save and subscribes OnProgressChanged to the returned progress object. From then on, the result
 * arrives through property-change notifications rather than through a return value. If the merge
 * has already finished before the subscription, the same handler is invoked once on an MTA task.
 * Disposal only records that it has happened.
 */
using Perception.Controls;
using Perception.Core.Property;
using Perception.Diagnostics;
using Perception.PNRF.Merge;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Perception.AutoMerge
{
    public class AutoMergeStatusEventArgs : EventArgs
    {
        public string RecordingName { get; private set; }

        public AutoMergeStatus AutoMergeStatus { get; private set; }

        public string StartTime { get; private set; }

        public AutoMergeStatusEventArgs(string recordingName, AutoMergeStatus autoMergeStatus, string startTime)
        {
            RecordingName = recordingName;
            AutoMergeStatus = autoMergeStatus;
            StartTime = startTime;
        }
    }

    public partial class RecordingsMerger : IDisposable
    {
        #region members
        /// <summary>
        /// Set by Dispose(bool); no other resource is released.
        /// </summary>
        private bool _disposedValue = false; // To detect redundant calls
        /// <summary>
        /// Reset to zero at the start of each Merge call, before any progress notification can
        /// arrive.
        /// </summary>
        private int _finishReported;
        #endregion

        #region ctors/dtor

        public RecordingsMerger()
        { }

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public bool SingleFile { get; set; }

        public string RecordingName { get; set; }

        #region Events
        public event EventHandler<AutoMergeProgressEventArgs> MergeFinished;
        #endregion

        /// <summary>
        /// Returns as soon as saving has started. Any exception while queuing or starting is passed
        /// to PERC_ASSERT_FAILURE_EXCEPTION and swallowed, so the caller gets no failure signal
        /// from this method.
        /// </summary>
        public void Merge(List<string> files, string destination)
        {
            try
            {
                // SingleFile is copied when the merger is created, so changing it later affects
                // only later merges.
                var pnrfMerge = new PNRFMerge() { SingleFile = this.SingleFile };
                _finishReported = 0;

                foreach (string file in files)
                {
                    pnrfMerge.Add(file);
                }

                // The token source is local to this call, so nothing outside Merge holds it.
                var cts = new CancellationTokenSource();
                var mergeProgress = pnrfMerge.SaveInto(destination, cts.Token);
                mergeProgress.HookPropertyChanged(new PropertyChangedEventHandler(OnProgressChanged));
                // A merge that ended before the hook (e.g. an unreadable file) is reported from the MTA.
                if (mergeProgress.State.HasFlag(ProgressState.Finished))
                {
                    // The synthetic event names the State property, the same shape as a real
                    // notification from the hook.
                    System.Threading.Tasks.Task.Factory.StartNewInMta(() => OnProgressChanged(mergeProgress, new PropertyChangedEventArgs("State")));
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }
    }

    public class AutoMergeProgressEventArgs : EventArgs
    {
        public string RecordingName { get; private set; }

        public bool MergeSucceeded { get; private set; }

        public AutoMergeProgressEventArgs(string recordingName, bool mergeSucceeded)
        {
            RecordingName = recordingName;
            MergeSucceeded = mergeSucceeded;
        }
    }
}
