namespace Perception.Win32
{
    using System.Windows.Forms;

    /// <summary>
    /// Mirrors a dialog's progress on the program's task-bar button: range, value and state. This
    /// machine's desktop shows no task-bar progress, so the control keeps the values only; it draws
    /// nothing in its dialog.
    /// </summary>
    public class TaskBarProgress : Control
    {
        public enum ProgressState
        {
            NOPROGRESS,
            INDETERMINATE,
            PROGRESS,
            ERROR,
            PAUSED
        }

        public TaskBarProgress()
        {
            Visible = false;
            Maximum = 100;
            State = ProgressState.NOPROGRESS;
        }

        public int Minimum { get; set; }

        public int Maximum { get; set; }

        public int Value { get; set; }

        public ProgressState State { get; set; }

        /// <summary>
        /// Takes range and value of the dialog's progress bar.
        /// </summary>
        public void UpdateFromProgress(ProgressBar progress)
        {
            if (progress == null)
            {
                return;
            }
            Minimum = progress.Minimum;
            Maximum = progress.Maximum;
            Value = progress.Value;
        }
    }
}
