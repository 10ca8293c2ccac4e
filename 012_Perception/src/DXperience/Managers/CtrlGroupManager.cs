/*
 * Tracks the acquisition system's control groups by keeping one CtrlGroupEventSubscriber wrapper
 * per group and re-raising the wrappers' name, recorder and channel events as its own events. The
 * constructor takes the global Groups collection, subscribes to its add and remove notifications,
 * and then wraps GroupAll plus every group already in the collection. The add and remove
 * notifications create or tear down a wrapper under m_Lock, then raise GroupAdded or GroupRemoved
 * outside the lock. Only Dispose() detaches from the collection and from the wrappers; the
 * finalizer path just clears fields.
 */
namespace Perception.DXperience.Managers
{
    using System;
    using System.Collections.Generic;
    using EngineCommon;
    using EngineCommon.EventSubscribers;
    using EngineCommon.EventSubscribers.Delegates;
    using EngineCommon.EventSubscribers.EventArgs;
    using ILO;
    using ILO.Engine;

    internal class CtrlGroupManager : IDisposable
    {
        #region FIELDS

        //-------------------------------------------------------------
        private bool m_bIsDisposed;
        /// <summary>
        /// True only while Dispose(bool) is running, and exposed through the Disposing property.
        /// </summary>
        private bool m_bDisposing;

        //-------------------------------------------------------------
        private CtrlGroups m_CtrlGroups;
        /// <summary>
        /// One wrapper per tracked group, with the GroupAll wrapper first. It is guarded by m_Lock
        /// and set to null by Dispose, after which newly added groups are no longer stored.
        /// </summary>
        private List<CtrlGroupEventSubscriber> m_lstGroups;

        //-------------------------------------------------------------
        private object m_Lock = new object();

        #endregion // FIELDS

        #region EVENTS

        /// <summary>
        /// Raised synchronously on the thread that delivered the collection's notification, after
        /// the wrapper has been stored and outside m_Lock.
        /// </summary>
        public event EventHandler<GenericEventArgs<CtrlGroup>> GroupAdded;
        private void FireGroupAdded(CtrlGroup Group)
        {
            GroupAdded?.Invoke(this, new GenericEventArgs<CtrlGroup>(Group));
        }

        /// <summary>
        /// Raised for every removal notification, even when no stored wrapper matched the group.
        /// </summary>
        public event EventHandler<GenericEventArgs<CtrlGroup>> GroupRemoved;
        private void FireGroupRemoved(CtrlGroup Group)
        {
            GroupRemoved?.Invoke(this, new GenericEventArgs<CtrlGroup>(Group));
        }

        /// <summary>
        /// The event argument is the wrapper's Component, not the name-change details the wrapper
        /// reported.
        /// </summary>
        public event EventHandler<GenericEventArgs<CtrlGroup>> GroupNameChanged;
        private void FireGroupNameChanged(CtrlGroup Group)
        {
            GroupNameChanged?.Invoke(this, new GenericEventArgs<CtrlGroup>(Group));
        }

        public event EventHandler<GenericEventArgs<CtrlRecorder>> RecorderAdded;
        private void FireRecorderAdded(CtrlRecorder Recorder)
        {
            RecorderAdded?.Invoke(this, new GenericEventArgs<CtrlRecorder>(Recorder));
        }

        public event EventHandler<GenericEventArgs<CtrlRecorder>> RecorderRemoved;
        private void FireRecorderRemoved(CtrlRecorder Recorder)
        {
            RecorderRemoved?.Invoke(this, new GenericEventArgs<CtrlRecorder>(Recorder));
        }

        /// <summary>
        /// Carries no detail about which group or channel changed.
        /// </summary>
        public event EventHandler ChannelAddedOrRemoved;
        private void FireChannelAddedOrRemoved()
        {
            ChannelAddedOrRemoved?.Invoke(this, EventArgs.Empty);
        }

        #endregion // EVENTS

        #region PUBLIC

        public CtrlGroupManager()
        {
            // The collection is captured once. Dispose detaches from this same reference before
            // setting it to null.
            m_CtrlGroups = Perception.GlobalManager.Instance.AcquisitionSystem.Groups;

            // I do not add or remove the default "All Cards" group into or from
            // this collection later. We don't need this.
            m_CtrlGroups.GroupAdded += new CtrlGroups.GroupAddedDelegate(CtrlGroups_GroupAdded);
            m_CtrlGroups.GroupRemoved += new CtrlGroups.GroupRemovedDelegate(CtrlGroups_GroupRemoved);

            // The list exists before AddAllExistingGroups runs, so that method appends to it
            // rather than creating its own.
            m_lstGroups = new List<CtrlGroupEventSubscriber>(5); // 5 == Initial buffer size

            // After this call the list holds GroupAll's wrapper followed by one wrapper per
            // enumerated group.
            AddAllExistingGroups();
        }

        /// <summary>
        /// Finalizes an instance of the CtrlGroupManager class.
        /// </summary>
        ~CtrlGroupManager()
        {
            // The finalizer path skips the disposing block, so no handlers are removed and no
            // wrappers are disposed from here.
            Dispose(false); ;
        }

        public void Dispose()
        {
            Dispose(true);
            // After a full Dispose the finalizer is suppressed. Even if it ran, Dispose(false)
            // would return at the m_bIsDisposed check.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call returns immediately, so teardown runs at most once.
            if (m_bIsDisposed) return;

            m_bDisposing = true;

            if (disposing)
            {
                if (m_CtrlGroups != null)
                {
                    // Removing through a freshly built delegate works because delegate equality
                    // compares target and method, not instance.
                    m_CtrlGroups.GroupAdded -= new CtrlGroups.GroupAddedDelegate(CtrlGroups_GroupAdded);
                    m_CtrlGroups.GroupRemoved -= new CtrlGroups.GroupRemovedDelegate(CtrlGroups_GroupRemoved);
                }

                // Runs after detaching from the collection, so later add or remove notifications
                // no longer reach this instance.
                RemoveAllSubscribers();
            }

            m_lstGroups = null;
            m_CtrlGroups = null;

            m_bIsDisposed = true;

            m_bDisposing = false;
        }

        #endregion // PUBLIC

        #region PRIVATE

        /// <summary>
        /// Routes four wrapper events to the forwarding handlers. Unhook must remove exactly the
        /// same four, or wrappers would keep calling into this manager.
        /// </summary>
        private void Hook(CtrlGroupEventSubscriber Subscriber)
        {
            if (Subscriber == null) return;

            Subscriber.NameChanged += new EngineComponentNameChangedEventHandler(Subscriber_NameChanged);
            Subscriber.RecorderAdded += new GroupRecorderEventHandler(Subscriber_RecorderAdded);
            Subscriber.RecorderRemoved += new GroupRecorderEventHandler(Subscriber_RecorderRemoved);
            Subscriber.ChannelAddedOrRemoved += new EventHandler(Subscriber_ChannelAddedOrRemoved);
        }

        private void Unhook(CtrlGroupEventSubscriber Subscriber)
        {
            if (Subscriber == null) return;

            Subscriber.NameChanged -= new EngineComponentNameChangedEventHandler(Subscriber_NameChanged);
            Subscriber.RecorderAdded -= new GroupRecorderEventHandler(Subscriber_RecorderAdded);
            Subscriber.RecorderRemoved -= new GroupRecorderEventHandler(Subscriber_RecorderRemoved);
            Subscriber.ChannelAddedOrRemoved -= new EventHandler(Subscriber_ChannelAddedOrRemoved);
        }

        /// <summary>
        /// The wrapper is hooked before it is stored. GroupAdded fires whether or not the list
        /// still existed to store it.
        /// </summary>
        private void CtrlGroups_GroupAdded(object sender, CtrlGroup Group)
        {
            // Create event subscriber
            CtrlGroupEventSubscriber subscr = new CtrlGroupEventSubscriber(Group);
            Hook(subscr);

            // Add to list of subscribers
            lock (m_Lock)
            {
                if (m_lstGroups != null)
                    m_lstGroups.Add(subscr);
            }

            FireGroupAdded(Group);
        }

        private void CtrlGroups_GroupRemoved(object sender, CtrlGroup Group)
        {
            // Remove from list of subscribers
            lock (m_Lock)
            {
                if (m_lstGroups != null)
                {
                    CtrlGroupEventSubscriber subscr;
                    // The cached count stays valid because the loop breaks right after the one
                    // removal that shortens the list.
                    int count = m_lstGroups.Count;
                    for (int i = 0; i < count; i++)
                    {
                        subscr = m_lstGroups[i];
                        if (subscr != null)
                        {
                            // Only the first wrapper whose Component matches by
                            // EngineHelper.ComObjectsEqual is removed. Any later duplicate stays
                            // in the list.
                            if (EngineHelper.ComObjectsEqual(Group, subscr.Component))
                            {
                                // Unhooking before Dispose stops the wrapper from forwarding
                                // events while it is being torn down.
                                Unhook(subscr);

                                m_lstGroups.Remove(subscr);
                                subscr.Dispose();
                                subscr = null;
                                break;
                            }
                        }
                    }
                }
            }

            // Fires outside the lock so handlers can call back into this manager without
            // contending for m_Lock.
            FireGroupRemoved(Group);
        }

        private void Subscriber_NameChanged(object sender, EngineComponentNameChangedEventArgs e)
        {
            // Only a wrapper sender can supply the group. Any other sender is ignored.
            CtrlGroupEventSubscriber sub = sender as CtrlGroupEventSubscriber;
            if (sub == null) return;

            FireGroupNameChanged(sub.Component);
        }

        private void Subscriber_RecorderAdded(object sender, GroupRecorderEventArgs e)
        {
            // Forwards only the recorder; subscribers are not told which group raised it.
            FireRecorderAdded(e.Recorder);
        }

        private void Subscriber_RecorderRemoved(object sender, GroupRecorderEventArgs e)
        {
            FireRecorderRemoved(e.Recorder);
        }

        private void Subscriber_ChannelAddedOrRemoved(object sender, EventArgs e)
        {
            FireChannelAddedOrRemoved();
        }

        /// <summary>
        /// Builds and hooks all wrappers outside the lock, then appends them in one AddRange under
        /// m_Lock. For example, a collection enumerating two groups yields three entries:
        /// GroupAll's wrapper, then the two groups in enumeration order.
        /// </summary>
        private void AddAllExistingGroups()
        {
            if (m_CtrlGroups == null) return;

            List<CtrlGroupEventSubscriber> lstAdd = new List<CtrlGroupEventSubscriber>(0);

            // Now add the "All Cards" group to the list if there is one...
            CtrlGroupEventSubscriber subAll = new CtrlGroupEventSubscriber(m_CtrlGroups.GroupAll);
            Hook(subAll);

            // At construction the list is empty, so this wrapper lands at index 0.
            lstAdd.Add(subAll);

            // Add all others
            foreach (CtrlGroup group in m_CtrlGroups)
            {
                CtrlGroupEventSubscriber subscr = new CtrlGroupEventSubscriber(group);
                Hook(subscr);
                lstAdd.Add(subscr);
            }

            // Add to the actual list of subscribers
            lock (m_Lock)
            {
                // Recreates the list if it has been set to null, so the AddRange never runs
                // against a null list.
                if (m_lstGroups == null)
                    m_lstGroups = new List<CtrlGroupEventSubscriber>(5);

                m_lstGroups.AddRange(lstAdd);
            }
        }

        /// <summary>
        /// Copies and clears the list under m_Lock, then unhooks and disposes each wrapper outside
        /// the lock. Wrapper disposal therefore never runs while m_Lock is held, and concurrent
        /// handlers see an already empty list.
        /// </summary>
        private void RemoveAllSubscribers()
        {
            List<CtrlGroupEventSubscriber> lstRemove;

            // Get the list first while in the lock
            lock (m_Lock)
            {
                // A null list means there is nothing left to release, so the method returns
                // immediately.
                if (m_lstGroups == null) return;
                lstRemove = new List<CtrlGroupEventSubscriber>(m_lstGroups);
                m_lstGroups.Clear();
            }

            // Now outside the lock do the removal
            if (lstRemove != null && lstRemove.Count > 0)
            {
                for (int i = 0; i < lstRemove.Count; i++)
                {
                    CtrlGroupEventSubscriber sub = lstRemove[i];
                    if (sub != null)
                    {
                        Unhook(sub);
                        sub.Dispose();
                        sub = null;
                    }
                }
                lstRemove.Clear();
            }
        }

        #endregion // PRIVATE

        #region PROPERTIES

        public bool IsDisposed
        {
            get { return m_bIsDisposed; }
        }

        /// <summary>
        /// True only during Dispose(bool); it returns to false once teardown finishes.
        /// </summary>
        public bool Disposing
        {
            get { return m_bDisposing; }
        }

        #endregion // PROPERTIES
    }
}
