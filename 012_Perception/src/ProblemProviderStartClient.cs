/*
 * Before an acquisition start, gathers the IDs of the acquisition system's aggregate problems,
 * leaving out null entries and the parse-warning kind, and answers Message with them as details.
 * With no system or nothing gathered, it answers Continue with empty details.
 */
using System.Text;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.Sheets;

namespace Perception
{
    /// <summary>
    /// Asked before each acquisition start (StartManager): a failed real-time formula database
    /// among the acquisition system's problems stops the start and says so; warnings let it go on.
    /// </summary>
    internal class ProblemProviderStartClient : IStartClient
    {
        private readonly GlobalManager m_Program;

        public ProblemProviderStartClient(GlobalManager program)
        {
            m_Program = program;
        }

        public StartCondition PreStart(IWin32Window WindowHandle, out string StartConditionDetails)
        {
            StartConditionDetails = string.Empty;
            // Read at each call rather than kept from construction, so the current acquisition
            // system is the one asked.
            IProblemProvider provider = m_Program.AcquisitionSystem;
            if (provider == null)
            {
                return StartCondition.Continue;
            }

            StringBuilder details = new StringBuilder();
            for (int index = 0; index < provider.AggregateProblemCount; index++)
            {
                IProblem problem = provider.AggregateProblem(index);
                if (problem != null && problem.ID != ProblemType.RtFdbFailed_ParseWorning)
                {
                    details.AppendLine(problem.ID.ToString());
                }
            }

            if (details.Length == 0)
            {
                return StartCondition.Continue;
            }

            // The provider name and a colon come first, then one ID per line, so two problems give
            // three lines.
            StartConditionDetails = provider.Name + ":" + System.Environment.NewLine + details;
            return StartCondition.Message;
        }
    }
}
