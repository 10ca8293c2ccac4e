/*
 * Rebuilds a test from one serialized test element so that stored results can be listed without
 * running anything. ReadXml fills the name, description, message, result and icon from the XML
 * that BaseTest.WriteXml writes, and Execute does nothing.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Drawing;
using System.Globalization;

using Perception.SystemPerformanceTests.Enumerations;

namespace Perception.SystemPerformanceTests.Base {
  class TestResultWrapper : BaseTest {
    
    private Image m_Icon;
    private string m_strName;
    private string m_strDescription;

    #region constructor
    /// <summary>
    /// Internal; SystemPerformanceTestManager.ReadXml creates one for each test element it finds.
    /// </summary>
    internal TestResultWrapper() {
    }
    #endregion

    #region IXmlSerializable Members
    public override void ReadXml(XmlReader reader) {
      // The caller leaves the reader on the test element, so its name attribute must be read
      // before the loop moves past it.
      this.m_strName = reader["name"];

      String strCurrentElement = null;
      bool bHasResultCode = false;
      // Each text node goes to the last element opened. Elements not listed are ignored. The
      // numeric resultCode takes precedence over the result text.
      while (reader.Read()) {
        if (reader.NodeType == XmlNodeType.Element) {
          strCurrentElement = reader.Name;
        } else if (reader.NodeType == XmlNodeType.Text) {
          switch (strCurrentElement) {
            case "description":
              this.m_strDescription = reader.Value;
              break;
            case "message":
              this.ResultDescription = reader.Value;
              break;
            case "result":
              if (!bHasResultCode) {
                this.Result = new TestResult(this.ConvertResult(reader.Value));
              }
              break;
            case "resultCode":
              this.Result = new TestResult((TestResults)int.Parse(reader.Value, CultureInfo.InvariantCulture));
              bHasResultCode = true;
              break;
            case "image":
              // Empty or undecodable Base64 leaves the icon null.
              this.m_Icon = ConvertImage(reader.Value);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Matches an enum member name exactly. Any other text, such as a localized string from
    /// TestResult.ToString, yields Succeeded; that is why a later resultCode overrides it.
    /// </summary>
    private TestResults ConvertResult(string Value) {
      if (!Enum.IsDefined(typeof(TestResults), Value)) {
        return TestResults.Succeeded;
      }

      return (TestResults)Enum.Parse(typeof(TestResults), Value);
    }

    private Image ConvertImage(string Value) {
      return base.ConvertStringToImage(Value);
    }
    #endregion

    #region Overriden Properties
    public override Image Icon {
      get {
        return this.m_Icon;
      }
    }

    public override String Name {
      get { return m_strName; }
    }

    public override String Description {
      get { return m_strDescription; }
    }
    #endregion

    #region Overriden methods
    public override void Execute() {
    }
    #endregion
  }
}
