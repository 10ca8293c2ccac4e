/*
 * Grades the installed memory in gigabytes in three bands. Below NEEDED_GB fails, below ADVISED_GB
 * gives advice, and anything more succeeds. Execute reads the physical memory and wraps Evaluate
 * between the started and finished events.
 */
using Perception.SystemPerformanceTests.Base;
using Perception.SystemPerformanceTests.CustomEventArgs;
using Perception.SystemPerformanceTests.Enumerations;

namespace Perception.SystemPerformanceTests.Resources
{
    /// <summary>
    /// Memory test: at least 2 GB is needed, 4 GB advised.
    /// </summary>
    internal class RamTest : BaseTest
    {
        internal const double NEEDED_GB = 2, ADVISED_GB = 4;
        /// <summary>
        /// A binary gigabyte, 1,073,741,824 bytes.
        /// </summary>
        private const double GB = 1024.0 * 1024 * 1024;

        public override string Name { get { return PerformanceTestResources.IDS_RAM_NAME; } }

        public override string Description { get { return PerformanceTestResources.IDS_RAM_DESCRIPTION; } }

        public override System.Drawing.Image Icon { get { return Win2KResources.performance_winos48x48; } }

        public override void Execute()
        {
            OnTestStarted(System.EventArgs.Empty);
            Evaluate(SystemMemory.PhysicalBytes / GB);
            OnTestFinished(new TestFinishedEventArgs(Result, ResultDescription));
        }

        /// <summary>Sets the result for this much memory (GB).</summary>
        internal void Evaluate(double gigabytes)
        {
            // Progress is reported at half before grading and in full after it.
            OnTestProgress(new TestProgressEventArgs(50, Name));
            // Each boundary belongs to the upper band. Exactly 2 GB gives advice and exactly 4 GB
            // succeeds, while 1.9 GB fails and 3.9 GB gives advice.
            if (gigabytes < NEEDED_GB)
            {
                Result = new TestResult(TestResults.Failed);
                // The texts get the measured size first and then the threshold it fell short of.
                ResultDescription = string.Format(PerformanceTestResources.IDS_RAM_FAILED, gigabytes, NEEDED_GB);
            }
            else if (gigabytes < ADVISED_GB)
            {
                Result = new TestResult(TestResults.Advice);
                ResultDescription = string.Format(PerformanceTestResources.IDS_RAM_ADVICE, gigabytes, ADVISED_GB);
            }
            else
            {
                Result = new TestResult(TestResults.Succeeded);
                ResultDescription = string.Format(PerformanceTestResources.IDS_RAM_SUCCEEDED, gigabytes);
            }
            OnTestProgress(new TestProgressEventArgs(100, Name));
        }
    }
}
