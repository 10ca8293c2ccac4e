/*
 * Wraps a TestResults value and gives it a display text taken from the application resources.
 */
using System;

using Perception.Properties;

namespace Perception.SystemPerformanceTests.Enumerations {
  using Resources = Perception.Properties.Resources;
  class TestResult {
    private TestResults m_Result;

    public TestResult(TestResults Result){
      this.m_Result = Result;
    }
    
    #region Public Properties
    public TestResults Result {
      get { return m_Result; }
    }
    #endregion

    #region Public Overriden Methods
    /// <summary>
    /// Succeeded, Advice and Failed map to their resource strings. Any other value, such as an
    /// integer cast from an unknown resultCode, gives an empty string.
    /// </summary>
    public override string ToString() {
      switch (this.m_Result){
        case TestResults.Succeeded:
          return Resources.IDS_TESTRESULT_SUCCEEDED;
        case TestResults.Advice:
          return Resources.IDS_TESTRESULT_ADVICE;
        case TestResults.Failed:
          return Resources.IDS_TESTRESULT_FAILED;
        default:
          return String.Empty;
      }
    }
    #endregion
  }
}
