using System;
using System.Diagnostics;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception.Controls
{
    /// <summary>
    /// The program's side of the recording manager's copy jobs (recordings fetched from archive
    /// folders): it hands each finished copy on to its listeners (CopyFinished) and logs a copy that
    /// failed. ParentForm is the window the copies belong to.
    /// </summary>
    internal class CopyJobsClass : IDisposable
    {
        private RmCopyJobs m_CopyJobs;

        public CopyJobsClass(Form parentForm, RmCopyJobs copyJobs)
        {
            ParentForm = parentForm;
            m_CopyJobs = copyJobs;
            if (m_CopyJobs != null)
            {
                m_CopyJobs.CopyFinished += CopyJobs_CopyFinished;
            }
        }

        public event RmCopyJobs.CopyFinishedDelegate CopyFinished;

        public Form ParentForm { get; set; }

        private void CopyJobs_CopyFinished(object sender, RmCopyJob copyJob)
        {
            if (!copyJob.Succeeded)
            {
                Trace.TraceWarning("Copying {0} from {1} to {2} failed", copyJob.SourceName, copyJob.SourceLocation, copyJob.DestinationLocation);
            }

            CopyFinished?.Invoke(this, copyJob);
        }

        public void Dispose()
        {
            if (m_CopyJobs != null)
            {
                m_CopyJobs.CopyFinished -= CopyJobs_CopyFinished;
                m_CopyJobs = null;
            }
        }
    }
}
