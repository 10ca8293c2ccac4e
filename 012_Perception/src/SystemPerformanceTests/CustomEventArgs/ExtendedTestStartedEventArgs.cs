/*
 * Pairs a test that is starting with the overall progress at that moment, which is the beginning
 * of that test's share of the run.
 */
using System;

using Perception.Interfaces;

namespace Perception.SystemPerformanceTests.CustomEventArgs {
  class ExtendedTestStartedEventArgs : EventArgs {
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

    public ExtendedTestStartedEventArgs(ISystemPerformanceTest Test, int TotalProgress, EventArgs e) {
      this.Test = Test;
      this.TotalProgress = TotalProgress;
    }
  }
}
