using System;
using System.Collections.Generic;
using System.Linq;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Driver.CommonAPI.Tests
{
    /// <summary>The engine hosting the driver: a module the driver does not support is refused through the engine's message.</summary>
    [Collection("Driver")]
    public class EngineDriverTests
    {
        readonly DriverFixture m_Driver;

        public EngineDriverTests(DriverFixture driver)
        {
            m_Driver = driver;
        }

        [Fact]
        public void AnUnsupportedModuleIsRefusedWithTheUnsupportedMainframeMessage()
        {
            var messages = new List<string>();
            CtrlAcquisitionSystem.MessageBoxDelegate handler = (action, caption, message, callback) => messages.Add(action + " " + message[1]);
            string name;
            lock (m_Driver.Events.New)
                name = m_Driver.Events.New.Last(e => e.Key == m_Driver.Xml(6)).Value;
            Assert.True(DriverFixture.WaitFor(() => m_Driver.Engine.Configuration[name] != null, 15));
            CtrlAcquisitionSystem.MessageBoxNeeded += handler;
            try
            {
                CtrlMainFrame mainframe = null;
                Assert.Throws<InvalidOperationException>(() => m_Driver.Engine.Configuration[name].Connect("user", string.Empty, string.Empty, null, ref mainframe));
                Assert.Equal(new[] { MessageBoxAction.UnsupportedMainframe + " " + name }, messages);
                Assert.Null(m_Driver.Engine.MainFrames[name]);
            }
            finally
            {
                CtrlAcquisitionSystem.MessageBoxNeeded -= handler;
            }
        }
    }
}
