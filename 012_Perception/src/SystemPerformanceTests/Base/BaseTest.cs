/*
 * Base for the performance tests. A subclass supplies Name, Description and Execute, reports
 * through the three events using the protected raisers, and sets Result and ResultDescription as
 * it runs. WriteXml turns the finished state into one test element, embedding Icon as Base64 text
 * through ConvertImageToString; ConvertStringToImage does the reverse for code that reads that XML
 * back. Dispose takes the test out of the SystemPerformanceTestManager singleton list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Drawing;
using System.Xml.Schema;
using System.Drawing.Imaging;
using System.IO;

using Perception.Interfaces;
using Perception.SystemPerformanceTests.CustomEventArgs;
using Perception.SystemPerformanceTests.Enumerations;
using Perception.Common;
using Perception.Win32;
using Perception.SystemPerformanceTests.Managers;

namespace Perception.SystemPerformanceTests.Base {
  abstract class BaseTest : ISystemPerformanceTest, IXmlSerializable, IDisposable {
    /// <summary>
    /// A test that never assigns Result is reported and serialized as Succeeded.
    /// </summary>
    private TestResult m_Result = new TestResult(TestResults.Succeeded);
    private string m_strResultDescription;
    private bool m_bAlreadyDisposed;

    #region Abstract Public Properties
    public abstract String Name {
      get;
    }

    public abstract String Description {
      get;
    }

    public abstract void Execute();
    #endregion

    #region constructor
    protected BaseTest(){
    }
    #endregion

    #region protected Methods
    /// <summary>
    /// Each raiser checks for subscribers first, because invoking an event with no handlers throws;
    /// being virtual, a subclass can act before raising or instead of raising.
    /// </summary>
    protected virtual void OnTestStarted(EventArgs e) {
      if (TestStarted != null) {
        TestStarted(this, e);
      }
    }

    protected virtual void OnTestProgress(TestProgressEventArgs e) {
      if (TestProgress != null) {
        TestProgress(this, e);
      }
    }

    protected virtual void OnTestFinished(TestFinishedEventArgs e) {
      if (TestFinished != null) {
        TestFinished(this, e);
      }
    }

    /// <summary>
    /// Returns null for null or empty input. Text that is not valid Base64 or not a readable image
    /// is caught, passed to PERC_ASSERT_FAILURE_EXCEPTION, and also yields null.
    /// </summary>
    protected Image ConvertStringToImage(String Value) {
      Image img = null;
      if (String.IsNullOrEmpty(Value)) {
        return img;
      }
      
      MemoryStream ms = null;
      try {
        ms = new MemoryStream(Convert.FromBase64String(Value));
        img = Image.FromStream(ms);
      } catch (Exception exc) {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
      } finally {
        if (ms != null) {
          ms.Close();
        }
      }

      return img;
    }

    /// <summary>
    /// Gives the Base64 form of Icon in the image's own raw format. It gives an empty string when
    /// Icon is null or saving fails, so the image element is then written empty.
    /// </summary>
    protected String ConvertImageToString(){
      String strImage = "";
      Image image = this.Icon;

      if (image == null) {
        return strImage;
      }
      
      MemoryStream ms = null;
      BinaryReader br = null;
      try {
        ms = new MemoryStream(1024);
        image.Save(ms, image.RawFormat);
        // Rewinds after Save so the reader starts at the first byte; ms.Length bytes are then the
        // whole encoded image.
        ms.Seek(0L, SeekOrigin.Begin);
        br = new BinaryReader(ms);
        strImage = Convert.ToBase64String(br.ReadBytes((int)ms.Length));
      } catch (Exception exc) {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
      } finally {
        if (ms != null) {
          ms.Close();
        }
        if (br != null) {
          br.Close();
        }
      }

      return strImage;
    }
    #endregion

    #region Events
    public event EventHandler TestStarted;
    public event EventHandler<TestProgressEventArgs> TestProgress;
    public event EventHandler<TestFinishedEventArgs> TestFinished;
    #endregion

    #region Public Properties
    public virtual Image Icon {
      get {
        return null;
      }
    }

    public virtual TestResult Result {
      get {
        return m_Result;
      }
      protected set {
        m_Result = value;
      }
    }

    public virtual String ResultDescription {
      get {
        return m_strResultDescription;
      }
      protected set {
        m_strResultDescription = value;
      }
    }
    #endregion

    #region IXmlSerializable Members
    public virtual XmlSchema GetSchema() {
      return null;
    }

    public virtual void ReadXml(XmlReader reader) {
    }

    /// <summary>
    /// The result child holds the resource text from TestResult.ToString, while resultCode holds
    /// the numeric enum value; TestResultWrapper.ReadXml prefers the number when reading back.
    /// </summary>
    public virtual void WriteXml(XmlWriter writer) {
      writer.WriteStartElement("test");
      writer.WriteAttributeString("name", this.Name);
      writer.WriteElementString("description", this.Description);
      writer.WriteElementString("result", this.Result.ToString());
      writer.WriteElementString("message", this.ResultDescription);
      writer.WriteStartElement("resultCode");
      writer.WriteValue((int)this.Result.Result);
      writer.WriteEndElement();
      writer.WriteElementString("image", this.ConvertImageToString());
      writer.WriteEndElement();
    }
    #endregion

    #region IDisposable implementation
    ~BaseTest() {
      this.Dispose(false);
    }

    public void Dispose() {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once, and later calls stop at the flag. Removal from the manager happens only on an
    /// explicit Dispose, not from the finalizer, where other managed objects may already be
    /// finalized.
    /// </summary>
    protected virtual void Dispose(bool Disposing) {
      if (this.m_bAlreadyDisposed) return;
      if (Disposing) {
        SystemPerformanceTestManager.Instance.Remove(this);
      }
      this.m_bAlreadyDisposed = true;
    }
    #endregion
  }
}
