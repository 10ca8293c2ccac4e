/*
 * Tracks connected mainframes by keeping one CtrlMainframeEventSubscriber wrapper per mainframe
 * and re-raising connect, disconnect and name-change events. The constructor takes the global
 * MainFrames collection, subscribes to its connect and disconnect notifications, and wraps every
 * mainframe already present. Connect and disconnect notifications add or remove a wrapper under
 * m_Lock before the matching event fires outside the lock. Dispose detaches from the collection,
 * releases all wrappers and sets the list to null under the lock, so a late connect notification
 * is discarded instead of stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.EngineCommon;
using Perception.EngineCommon.EventSubscribers;
using Perception.ILO;
using Perception.ILO.Engine;

namespace Perception.DXperience.Managers
{
    internal class CtrlMainframeManager : IDisposable
    {
        #region FIELDS

        //-------------------------------------------------------------
        private bool m_bIsDisposed;
        /// <summary>
        /// True only while Dispose(bool) runs; readable through Disposing.
        /// </summary>
        private bool m_bDisposing;

        //-------------------------------------------------------------
        private CtrlMainFrames m_CtrlMainFrames;
        /// <summary>
        /// Wrappers for the tracked mainframes, guarded by m_Lock. It is null after Dispose, which
        /// tells the connect handler to discard new wrappers.
        /// </summary>
        private List<CtrlMainframeEventSubscriber> m_lstMainframes;

        //-------------------------------------------------------------
        private object m_Lock = new object();

        #endregion // FIELDS

        #region EVENTS

        /// <summary>
        /// Raised only when the new wrapper was actually stored.
        /// </summary>
        public event EventHandler<GenericEventArgs<CtrlMainFrame>> MainFrameConnected;
        private void FireMainframeConnected(CtrlMainFrame Mainframe)
        {
            MainFrameConnected?.Invoke(this, new GenericEventArgs<CtrlMainFrame>(Mainframe));
        }

        /// <summary>
        /// Raised for every disconnect notification, including ones for which no wrapper matched or
        /// after the list is gone.
        /// </summary>
        public event EventHandler<GenericEventArgs<CtrlMainFrame>> MainFrameDisconnected;
        private void FireMainframeDisconnected(CtrlMainFrame Mainframe)
        {
            MainFrameDisconnected?.Invoke(this, new GenericEventArgs<CtrlMainFrame>(Mainframe));
        }

        /// <summary>
        /// The argument is the wrapper's Component; the wrapper's name-change details are not
        /// passed on.
        /// </summary>
        public event EventHandler<GenericEventArgs<CtrlMainFrame>> NameChanged;
        private void FireNameChanged(CtrlMainFrame Mainframe)
        {
            NameChanged?.Invoke(this, new GenericEventArgs<CtrlMainFrame>(Mainframe));
        }

        #endregion // EVENTS

        #region PUBLIC

        public CtrlMainframeManager()
        {
            // The collection is captured once, and Dispose later detaches from this same
            // reference.
            m_CtrlMainFrames = GlobalManager.Instance.AcquisitionSystem.MainFrames;

            m_CtrlMainFrames.MainFrameConnected += new CtrlMainFrames.MainFrameConnectedDelegate(CtrlMainFrames_MainFrameConnected);
            m_CtrlMainFrames.MainFrameDisconnected += new CtrlMainFrames.MainFrameDisconnectedDelegate(CtrlMainFrames_MainFrameDisconnected);

            m_lstMainframes = new List<CtrlMainframeEventSubscriber>(5); // 5 == Initial buffer size

            // Wraps every mainframe currently in the collection. Unlike the group manager, no
            // extra entry is added here.
            AddAllExistingMainframes();
        }

        /// <summary>
        /// Finalizes an instance of the CtrlMainframeManager class.
        /// </summary>
        ~CtrlMainframeManager()
        {
            // Finalizer path: no unhooking or wrapper disposal, only field clearing and the
            // disposed flag.
            Dispose(false); ;
        }

        public void Dispose()
        {
            Dispose(true);
            // Prevents the finalizer from running once managed teardown has completed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return here, so teardown happens once.
            if (m_bIsDisposed) return;

            m_bDisposing = true;

            if (disposing)
            {
                if (m_CtrlMainFrames != null)
                {
                    m_CtrlMainFrames.MainFrameConnected -= new CtrlMainFrames.MainFrameConnectedDelegate(CtrlMainFrames_MainFrameConnected);
                    m_CtrlMainFrames.MainFrameDisconnected -= new CtrlMainFrames.MainFrameDisconnectedDelegate(CtrlMainFrames_MainFrameDisconnected);
                }

                // Runs after detaching from the collection, so no further wrappers are created by
                // connect notifications.
                RemoveAllSubscribers();
            }

            // Clearing under m_Lock means a connect handler either stores its wrapper before this
            // point, to be released by RemoveAllSubscribers, or sees null and disposes its own
            // wrapper.
            lock (m_Lock)
            {
                m_lstMainframes = null;
            }
            m_CtrlMainFrames = null;

            m_bIsDisposed = true;

            m_bDisposing = false;
        }

        #endregion // PUBLIC

        #region PRIVATE

        /// <summary>
        /// Only NameChanged is forwarded for mainframes. Unhook must remove the same handler.
        /// </summary>
        private void Hook(CtrlMainframeEventSubscriber Subscriber)
        {
            if (Subscriber == null) return;

            Subscriber.NameChanged += new EngineCommon.EventSubscribers.Delegates.EngineComponentNameChangedEventHandler(Subscriber_NameChanged);
        }

        private void Unhook(CtrlMainframeEventSubscriber Subscriber)
        {
            if (Subscriber == null) return;

            Subscriber.NameChanged -= new EngineCommon.EventSubscribers.Delegates.EngineComponentNameChangedEventHandler(Subscriber_NameChanged);
        }

        private void CtrlMainFrames_MainFrameConnected(object sender, CtrlMainFrame MainFrame)
        {
            // Create event subscriber
            CtrlMainframeEventSubscriber subscr = new CtrlMainframeEventSubscriber(MainFrame);
            // The wrapper is hooked before it is stored, so a rejected wrapper must be unhooked
            // again below.
            Hook(subscr);

            // Add to list of subscribers
            bool bAdded = false;
            lock (m_Lock)
            {
                if (m_lstMainframes != null)
                {
                    m_lstMainframes.Add(subscr);
                    bAdded = true;
                }
            }

            // The list was already gone, so the wrapper is released here and no connect event is
            // raised.
            if (!bAdded)
            {
                Unhook(subscr);
                subscr.Dispose();
                return;
            }

            FireMainframeConnected(MainFrame);
        }

        private void CtrlMainFrames_MainFrameDisconnected(object sender, CtrlMainFrame MainFrame)
        {
            // Remove from list of subscribers
            lock (m_Lock)
            {
                CtrlMainframeEventSubscriber subscr;
                // A null list gives a count of 0, so the loop is skipped and only the disconnect
                // event fires.
                int count = m_lstMainframes != null ? m_lstMainframes.Count : 0;
                for (int i = 0; i < count; i++)
                {
                    subscr = m_lstMainframes[i];
                    if (subscr != null)
                    {
                        // Only the first wrapper that matches by EngineHelper.ComObjectsEqual is
                        // removed. Breaking right after Remove keeps the cached count from
                        // indexing past the shortened list.
                        if (EngineHelper.ComObjectsEqual(MainFrame, subscr.Component))
                        {
                            Unhook(subscr);

                            m_lstMainframes.Remove(subscr);
                            subscr.Dispose();
                            subscr = null;
                            break;
                        }
                    }
                }
            }

            FireMainframeDisconnected(MainFrame);
        }

        private void Subscriber_NameChanged(object sender, EngineCommon.EventSubscribers.EventArgs.EngineComponentNameChangedEventArgs e)
        {
            // Only a wrapper sender can supply the mainframe; any other sender is ignored.
            CtrlMainframeEventSubscriber sub = sender as CtrlMainframeEventSubscriber;
            if (sub == null) return;

            FireNameChanged(sub.Component);
        }

        /// <summary>
        /// Builds and hooks wrappers outside the lock, then appends them in one AddRange under
        /// m_Lock. For example, three enumerated mainframes give three entries in enumeration
        /// order.
        /// </summary>
        private void AddAllExistingMainframes()
        {
            if (m_CtrlMainFrames == null) return;

            List<CtrlMainframeEventSubscriber> lstAdd = new List<CtrlMainframeEventSubscriber>(0);

            // Add all others
            foreach (CtrlMainFrame mainframe in m_CtrlMainFrames)
            {
                CtrlMainframeEventSubscriber subscr = new CtrlMainframeEventSubscriber(mainframe);
                Hook(subscr);
                lstAdd.Add(subscr);
            }

            // Add to the actual list of subscribers
            lock (m_Lock)
            {
                // Recreates the list if it has been set to null, so AddRange never runs against
                // null.
                if (m_lstMainframes == null)
                    m_lstMainframes = new List<CtrlMainframeEventSubscriber>(5);

                m_lstMainframes.AddRange(lstAdd);
            }
        }

        /// <summary>
        /// Snapshots and clears the list under m_Lock, then unhooks and disposes each wrapper
        /// outside the lock, so wrapper disposal never runs while the lock is held.
        /// </summary>
        private void RemoveAllSubscribers()
        {
            List<CtrlMainframeEventSubscriber> lstRemove;

            // Get the list first while in the lock
            lock (m_Lock)
            {
                // A null list means everything has already been released.
                if (m_lstMainframes == null) return;
                lstRemove = new List<CtrlMainframeEventSubscriber>(m_lstMainframes);
                m_lstMainframes.Clear();
            }

            // Now outside the lock do the removal
            if (lstRemove != null && lstRemove.Count > 0)
            {
                for (int i = 0; i < lstRemove.Count; i++)
                {
                    CtrlMainframeEventSubscriber sub = lstRemove[i];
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

        public bool Disposing
        {
            get { return m_bDisposing; }
        }

        #endregion // PROPERTIES
    }
}
