/*
 * Adapts a CtrlGroup's events into simpler ones whose sender is the subscriber rather than the
 * group. Only a change of the Name property passes through. Recorder additions and removals are
 * wrapped in GroupRecorderEventArgs, and every channel enable change collapses into a bare
 * ChannelAddedOrRemoved. Dispose detaches all four handlers, after which the group no longer keeps
 * the subscriber alive.
 */
namespace Perception.EngineCommon.EventSubscribers
{
    using System;
    using System.ComponentModel;
    using Perception.EngineCommon.EventSubscribers.Delegates;
    using Perception.EngineCommon.EventSubscribers.EventArgs;
    using Perception.ILO.Engine;

    /// <summary>
    /// Listens to one acquisition group and re-raises its name change, its recorders joining and
    /// leaving and its channels being switched on or off, until disposed.
    /// </summary>
    public class CtrlGroupEventSubscriber : IDisposable
    {
        private CtrlGroup m_Group;

        public CtrlGroupEventSubscriber(CtrlGroup group)
        {
            m_Group = group;
            if (m_Group != null)
            {
                m_Group.PropertyChanged += Group_PropertyChanged;
                m_Group.RecorderAdded += Group_RecorderAdded;
                m_Group.RecorderRemoved += Group_RecorderRemoved;
                m_Group.ChannelEnabledChanged += Group_ChannelEnabledChanged;
            }
        }

        public event EngineComponentNameChangedEventHandler NameChanged;

        public event GroupRecorderEventHandler RecorderAdded;

        public event GroupRecorderEventHandler RecorderRemoved;

        public event EventHandler ChannelAddedOrRemoved;

        /// <summary>
        /// The group listened to; null once disposed.
        /// </summary>
        public CtrlGroup Component
        {
            get { return m_Group; }
        }

        public void Dispose()
        {
            // The field is cleared before unsubscribing, so a second Dispose finds null and does
            // nothing.
            CtrlGroup group = m_Group;
            m_Group = null;
            if (group != null)
            {
                group.PropertyChanged -= Group_PropertyChanged;
                group.RecorderAdded -= Group_RecorderAdded;
                group.RecorderRemoved -= Group_RecorderRemoved;
                group.ChannelEnabledChanged -= Group_ChannelEnabledChanged;
            }
        }

        private void Group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EngineComponentNameChangedEventHandler handler = NameChanged;
            // Other property changes are ignored. The name is read from the sender cast to
            // CtrlGroup, so the event must come from a group.
            if (e.PropertyName == "Name" && handler != null)
            {
                handler(this, new EngineComponentNameChangedEventArgs(((CtrlGroup)sender).Name));
            }
        }

        private void Group_RecorderAdded(object sender, CtrlRecorder recorder)
        {
            GroupRecorderEventHandler handler = RecorderAdded;
            if (handler != null)
            {
                handler(this, new GroupRecorderEventArgs(recorder));
            }
        }

        private void Group_RecorderRemoved(object sender, CtrlRecorder recorder)
        {
            GroupRecorderEventHandler handler = RecorderRemoved;
            if (handler != null)
            {
                handler(this, new GroupRecorderEventArgs(recorder));
            }
        }

        /// <summary>
        /// The old and new storage and sampling flags and the signal conditioner mode are all
        /// dropped; handlers only learn that something changed and must re-read the group.
        /// </summary>
        private void Group_ChannelEnabledChanged(object sender, CtrlChannel channel, CtrlChannelSignalConditionerMode mode, bool storageEnabledOld, bool storageEnabledNew, bool samplingEnabledOld, bool samplingEnabledNew)
        {
            EventHandler handler = ChannelAddedOrRemoved;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }
    }
}
