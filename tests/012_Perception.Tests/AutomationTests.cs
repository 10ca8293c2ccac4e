using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using Perception.Interfaces;
using Perception.Processing;
using Perception.Scripting;
using Perception.Serialization;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// Automation: the recording automated processing runs its action list (here "run external
    /// program" actions as a workbench stores them), reports its state, and its list is kept with
    /// the workbench.
    /// </summary>
    public sealed class AutomationTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Perception.Tests.Automation." + Guid.NewGuid().ToString("N"));
        private readonly ActionList m_List = ActionListManager.Instance.RecordingAutomatedProcessingActions;

        public AutomationTests()
        {
            Directory.CreateDirectory(m_Folder);
            m_List.Actions.Clear();
        }

        public void Dispose()
        {
            m_List.Actions.Clear();
            m_List.Enabled = false;
            AutomationProcess.Instance.UpdateState();
            Directory.Delete(m_Folder, true);
        }

        private static IScriptAction RunProgram(string file, string arguments)
        {
            var info = new SerializationInfo(typeof(RunExternalProgramScriptAction), new FormatterConverter());
            info.AddValue("Filename", file);
            info.AddValue("Arguments", arguments);
            info.AddValue("Mode", (int)ProcessWindowStyle.Hidden);
            info.AddValue("Wait", true);
            return new RunExternalProgramScriptAction(info, new StreamingContext());
        }

        [Fact]
        public void RecordingProcessing_RunsItsActionsInOrder_AndAFailureSetsTheErrorState()
        {
            string output = Path.Combine(m_Folder, "out.txt");
            m_List.Enabled = true;
            m_List.StartMoment = RecordingStartMoment.AfterRecordingStarted;
            m_List.Actions.Add(RunProgram("/bin/sh", "-c \"echo one >> '" + output + "'\""));
            m_List.Actions.Add(RunProgram("/bin/sh", "-c \"echo two >> '" + output + "'\""));
            AutomationProcess.Instance.UpdateState();
            Assert.True(AutomationProcess.IsRecordingAutomatedProcessingEnabled());
            Assert.Equal(RecordingStartMoment.AfterRecordingStarted, AutomationProcess.RecordingAutomatedProcessingStartMoment());
            Assert.Equal(AutomationProcessState.WAITING, AutomationProcess.Instance.State);

            Assert.Equal(ScriptActionResult.Success, AutomationProcess.StartRecordingAutomatedProcessing(null));
            Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(output));
            Assert.Equal(AutomationProcessState.WAITING, AutomationProcess.Instance.State);

            // A program that can't be started: the run goes on, ends with Error and shows the error state.
            m_List.Actions.Insert(0, RunProgram(Path.Combine(m_Folder, "missing"), string.Empty));
            Assert.Equal(ScriptActionResult.Error, AutomationProcess.StartRecordingAutomatedProcessing(null));
            Assert.Equal(new[] { "one", "two", "one", "two" }, File.ReadAllLines(output));
            Assert.Equal(AutomationProcessState.ERROR, AutomationProcess.Instance.State);
        }

        [Fact]
        public void ActionLists_AreKeptWithTheWorkbench()
        {
            m_List.Enabled = true;
            m_List.StartMoment = RecordingStartMoment.AfterRecordingCompleted;
            m_List.Actions.Add(RunProgram("/bin/true", "x"));
            var formatter = new XmlFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, ActionListManager.Instance);

            m_List.Enabled = false;
            m_List.Actions.Clear();
            stream.Position = 0;
            formatter.Deserialize(stream);

            Assert.True(m_List.Enabled);
            Assert.Equal(RecordingStartMoment.AfterRecordingCompleted, m_List.StartMoment);
            Assert.IsType<RunExternalProgramScriptAction>(Assert.Single(m_List.Actions));
        }
    }
}
