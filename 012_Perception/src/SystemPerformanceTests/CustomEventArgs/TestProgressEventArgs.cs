/*
 * Holds one progress report of a single test: its own percentage, which the manager scales into
 * that test's share of the run, and text describing the current action.
 */
using System;

namespace Perception.SystemPerformanceTests.CustomEventArgs {
  class TestProgressEventArgs : EventArgs {
    private int m_iProgressPercentage;
    private string m_strActionString;

    public int ProgressPercentage {
      get { return m_iProgressPercentage; }
      protected set { m_iProgressPercentage = value; }
    }

    public string ActionString {
      get { return m_strActionString; }
      protected set { m_strActionString = value; }
    }

    public TestProgressEventArgs(int ProgressPercentage, string ActionString) {
      this.ProgressPercentage = ProgressPercentage;
      this.ActionString = ActionString;
    }
  }
}
