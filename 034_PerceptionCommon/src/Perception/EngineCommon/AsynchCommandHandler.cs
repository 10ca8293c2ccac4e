namespace Perception.EngineCommon
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Perception.Common;
    using Perception.ILO.Engine;

    /// <summary>
    /// Runs, pauses (previews) and stops the acquisition of a group for a window: Run goes through the
    /// StartManager, which asks the sheets, refuses while the start is blocked and tells the user why;
    /// Pause and Stop go to the group at once. The engine's commands run on
    /// and are released when the handler is disposed.
    /// </summary>
    public class AsynchCommandHandler : IDisposable
    {
        private readonly IWin32Window m_Owner;
        private readonly CtrlGroup m_Group;
        private readonly List<CtrlAsyncCommand> m_Commands = new List<CtrlAsyncCommand>();
        private bool m_bDisposed;

        public AsynchCommandHandler(IWin32Window owner, CtrlGroup group)
        {
            m_Owner = owner;
            m_Group = group;
        }

        public void Run()
        {
            string errorInfo;
            CtrlAsyncCommand command;
            if (StartManager.Instance.Start(m_Owner, m_Group, out errorInfo, out command))
            {
                Keep(command);
            }
        }

        public void Pause()
        {
            Keep(Group.Pause());
        }

        public void Stop()
        {
            Keep(Group.Stop());
        }

        public void Dispose()
        {
            if (m_bDisposed)
            {
                return;
            }
            m_bDisposed = true;
            lock (m_Commands)
            {
                foreach (CtrlAsyncCommand command in m_Commands)
                {
                    command.Dispose();
                }
                m_Commands.Clear();
            }
        }

        private CtrlGroup Group
        {
            get { return m_Group ?? EngineHelper.Groups.GroupAll; }
        }

        private void Keep(CtrlAsyncCommand command)
        {
            if (command == null)
            {
                return;
            }
            lock (m_Commands)
            {
                m_Commands.Add(command);
            }
        }
    }
}
