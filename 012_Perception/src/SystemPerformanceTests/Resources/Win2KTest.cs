/*
 * Judges the operating system from its platform and version. A platform other than NT gets the
 * "not tested" advice, NT versions before 5.1 fail, and later versions succeed with a
 * version-specific text. Execute passes Environment.OSVersion to Evaluate, which takes any
 * OperatingSystem and raises no started or finished events itself.
 */
using System;
using Perception.SystemPerformanceTests.Base;
using Perception.SystemPerformanceTests.CustomEventArgs;
using Perception.SystemPerformanceTests.Enumerations;

namespace Perception.SystemPerformanceTests.Resources
{
    /// <summary>
    /// Operating system test: Windows XP and later are supported (Vista, 7 and 8 or later named),
    /// earlier Windows versions fail, and any other system gets the "not tested" advice.
    /// </summary>
    internal class Win2KTest : BaseTest
    {
        public override string Name { get { return Win2KResources.IDS_WINDOWS2K_NAME; } }

        public override string Description { get { return Win2KResources.IDS_WINDOWS2K_DESCRIPTION; } }

        public override System.Drawing.Image Icon { get { return Win2KResources.performance_winos48x48; } }

        public override void Execute()
        {
            OnTestStarted(EventArgs.Empty);
            Evaluate(Environment.OSVersion);
            OnTestFinished(new TestFinishedEventArgs(Result, ResultDescription));
        }

        /// <summary>Sets the result for this operating system.</summary>
        internal void Evaluate(OperatingSystem os)
        {
            OnTestProgress(new TestProgressEventArgs(100, Name));
            // Succeeded is the default, and only the first two branches change it.
            TestResults result = TestResults.Succeeded;
            string text;
            Version v = os.Version;
            // The platform is checked before the version, so any non-NT system gets advice
            // whatever its version number.
            if (os.Platform != PlatformID.Win32NT)
            {
                result = TestResults.Advice;
                text = string.Format(Win2KResources.IDS_WINDOWS2K_NOT_SUPPORTED_FUTURE, os.VersionString);
            }
            else if (v.Major < 5 || (v.Major == 5 && v.Minor == 0))
            {
                result = TestResults.Failed;
                text = Win2KResources.IDS_WINDOWS2K_CHECK_FAILED;
            }
            else if (v.Major == 5) text = Win2KResources.IDS_WINDOWS2K_CEHCK_SUCCES;
            else if (v.Major == 6 && v.Minor == 0) text = Win2KResources.IDS_WINDOWS2K_CEHCK_SUCCES_VISTA;
            else if (v.Major == 6 && v.Minor == 1) text = Win2KResources.IDS_WINDOWS2K_CHECK_SUCCES_WIN7;
            else text = Win2KResources.IDS_WINDOWS2K_CHECK_SUCCES_WIN8;
            Result = new TestResult(result);
            ResultDescription = text;
        }
    }
}
