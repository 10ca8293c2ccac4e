using System.ComponentModel;
using Perception.Core.Property;
using Perception.PNRF.Merge;

namespace Perception.AutoMerge
{
    public partial class RecordingsMerger
    {
        /// <summary>
        /// Follows the merge's progress: once it has finished (with or without error) the handler is
        /// unhooked and MergeFinished reports the recording and whether the merge succeeded.
        /// </summary>
        private void OnProgressChanged(object sender, PropertyChangedEventArgs e)
        {
            IMergeProgress progress = sender as IMergeProgress;
            if (progress == null || e.PropertyName != "State" || !progress.State.HasFlag(ProgressState.Finished))
                return;

            progress.UnhookPropertyChanged(new PropertyChangedEventHandler(OnProgressChanged));
            if (System.Threading.Interlocked.Exchange(ref _finishReported, 1) != 0)
                return;
            MergeFinished?.Invoke(this, new AutoMergeProgressEventArgs(RecordingName, !progress.State.HasFlag(ProgressState.Error)));
        }
    }
}
