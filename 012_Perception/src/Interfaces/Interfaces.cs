/*
 * Declares the contract for a system performance test: an XML-serializable item with an icon,
 * name, description, result and result text, and events for start, progress and finish. It also
 * declares a generic interface that binds a component to a DXperience object of type T and then
 * initializes it and sets up its workbook.
 */
using Perception.DXperience;
using System;
using System.Drawing;
using System.Windows.Forms;
namespace Perception.Interfaces
{
    /// <summary>
    /// Through IXmlSerializable, implementers must also provide GetSchema, ReadXml and WriteXml.
    /// </summary>
    interface ISystemPerformanceTest : System.Xml.Serialization.IXmlSerializable
    {
        #region Properties

        Image Icon { get; }

        string Name { get; }

        string Description { get; }

        SystemPerformanceTests.Enumerations.TestResult Result { get; }

        string ResultDescription { get; }

        #endregion

        #region Events

        event EventHandler TestStarted;
        event EventHandler<SystemPerformanceTests.CustomEventArgs.TestProgressEventArgs> TestProgress;
        event EventHandler<SystemPerformanceTests.CustomEventArgs.TestFinishedEventArgs> TestFinished;

        #endregion

        #region Methods

        void Execute();

        #endregion
    }
}
namespace Perception.DXperience
{
    interface IDXperienceComponent<T>
    {
        void SetDXperience(T DXperienceComponent);

        /// <summary>
        /// The flag tells the implementer whether initialization runs as part of deserialization.
        /// </summary>
        void Init(bool deserializing);

        void SetupWorkbook();
    }
}
