/*
 * Carries a test's own progress percentage and action text, plus the reporting test and that
 * progress mapped onto the whole run by SystemPerformanceTestManager.CalculateTotalPercentage.
 */
using Perception.Common;
using Perception.Interfaces;

namespace Perception.SystemPerformanceTests.CustomEventArgs {
  class ExtendedTestProgressEventArgs : TestProgressEventArgs {
    private int m_iTotalProgress;
    private ISystemPerformanceTest m_Test;

    public ISystemPerformanceTest Test {
      get { return m_Test; }
      protected set { m_Test = value; }
    }

    public int TotalProgress {
      get { return m_iTotalProgress; }
      protected set { m_iTotalProgress = value; }
    }

    public ExtendedTestProgressEventArgs(ISystemPerformanceTest Test, int TotalProgress, TestProgressEventArgs e)
      : base(e.ProgressPercentage, e.ActionString) {
      this.Test = Test;
      this.TotalProgress = TotalProgress;
    }
  }
}
