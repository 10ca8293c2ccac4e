/*
 * Keeps a shared, reference-counted set of min/max subscriptions keyed by source name. It turns
 * their data-added notifications into one time window per group, once every non-excluded source of
 * that group has reported. The first request for a source creates its subscription through the
 * factory, and later requests reuse it with AddRef. Start hooks each subscription's DataAdded to
 * subscription_DataAdded, which records the sender's latest snapped section in m_SourceTimes. When
 * the overlap of a group's sections reaches the slice length, it is raised through DataAvailable
 * and the covered sections are reset. Stop, ModifySubscriptionLength and Dispose unhook or reset
 * this shared state.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Interfaces;
using Perception.Serialization;
using Perception.Win32;

#endregion

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class SubscriptionManager : ISubscriptionManager, IDisposable
    {
        private ISubscriptionFactory m_Factory;
        private double m_MaxHistory;
        /// <summary>
        /// Slice length handed to the factory and to SetLength; subscription_DataAdded also uses it
        /// as the minimum overlap needed before an event is raised.
        /// </summary>
        private double m_SubscriptionLength;
        private double m_SubscriptionInterval;

        /// <summary>
        /// Raised with the overlapping section and its group name, after the m_SourceTimes lock has
        /// been released.
        /// </summary>
        internal event DataAvailableEventHandler DataAvailable;

        private void OnDataAvailable(Section section, string groupName)
        {
            if (DataAvailable != null)
            {
                DataAvailable(this, section, groupName);
            }
        }

        private Dictionary<string, ISubscriptionBase> m_Subscriptions = new Dictionary<string, ISubscriptionBase>();
        /// <summary>
        /// Source names that stay subscribed but are skipped by GetSourceSections, by
        /// subscription_DataAdded and by the availability check.
        /// </summary>
        private List<string> m_ExcludedSubscriptions = new List<string>();
        /// <summary>
        /// Keyed by the sender object, the subscription instance itself, holding its accumulated
        /// section; subscription_DataAdded holds this lock while AllSubscriptionsAvailable takes
        /// m_Subscriptions, so the nested order is m_SourceTimes then m_Subscriptions.
        /// </summary>
        private Dictionary<object, Section> m_SourceTimes = new Dictionary<object, Section>();

        /// <summary>
        /// Length and interval start at 0.1 and 1.0 until ModifySubscriptionLength replaces them.
        /// </summary>
        public SubscriptionManager(ISubscriptionFactory factory, double maxHistory = 10)
        {
            m_Factory = factory;
            m_SubscriptionLength = 0.1;
            m_SubscriptionInterval = 1.0;
            m_MaxHistory = maxHistory;
        }

        /// <summary>
        /// Dispose suppresses finalization, so reaching this means Dispose was never called; the
        /// assert message reports that, and Dispose(false) still releases subscriptions but skips
        /// Stop.
        /// </summary>
        ~SubscriptionManager()
        {
            percLib32.PERC_ASSERT_FAILURE_MSG("~SubscriptionManager");
            this.Dispose(false);
        }

        #region IDisposable

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_Disposed = false;
        private bool m_Disposing = false;

        private bool IsDisposed
        {
            get { return m_Disposed; }
        }

        private bool IsDisposing
        {
            get { return m_Disposing; }
        }

        /// <summary>
        /// DataAvailable is cleared first so no handler runs during teardown. Stop runs after
        /// RemoveAll, so it sees an empty map and only clears recorded times. It does not throw
        /// because m_Disposed is set only at the end.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_Disposed) return;
            m_Disposing = true;
            DataAvailable = null;

            RemoveAll();

            if (disposing)
            {
                Stop();
            }
            m_Disposed = true;
            m_Disposing = false;
        }

        #endregion

        #region ISubscriptionManager Members

        public double HistoryLength
        {
            get { return m_MaxHistory; }
        }

        public IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName)
        {
            return SubscribeMinMax(sourceName, groupName, false);
        }

        /// <summary>
        /// A source already in the map is returned with AddRef, and the exclude flag is ignored in
        /// that case. If the factory returns null, nothing is stored and InputNotAvailableException
        /// is thrown.
        /// </summary>
        public IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName, bool exclude)
        {
            if (this.IsDisposed) throw new ObjectDisposedException("SubscriptionManager");
            lock (m_Subscriptions)
            {
                var subscription = FindSubscription(sourceName) as IMinMaxSubscription;
                if (subscription != null)
                {
                    subscription.AddRef();
                    return subscription;
                }

                subscription = m_Factory.SubscribeMinMax(sourceName, groupName, m_MaxHistory, m_SubscriptionLength, m_SubscriptionInterval, 1000);

                if (subscription == null)
                {
                    throw new InputNotAvailableException(sourceName);
                }

                m_Subscriptions.Add(sourceName, (ISubscriptionBase)subscription);
                if (exclude)
                {
                    m_ExcludedSubscriptions.Add(sourceName);
                }

                return subscription;
            }
        }

        /// <summary>
        /// The lock is re-entrant, so SubscribeMinMax can call this while already holding
        /// m_Subscriptions; returns null when the source is absent.
        /// </summary>
        private ISubscriptionBase FindSubscription(string sourceName)
        {
            lock (m_Subscriptions)
            {
                if (m_Subscriptions.ContainsKey(sourceName))
                {
                    return m_Subscriptions[sourceName];
                }
            }

            return null;
        }

        /// <summary>
        /// The entry is removed only when Release reports the last reference. The return right
        /// after Remove stops the foreach from continuing over the changed dictionary. The
        /// subscription itself is not stopped or closed here.
        /// </summary>
        public void Unregister(ISubscriptionBase subscription)
        {
            if (this.IsDisposed) throw new ObjectDisposedException("SubscriptionManager");
            if (subscription == null) return;
            lock (m_Subscriptions)
            {
                if (subscription.Release())
                {
                    foreach (var entry in m_Subscriptions)
                    {
                        if (entry.Value == subscription)
                        {
                            m_Subscriptions.Remove(entry.Key);
                            m_ExcludedSubscriptions.Remove(entry.Key);
                            return;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Gives one section list per non-excluded subscription in dictionary order, with no source
        /// names attached.
        /// </summary>
        public List<List<Section>> GetSourceSections(Section timespan)
        {
            var allSourceSections = new List<List<Section>>();
            lock(m_Subscriptions)
            {
                foreach (var entry in m_Subscriptions)
                {
                    if (m_ExcludedSubscriptions.Contains(entry.Key)) continue;
                    var sourceSections = entry.Value.Sections(timespan);
                    allSourceSections.Add(sourceSections);
                }
            }

            return allSourceSections;
        }

        #endregion

        /// <summary>
        /// Recorded times are cleared first so sections from an earlier run cannot complete a
        /// window.
        /// </summary>
        internal void Start()
        {
            if (this.IsDisposed) throw new ObjectDisposedException("SubscriptionManager");
            lock (m_SourceTimes) m_SourceTimes.Clear();
            lock(m_Subscriptions)
            {
                foreach (var entry in m_Subscriptions)
                {
                    entry.Value.DataAdded += subscription_DataAdded;
                    entry.Value.Start();
                }
            }
        }

        /// <summary>
        /// Returns the union across all sources regardless of group, from the smallest start to the
        /// largest end; for example, [1,3] and [2,5] give [1,5]. Returns null when nothing is
        /// recorded or a bound is NaN, and always clears every recorded time.
        /// </summary>
        internal Section GetAllDataSection()
        {
            Section section = null;
            lock (m_SourceTimes)
            {
                var joinedStart = Double.MaxValue;
                var joinedLost = Double.MinValue;
                var joinedMid = Double.MaxValue;
                var joinedEnd = Double.MinValue;

                if (m_SourceTimes.Count > 0)
                {
                    foreach (var entry in m_SourceTimes)
                    {
                        var currSection = entry.Value;
                        joinedStart = Math.Min(currSection.Start, joinedStart);
                        joinedLost  = Math.Max(currSection.Start, joinedLost);
                        joinedMid   = Math.Min(currSection.End, joinedMid);
                        joinedEnd   = Math.Max(currSection.End, joinedEnd);
                    }

                    if (!double.IsNaN(joinedEnd) && !double.IsNaN(joinedStart))
                    {
                        var start = joinedStart;
                        var end = joinedEnd;
                        section = new Section(start, end);
                    }
                }
                ClearSourceTimes();
            }
            return section;
        }

        /// <summary>
        /// Only sources of the given group count, and NaN starts or ends are skipped. For example,
        /// [1,3] and [NaN,5] give [1,5]. A section is produced only when start &lt; end, and only
        /// that group's sections ending at or before it are reset.
        /// </summary>
        internal Section GetAllDataSection(string groupName)
        {
            Section section = null;
            lock (m_SourceTimes)
            {
                var joinedStart = Double.MaxValue;
                var joinedLost = Double.MinValue;
                var joinedMid = Double.MaxValue;
                var joinedEnd = Double.MinValue;

                if (m_SourceTimes.Count > 0)
                {
                    foreach (var entry in m_SourceTimes)
                    {
                        if (!string.Equals((entry.Key as ISubscriptionBase)?.GroupName, groupName)) continue;
                        var currSection = entry.Value;

                        if (!double.IsNaN(currSection.Start))
                        {
                            joinedStart = Math.Min(currSection.Start, joinedStart);
                            joinedLost = Math.Max(currSection.Start, joinedLost);
                        }

                        if (!double.IsNaN(currSection.End))
                        {
                            joinedMid = Math.Min(currSection.End, joinedMid);
                            joinedEnd = Math.Max(currSection.End, joinedEnd);
                        }
                    }

                    if (joinedStart < joinedEnd)
                    {
                        var start = joinedStart;
                        var end = joinedEnd;
                        section = new Section(start, end);
                    }
                }
                
                ClearSourceTimes(section, groupName);
            }
            return section;
        }

        private void subscription_DataAdded(object sender, Section addedSection)
        {
            Section eventSection = null;

            var subscription = sender as ISubscriptionBase;
            // The sample interval comes from the second segment of the window and stays 0 when
            // there is no window; both ends of the added section are snapped to that interval.
            var window = subscription.Segments(addedSection);
            var sampleInterval = 0.0;
            if (window != null && window.Count > 0){ sampleInterval = window[1].SampleInterval; }

            var snappedAddedSection = new Section(
                Utils.SnapToSample(addedSection.Start, sampleInterval), 
                Utils.SnapToSample(addedSection.End, sampleInterval));

            lock (m_SourceTimes)
            {
                //Do not process excluded
                if (m_ExcludedSubscriptions.Contains(subscription.Name))
                {
                    return;
                }

                // A sender's first report is stored as it arrives.
                if (!m_SourceTimes.ContainsKey(sender))
                {
                    m_SourceTimes[sender] = snappedAddedSection;
                }
                else
                {
                    var section = m_SourceTimes[sender];
                    // A jump of at least m_MaxHistory past the stored start clears every source of
                    // every group. For example, with a stored start of 0, a limit of 10 and a new
                    // start of 12, all entries are cleared and this section starts afresh.
                    if (snappedAddedSection.Start >= section.Start + m_MaxHistory)
                    {
                        ClearSourceTimes();
                        m_SourceTimes[sender] = snappedAddedSection;
                    }
                    else if (snappedAddedSection.Start >= section.End)
                    {
                        // Data starting at or after the stored end extends the stored section in
                        // place through Continue.
                        section.Continue(snappedAddedSection, sampleInterval, true);
                    }
                    else
                    {
                        // Data that overlaps or precedes the stored section replaces it.
                        m_SourceTimes[sender] = snappedAddedSection;
                    }
                }

                // An event is only considered when every non-excluded subscription in the sender's
                // group has a recorded entry.
                var validTimesMatch = AllSubscriptionsAvailable(subscription);

                if (eventSection == null && validTimesMatch)
                {
                    var joinedStart = Double.MaxValue;  //min
                    var joinedLast  = Double.MinValue;  //max
                    var joinedMid   = Double.MaxValue;  //min
                    var joinedEnd   = Double.MinValue;  //max
                    var subscriptionGroupName = subscription?.GroupName;

                    foreach (var entry in m_SourceTimes)
                    {
                        var groupName = (entry.Key as ISubscriptionBase)?.GroupName;
                        if (!string.Equals(subscriptionGroupName, groupName)) continue;
                        var currSection = entry.Value;

                        joinedStart = Math.Min(currSection.Start, joinedStart);
                        joinedLast  = Math.Max(currSection.Start, joinedLast);
                        joinedMid   = Math.Min(currSection.End, joinedMid);
                        joinedEnd   = Math.Max(currSection.End, joinedEnd);
                    }

                    // The window is the overlap, running from the latest start to the earliest
                    // end. For example, [0,0.5] and [0.2,0.4] give [0.2,0.4], whose length of 0.2
                    // passes against a 0.1 slice. The .99999 factor lets an overlap that falls
                    // short only by rounding still qualify.
                    if (!double.IsNaN(joinedMid) && !double.IsNaN(joinedLast))
                    {
                        //if difference is larger than subscription.Length then event
                        var start = joinedLast;
                        var end = joinedMid;
                        if (end - start >= m_SubscriptionLength * .99999)
                        {
                            eventSection = new Section(start, end);
                        }
                    }
                }

                // Sections of this group ending at or before the event end are reset; when there
                // is no event, nothing is reset.
                ClearSourceTimes(eventSection, subscription?.GroupName);
            }

            // The event is raised outside the lock, so handlers never run while m_SourceTimes is
            // held.
            if (eventSection != null)
            {
                OnDataAvailable(eventSection,subscription?.GroupName); 
            }
        }

        /// <summary>
        /// Returns false for null and true when the group has no non-excluded members. It reads
        /// m_SourceTimes without locking it, relying on the caller to hold that lock.
        /// </summary>
        private bool AllSubscriptionsAvailable(ISubscriptionBase subscription)
        {
            if (subscription == null) return false;
            var subscriptionGroupName = subscription.GroupName;

            lock (m_Subscriptions)
            {
                foreach (var entry in m_Subscriptions)
                {
                    var currSub = entry.Value;
                    if (currSub == null) continue;
                    if (m_ExcludedSubscriptions.Contains(currSub.Name)) continue;
                    if (!string.Equals(currSub.GroupName, subscriptionGroupName)) continue;
                    //latest
                    if (!m_SourceTimes.ContainsKey(currSub))
                    {
                        //unavailable
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Clears recorded times for every group, not only the current one.
        /// </summary>
        private void ClearSourceTimes()
        {
            m_SourceTimes?.Clear();
        }

        /// <summary>
        /// Reset changes the section object in place and keeps the dictionary entry, so the source
        /// still counts as available in AllSubscriptionsAvailable.
        /// </summary>
        private void ClearSourceTimes(Section eventSection, string groupName)
        {
            if (eventSection != null)
            {
                foreach (var key in m_SourceTimes.Keys)
                {
                    if (m_SourceTimes[key] != null && m_SourceTimes[key].End <= eventSection.End && String.Equals((key as ISubscriptionBase).GroupName, groupName))
                    {
                        m_SourceTimes[key].Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Throws once disposed; each handler is unhooked before its subscription stops, then
        /// recorded times are dropped.
        /// </summary>
        internal void Stop()
        {
            if (this.IsDisposed) throw new ObjectDisposedException("SubscriptionManager");
            lock(m_Subscriptions)
            {
                foreach (var entry in m_Subscriptions)
                {
                    entry.Value.DataAdded -= subscription_DataAdded;
                    entry.Value.Stop();
                }
            }
            lock (m_SourceTimes) m_SourceTimes.Clear();
        }

        /// <summary>
        /// Has no disposed check because Dispose calls it; it unhooks, stops and closes each
        /// subscription, then empties both collections.
        /// </summary>
        internal void RemoveAll()
        {
            // Dispose of each subscription
            lock (m_Subscriptions)
            {
                foreach (var entry in m_Subscriptions)
                {
                    entry.Value.DataAdded -= subscription_DataAdded;
                    entry.Value.Stop();
                    entry.Value.Close();
                }

                m_Subscriptions.Clear();
                this.m_ExcludedSubscriptions.Clear();
            }
        }

        /// <summary>
        /// The new values are stored so later factory calls use them and are pushed to existing
        /// subscriptions. Recorded times are cleared because they were measured against the old
        /// slice length.
        /// </summary>
        internal void ModifySubscriptionLength(double timeslicelength, double interval)
        {
            lock(m_Subscriptions)
            {
                m_SubscriptionLength   = timeslicelength;
                m_SubscriptionInterval = interval;

                foreach (var entry in m_Subscriptions)
                {
                    entry.Value.SetLength(timeslicelength, interval);
                }
            }
            lock (m_SourceTimes) m_SourceTimes.Clear();
        }
    }
}
