/*
 * Copies Result and ResultString from a test's own finished arguments and adds the test that
 * raised them and the overall progress of the whole run, as the manager computes it.
 */
using Perception.Common;
using Perception.Interfaces;

namespace Perception.SystemPerformanceTests.CustomEventArgs {
  class ExtendedTestFinishedEventArgs : TestFinishedEventArgs {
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

    public ExtendedTestFinishedEventArgs(ISystemPerformanceTest Test, int TotalProgress, TestFinishedEventArgs e)
      : base(e.Result, e.ResultString) {
      this.Test = Test;
      this.TotalProgress = TotalProgress;
    }
  }
}
