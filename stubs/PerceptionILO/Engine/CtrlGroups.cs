// Stand-in for the acquisition engine (Perception.ILO): the groups of the acquisition system: the group of all
// recorders (GroupAll) and one timebase group per connected mainframe (the enumeration and the 1-based index
// cover these, not GroupAll).
using System.Linq;

namespace Perception.ILO.Engine
{
    public class CtrlGroups : EngineCollection<CtrlGroup>
    {
        public delegate void GroupAddedDelegate(object sender, CtrlGroup Group);
        public delegate void GroupRemovedDelegate(object sender, CtrlGroup Group);

        public event GroupAddedDelegate GroupAdded;
        public event GroupRemovedDelegate GroupRemoved;

        readonly CtrlAcquisitionSystem m_System;

        internal CtrlGroups(CtrlAcquisitionSystem system)
        {
            m_System = system;
            GroupAll = new CtrlGroup(system, "GroupAll", true);
        }

        public CtrlGroup GroupAll { get; }

        /// <summary>Puts a recorder into its mainframe's timebase group (created when needed) and into GroupAll.</summary>
        public void AddRecorderToGroup(CtrlRecorder Recorder)
        {
            if (Recorder == null || Recorder.IsDisposed)
                return;
            GroupAll.AddRecorder(Recorder);
            if (Recorder.Group != null)
                return;
            string name = Recorder.MainFrame.Name;
            var group = this.FirstOrDefault(g => g.Name == name);
            if (group == null)
            {
                group = new CtrlGroup(m_System, name, false);
                if (Add(group))
                    GroupAdded?.Invoke(this, group);
            }
            group.AddRecorder(Recorder);
            Recorder.Group = group;
        }

        /// <summary>Takes a recorder out of every group; an emptied timebase group is removed.</summary>
        internal void RemoveRecorder(CtrlRecorder recorder)
        {
            var group = recorder.Group;
            recorder.Group = null;
            if (group != null)
            {
                group.RemoveRecorder(recorder);
                if (group.Recorders.Count == 0)
                    RemoveGroup(group);
            }
            GroupAll.RemoveRecorder(recorder);
        }

        /// <summary>Raises the state events of all groups and updates the system's acquisition state.</summary>
        internal void FireStateChanged()
        {
            GroupAll.FireStateChanged();
            foreach (var group in this)
                group.FireStateChanged();
            m_System.UpdateState();
        }

        internal void RemoveGroup(CtrlGroup group)
        {
            if (!Remove(group))
                return;
            foreach (CtrlRecorder recorder in group.Recorders)
            {
                group.RemoveRecorder(recorder);
                recorder.Group = null;
            }
            GroupRemoved?.Invoke(this, group);
        }
    }
}
