/*
 * Saves and loads the results of a test run as results.xml in a results folder under the common
 * application data directory. The private constructor subscribes to the manager's TestsFinished
 * event, so once Instance has been touched, each completed run is serialized on the thread that
 * ran the tests. Deserialize reads the file into a separate TestManagerStub that holds
 * TestResultWrapper objects, leaving the live manager untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Text;

using Perception.SystemPerformanceTests.Managers;
using Perception.SystemPerformanceTests.Resources;
using Perception.Common;
using Perception.Win32;
using Perception.Interfaces;
using Perception.SystemPerformanceTests.Base;

namespace Perception.SystemPerformanceTests.Logger {
  class TestResultLogger {
    private static TestResultLogger s_Instance;
    private string m_strXmlDirectory;

    #region Private constructor
    private TestResultLogger() {
      this.m_strXmlDirectory = Path.Combine(Folders.CommonApplicationData,
                                            PerformanceTestResources.IDS_DIR_RESULTS);
      SystemPerformanceTestManager.Instance.TestsFinished += Manager_TestsFinished;
    }
    #endregion

    #region Public Properties and Methods
    /// <summary>
    /// Created on first access, and that first access attaches the TestsFinished handler.
    /// </summary>
    public static TestResultLogger Instance {
      get {
        if (s_Instance == null) {
          s_Instance = new TestResultLogger();
        }

        return s_Instance;
      }
    }

    public void Serialize() {
      XmlWriter xtw = null;
      try {
        xtw = this.CreateXmlWriter();
        if (xtw == null) return;
        xtw.WriteStartDocument();
        xtw.WriteStartElement("root");
        // A failure inside the manager's output is caught here, so the root element and the
        // document are still closed.
        try {
          (SystemPerformanceTestManager.Instance as IXmlSerializable).WriteXml(xtw);
        } catch (Exception exc) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc); }
        xtw.WriteEndElement();
        xtw.WriteEndDocument();
      } catch (Exception exc) {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
      } finally {
        // With CloseOutput set, closing the writer also closes the file.
        if (xtw != null) {
          xtw.Flush();
          xtw.Close();
        }
      }
    }

    /// <summary>
    /// Opening the file and finding the tests element happen outside the try, so a missing or
    /// malformed file raises to the caller. Errors while reading the tests are caught, and the list
    /// built so far is returned.
    /// </summary>
    public IList<ISystemPerformanceTest> Deserialize() {
      TestManagerStub manager = new TestManagerStub();
      IXmlSerializable serializable = manager;
      using (XmlReader xtr = this.CreateXmlReader()) {
        xtr.ReadToFollowing("tests");
        using (XmlReader subReader = xtr.ReadSubtree()) {
          try {
            subReader.Read();
            serializable.ReadXml(subReader);
          } catch (Exception exc) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc); }
        }
      }
      return manager;
    }

    public XmlReader CreateXmlReader() {
      XmlReaderSettings xrs = new XmlReaderSettings();
      xrs.CloseInput = true;
      xrs.IgnoreWhitespace = true;
      return XmlReader.Create(Path.Combine(this.m_strXmlDirectory, "results.xml"), xrs);
    }
    #endregion

    #region Private Methods
    private XmlWriter CreateXmlWriter() {
      DirectoryInfo di = new DirectoryInfo(this.m_strXmlDirectory);
      if (!di.Exists) {
        Directory.CreateDirectory(di.FullName);
      }

      // DirectoryInfo caches Exists, so it is refreshed to see whether CreateDirectory took
      // effect; if it did not, null makes Serialize write nothing.
      di.Refresh();
      if (!di.Exists) {
        return null;
      }

      XmlWriterSettings xws = new XmlWriterSettings();
      xws.CloseOutput = true;
      xws.Encoding = Encoding.UTF8;
      return XmlWriter.Create(Path.Combine(this.m_strXmlDirectory, "results.xml"), xws);
    }
    #endregion

    #region Event Handlers
    private void Manager_TestsFinished(Object sender, EventArgs e) {
      this.Serialize();
    }
    #endregion
  }
}
