/*
 * Compares the page file size with the installed memory, both converted to gigabytes. The test
 * passes when the page file is at least as large as memory and gives advice otherwise. Execute
 * wraps Evaluate between the started and finished events.
 */
using System;
using Perception.SystemPerformanceTests.Base;
using Perception.SystemPerformanceTests.CustomEventArgs;
using Perception.SystemPerformanceTests.Enumerations;

namespace Perception.SystemPerformanceTests.Resources
{
    /// <summary>
    /// Page file test: a page file smaller than the installed memory gives advice.
    /// </summary>
    internal class PageFileTest : BaseTest
    {
        /// <summary>
        /// A binary gigabyte, 1,073,741,824 bytes.
        /// </summary>
        private const double GB = 1024.0 * 1024 * 1024;

        public override string Name { get { return PerformanceTestResources.IDS_PAGEFILE_NAME; } }

        public override string Description { get { return PerformanceTestResources.IDS_PAGEFILE_DESCRIPTION; } }

        public override System.Drawing.Image Icon { get { return Win2KResources.performance_winos48x48; } }

        public override void Execute()
        {
            OnTestStarted(EventArgs.Empty);
            // For example, a 4 GB page file with 8 GB of memory gives advice, while 8 GB with 8 GB
            // succeeds.
            Evaluate(SystemMemory.PageFileBytes / GB, SystemMemory.PhysicalBytes / GB);
            OnTestFinished(new TestFinishedEventArgs(Result, ResultDescription));
        }

        /// <summary>Sets the result for this page file and memory size (GB).</summary>
        internal void Evaluate(double pageFileGigabytes, double memoryGigabytes)
        {
            OnTestProgress(new TestProgressEventArgs(100, Name));
            bool enough = pageFileGigabytes >= memoryGigabytes;
            Result = new TestResult(enough ? TestResults.Succeeded : TestResults.Advice);
            // The success text gets only the page file size; the advice text gets the page file
            // size and then the memory size.
            ResultDescription = enough ? string.Format(PerformanceTestResources.IDS_PAGEFILE_SUCCEEDED, pageFileGigabytes)
                : string.Format(PerformanceTestResources.IDS_PAGEFILE_ADVICE, pageFileGigabytes, memoryGigabytes);
        }
    }
}
