/*
 * Holds the outcome a test reports when it ends: a TestResult and free result text. Both are set
 * at construction, and only subclasses can change them afterwards.
 */
using System;

using Perception.SystemPerformanceTests.Enumerations;

namespace Perception.SystemPerformanceTests.CustomEventArgs {
  class TestFinishedEventArgs : EventArgs{
    private TestResult m_Result = new TestResult(TestResults.Succeeded);
    private string m_strResultString;

    public TestResult Result {
      get { return m_Result; }
      protected set { m_Result = value; }
    }

    public string ResultString {
      get { return m_strResultString; }
      protected set { m_strResultString = value; }
    }

    public TestFinishedEventArgs(TestResult Result, string ResultString){
      this.Result = Result;
      this.ResultString = ResultString;
    }
  }
}
