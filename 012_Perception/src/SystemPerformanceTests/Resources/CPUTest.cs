/*
 * Performance test that times a fixed floating-point loop and reports the core count together with
 * the measured rate. Two or more cores succeed; fewer give advice. Execute raises the started
 * event, measures, evaluates and raises the finished event with the result. Evaluate does no
 * measuring itself and takes both values as arguments.
 */
using System;
using System.Diagnostics;
using Perception.SystemPerformanceTests.Base;
using Perception.SystemPerformanceTests.CustomEventArgs;
using Perception.SystemPerformanceTests.Enumerations;

namespace Perception.SystemPerformanceTests.Resources
{
    /// <summary>
    /// Processor test: counts the cores and measures floating-point operations per second over a
    /// short loop; fewer than two cores gives advice.
    /// </summary>
    internal class CPUTest : BaseTest
    {
        internal const int ADVISED_CORES = 2;

        public override string Name { get { return PerformanceTestResources.IDS_CPU_NAME; } }

        public override string Description { get { return PerformanceTestResources.IDS_CPU_DESCRIPTION; } }

        public override System.Drawing.Image Icon { get { return Win2KResources.performance_winos48x48; } }

        public override void Execute()
        {
            OnTestStarted(EventArgs.Empty);
            const int operations = 20000000;
            Stopwatch watch = Stopwatch.StartNew();
            double x = 1;
            // Each pass is one multiply and one add and counts as one operation. Using x in
            // GC.KeepAlive keeps the loop's result in use.
            for (int i = 0; i < operations; i++) x = x * 1.0000001 + 1e-9;
            watch.Stop();
            GC.KeepAlive(x);
            // The rate is in millions per second. For example, 20,000,000 passes in 0.1 s gives
            // 200. The 1e-6 s floor prevents dividing by zero.
            double mops = operations / Math.Max(watch.Elapsed.TotalSeconds, 1e-6) / 1e6;
            Evaluate(Environment.ProcessorCount, mops);
            OnTestFinished(new TestFinishedEventArgs(Result, ResultDescription));
        }

        /// <summary>Sets the result for this many cores and this speed.</summary>
        internal void Evaluate(int cores, double millionOperationsPerSecond)
        {
            OnTestProgress(new TestProgressEventArgs(100, Name));
            // Only the core count decides the outcome; the rate is only reported.
            bool enough = cores >= ADVISED_CORES;
            Result = new TestResult(enough ? TestResults.Succeeded : TestResults.Advice);
            // The core count is format argument 0 and the rate is argument 1 in both texts.
            ResultDescription = string.Format(enough ? PerformanceTestResources.IDS_CPU_SUCCEEDED : PerformanceTestResources.IDS_CPU_ADVICE, cores, millionOperationsPerSecond);
        }
    }
}
