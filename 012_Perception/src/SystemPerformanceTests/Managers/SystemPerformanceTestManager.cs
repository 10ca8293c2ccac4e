/*
 * Holds the list of tests and runs them in order on one background thread. Before each Execute it
 * attaches handlers to the test's events, rescales the test's own percentage into progress over
 * the whole list, and re-raises each event with the test and that total attached; the handlers
 * come off when the test finishes. After the last test it raises TestsFinished, which
 * TestResultLogger uses to write results.xml. m_objLock is held for the whole run, so list changes
 * from other threads wait until the run ends, while reads take no lock.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Threading;

using Perception.Interfaces;
using Perception.Common;
using Perception.Win32;
using Perception.SystemPerformanceTests.Base;
using Perception.SystemPerformanceTests.Logger;
using Perception.SystemPerformanceTests.CustomEventArgs;

namespace Perception.SystemPerformanceTests.Managers {
  internal class SystemPerformanceTestManager : IList<ISystemPerformanceTest>, IXmlSerializable {
    
    private static SystemPerformanceTestManager s_Instance;
    private List<ISystemPerformanceTest> m_lstTests;

    public event EventHandler<ExtendedTestStartedEventArgs> TestStarted;
    public event EventHandler<ExtendedTestProgressEventArgs> TestProgress;
    public event EventHandler<ExtendedTestFinishedEventArgs> TestFinished;
    public event EventHandler TestsFinished;

    /// <summary>
    /// Guards writes to m_lstTests and is held for an entire run in PerformTests.
    /// </summary>
    private object m_objLock = new object();

    /// <summary>
    /// Protected so that outside code goes through Instance; TestManagerStub relies on it to create
    /// separate instances.
    /// </summary>
    protected SystemPerformanceTestManager() {
      this.m_lstTests = new List<ISystemPerformanceTest>(3);
    }

    #region Public Properties and Methods
    public static SystemPerformanceTestManager Instance {
      get {
        if (s_Instance == null) {
          s_Instance = new SystemPerformanceTestManager();
        }

        return s_Instance;
      }
    }

    public void PerformTests() {
      // prepare logger
      TestResultLogger logger = TestResultLogger.Instance;

      // Tests run one after another in list order. An exception from one test's Execute is caught
      // in PerformTest, so the remaining tests still run and TestsFinished is still raised.
      Thread thrTestPerforming = PerceptionThread.CreateUIThread(new ThreadStart(() => {
        lock (m_objLock) {
          foreach (ISystemPerformanceTest Test in this) {
            this.PerformTest(Test);
          }

          this.OnTestsFinished(EventArgs.Empty);
        }
      }), "PerformTestsThread");
      // A background thread does not keep the process alive if the application exits during a run.
      thrTestPerforming.IsBackground = true;
      thrTestPerforming.Start();
    }
    #endregion

    #region private methods
    /// <summary>
    /// Null entries are skipped. The handlers are removed only in Test_TestFinished, so each test
    /// is expected to raise TestFinished; otherwise they stay attached to it.
    /// </summary>
    private void PerformTest(ISystemPerformanceTest Test) {
      if (Test == null) return;
      Test.TestStarted += new EventHandler(Test_TestStarted);
      Test.TestProgress += new EventHandler<TestProgressEventArgs>(Test_TestProgress);
      Test.TestFinished += new EventHandler<TestFinishedEventArgs>(Test_TestFinished);
      try { Test.Execute(); } catch (Exception exc) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc); }
    }

    /// <summary>
    /// Gives each test an equal slice of 100 and places ProgressPercentage inside the slice for its
    /// position. For example, with 4 tests, the test at index 2 reporting 50 gives 100/4*2 = 50
    /// plus 50/4 = 12.5, and Ceiling(62.5) = 63. A test not in the list gives 0.
    /// </summary>
    internal int CalculateTotalPercentage(ISystemPerformanceTest Test, int ProgressPercentage) {
      float fNumTests = (float)this.Count;
      float fIndex = (float)this.IndexOf(Test);
      if (fIndex < 0) return 0;

      float fFirstPart = 100f / fNumTests * fIndex;
      return (int)Math.Ceiling(ProgressPercentage / fNumTests + fFirstPart);
    }

    protected virtual void OnTestStarted(ExtendedTestStartedEventArgs e) {
      if (TestStarted != null) {
        TestStarted(this, e);
      }
    }

    protected virtual void OnTestProgress(ExtendedTestProgressEventArgs e) {
      if (TestProgress != null) {
        TestProgress(this, e);
      }
    }

    protected virtual void OnTestFinished(ExtendedTestFinishedEventArgs e) {
      if (TestFinished != null) {
        TestFinished(this, e);
      }
    }

    protected virtual void OnTestsFinished(EventArgs e) {
      if (TestsFinished != null) {
        TestsFinished(this, e);
      }
    }
    #endregion

    #region Event Handlers
    private void Test_TestStarted(Object sender, EventArgs e) {
      ISystemPerformanceTest Test = sender as ISystemPerformanceTest;
      if (Test == null) return;
      // 0 marks the start of this test's slice.
      int iTotalProgress = CalculateTotalPercentage(Test, 0);

      ExtendedTestStartedEventArgs eNew = new ExtendedTestStartedEventArgs(Test, iTotalProgress, e);
      OnTestStarted(eNew);
    }

    private void Test_TestProgress(Object sender, TestProgressEventArgs e) {
      ISystemPerformanceTest Test = sender as ISystemPerformanceTest;
      if (Test == null) return;
      int iTotalPercentage = CalculateTotalPercentage(Test, e.ProgressPercentage);

      ExtendedTestProgressEventArgs eNew = new ExtendedTestProgressEventArgs(Test, iTotalPercentage, e);
      OnTestProgress(eNew);
    }

    private void Test_TestFinished(Object sender, TestFinishedEventArgs e) {
      ISystemPerformanceTest Test = sender as ISystemPerformanceTest;
      if (Test == null) return;
      // Detached before the event is passed on, so a test that is performed again gets a single
      // fresh set of handlers.
      Test.TestStarted -= Test_TestStarted;
      Test.TestProgress -= Test_TestProgress;
      Test.TestFinished -= Test_TestFinished;
      // 100 marks the end of this test's slice; for the last test in the list that is 100 overall.
      int iTotalPercentage = CalculateTotalPercentage(Test, 100);

      ExtendedTestFinishedEventArgs eNew = new ExtendedTestFinishedEventArgs(Test, iTotalPercentage, e);
      OnTestFinished(eNew);
    }
    #endregion

    #region IList<ISystemPerformanceTest> Members
    public int IndexOf(ISystemPerformanceTest Item) {
      return this.m_lstTests.IndexOf(Item);
    }

    public void Insert(int Index, ISystemPerformanceTest Item) {
      lock (m_objLock) {
        this.m_lstTests.Insert(Index, Item);
      }
    }

    public void RemoveAt(int Index) {
      lock (m_objLock) {
        this.m_lstTests.RemoveAt(Index);
      }
    }

    public ISystemPerformanceTest this[int Index] {
      get {
        return this.m_lstTests[Index];
      }
      set {
        lock (m_objLock) {
          this.m_lstTests[Index] = value;
        }
      }
    }
    #endregion

    #region ICollection<ISystemPerformanceTest> Members
    public void Add(ISystemPerformanceTest Item) {
      lock (m_objLock) {
        this.m_lstTests.Add(Item);
      }
    }

    public void Clear() {
      lock (m_objLock) {
        this.m_lstTests.Clear();
      }
    }

    public bool Contains(ISystemPerformanceTest Item) {
      return this.m_lstTests.Contains(Item);
    }

    public void CopyTo(ISystemPerformanceTest[] Array, int ArrayIndex) {
      this.m_lstTests.CopyTo(Array, ArrayIndex);
    }

    public int Count {
      get { return this.m_lstTests.Count; }
    }

    public bool IsReadOnly {
      get { return false; }
    }

    public bool Remove(ISystemPerformanceTest Item) {
      lock (m_objLock) {
        return this.m_lstTests.Remove(Item);
      }
    }
    #endregion

    #region IEnumerable<ISystemPerformanceTest> Members
    public IEnumerator<ISystemPerformanceTest> GetEnumerator() {
      return this.m_lstTests.GetEnumerator();
    }
    #endregion

    #region IEnumerable Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this.m_lstTests.GetEnumerator();
    }
    #endregion

    #region IXmlSerializable Members

    public virtual XmlSchema GetSchema() {
      return null;
    }

    /// <summary>
    /// Each ReadToFollowing("test") finds the next test element after the current position. The
    /// subtree reader is moved onto that element so TestResultWrapper.ReadXml can read its name
    /// attribute, and disposing the subtree reader moves the outer reader past the element. A
    /// wrapper is added even if its reading failed, keeping whatever fields were set before the
    /// error.
    /// </summary>
    public virtual void ReadXml(XmlReader reader) {
      while (reader.ReadToFollowing("test")) {
        if (reader.NodeType == XmlNodeType.Element) {
          TestResultWrapper testResult = new TestResultWrapper();
          IXmlSerializable serializable = testResult;
          using (XmlReader subReader = reader.ReadSubtree()) {
            try {
              subReader.Read();
              serializable.ReadXml(subReader);
            } catch (Exception exc) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc); }
          }

          this.Add(testResult);
        }
      }
    }

    /// <summary>
    /// The datetime attribute holds the local time of writing. A test whose WriteXml throws is
    /// passed to PERC_ASSERT_FAILURE_EXCEPTION, and the loop continues with the next test.
    /// </summary>
    public virtual void WriteXml(XmlWriter writer) {
      writer.WriteStartElement("tests");
      writer.WriteStartAttribute("datetime");
      writer.WriteValue(System.DateTime.Now);
      writer.WriteEndAttribute();
      foreach (ISystemPerformanceTest test in this) {
        try {
          test.WriteXml(writer);
        } catch (Exception exc) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc); }
      }
      writer.WriteEndElement();
    }
    #endregion
  }

  /// <summary>
  /// The public constructor lets TestResultLogger.Deserialize build a manager separate from the
  /// singleton to hold loaded results.
  /// </summary>
  class TestManagerStub : SystemPerformanceTestManager {
    public TestManagerStub() {
    }
  }
}
