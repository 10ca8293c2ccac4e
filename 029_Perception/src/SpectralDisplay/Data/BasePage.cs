using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media;
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.SpectralDisplay.Data.Model;
using Perception.Win32;

namespace Perception.SpectralDisplay.Data
{
    public abstract class BasePage : PropertyChanged, IWPFBasePage
    {
        #region Constants
        private const string c_SelectedTraces = "SelectedTraces";
        private const string c_Model = "Model";
        private const string c_Name = "Name";
        private const string c_ActiveTrace = "ActiveTrace";
        private const string c_LinkedPage = "LinkedPage";
        #endregion //Constants

        #region Members
        /// <summary>
        ///list of all the traces in the page, this is private so client utilities
        /// cannot touch it, we need the lock object to be used in order to not get
        /// into write collisions
        /// </summary>
        readonly private ObservableCollection<IWPFBaseTrace> m_lstTraces;

        /// <summary>
        /// private member that holds a readonly copy of the traces collection
        /// </summary>
        private ReadOnlyObservableCollection<IWPFBaseTrace> _readonlyTraces;

        /// <summary>
        /// list of all the traces that are currently being displayed, this is private
        /// so client utilities cannot touch it, this list is ordered to maintain the
        /// order in which they are drawn on the axis
        /// </summary>
        private readonly ObservableCollection<IWPFBaseTrace> m_lstSelectedTraces;

        /// <summary>
        /// private member that holds a readonly copy of the selected traces collection
        /// </summary>
        protected ReadOnlyObservableCollection<IWPFBaseTrace> _readonlySelectedTraces;

        /// <summary> careful with this m_Lock, its globally used for thread safety</summary>
        protected object m_Lock = new object();

        /// <summary>used for persistance, once the page is loaded from persistance,
        /// any traces loaded into it will get set according to this list, which will
        /// hold an address of all the traces that exist in all the pages, and a boolean
        /// telling whether this trace is set to be shown or not</summary>
        Dictionary<string, (bool show, int sortOrder)> m_reloadTraces = new Dictionary<string, (bool, int)>();

        /// <summary>SerializationInfo members used in Deserialization</summary>
        byte[] m_traceBuffer;

        /// <summary>Caches the actively selected trace, see the ActiveTrace for more info</summary>
        BaseTrace m_objActiveTrace;

        /// <summary>a link to the owning model</summary>
        public ISpectralDisplayLayout m_model;

        /// <summary>the linked page, see LinkedPage for more info</summary>
        TimeView.DPage m_itfLinkedPage;

        /// <summary>the page's name</summary>
        string m_strName = String.Empty;

        /// <summary>our pages progress, this is a function of how our traces are doing
        /// in their process progress values, this will be used later on to signal to
        /// our timed off screen thread display if it needs to render "Busy" on
        /// this page or not</summary>
        double m_dPageProcessProgress = 100.0;

        /// <summary>
        /// Puts null items after non-null ones. Note that compare(a, b) and compare(b, a) both
        /// return 1 when either item is null, so the ordering is only consistent for non-null
        /// items.
        /// </summary>
        private readonly Comparison<IWPFBaseTrace> _traceOrderComparator = (item1, item2) =>
        {
            if (item1 == null || item2 == null)
            {
                return 1;
            }

            return item1.SortOrder.CompareTo(item2.SortOrder);
        };

        /// <summary>private variables to hold our traces strings</summary>
        string m_strReloadedLinkedPage = String.Empty;
        string m_strReloadedActiveTrace = String.Empty;
        #endregion

        #region Constructor
        /// <summary>c'tor</summary>
        public BasePage(ISpectralDisplayLayout Layout) : this(Layout, false) { }

        /// <summary>
        /// sub class should call this in the same order
        /// define member trace list, initialize leak detectors
        /// </summary>
        public BasePage(ISpectralDisplayLayout Layout, bool isTest)
        {
            // attach our model
            m_model = Layout;

            // initialize the member traces list
            m_lstTraces = new ObservableCollection<IWPFBaseTrace>();

            // initialize the selections list
            m_lstSelectedTraces = new ObservableCollection<IWPFBaseTrace>();

            // hook the property changed event
            HookPropertyChanged(m_model, OnLayoutChanged);
            
            // Call the internal initialize
            Initialize(isTest);
        }
        
        /// <summary>
        /// c'tor for the de-serialization
        /// sub class should call this in the same order
        /// </summary>
        protected BasePage(SerializationInfo info, StreamingContext context)
        {
            // Call the internal Initialize of the parent, we have to do this first
            // because we're resetting member variables
            Initialize();

            // define member trace list, initialize leak detectors
            m_lstTraces = new ObservableCollection<IWPFBaseTrace>();

            // initialize the selections list
            m_lstSelectedTraces = new ObservableCollection<IWPFBaseTrace>();
            // The buffer and the reload map both read the same key, c_SelectedTraces.
            m_traceBuffer = Tools.GetValue(info, c_SelectedTraces, m_traceBuffer);

            // reloaded the persisted list
            m_reloadTraces = SerializationHelper.GetValue<string, (bool, int)>(info, c_SelectedTraces);

            // set the layout
            m_model = Tools.GetValue(info, c_Model, m_model);

            // reload the active trace and linked page, these will
            // be reloaded non-greedily, meaning, someone will get
            // the call to reload them, but only if they're needed
            // this helps with application start-up time and in 
            // catching linked page / model name changing mistakes
            m_strReloadedLinkedPage = Tools.GetValue(info, c_LinkedPage, String.Empty);
            m_strReloadedActiveTrace = Tools.GetValue(info, c_ActiveTrace, String.Empty);
            m_strName = Tools.GetValue(info, c_Name, String.Empty);
        }
        #endregion

        #region Abstracts

        /// <summary>derived classes need to create the trace type</summary>
        internal abstract BaseTrace CreateNewTrace(TimeView.DTrace trace, BasePage parent);

        /// <summary>our optional pass to do derived initialization</summary>
        internal abstract void InitializeAbstract();

        /// <summary>our optional pass to derived of when our active trace changes</summary>
        internal abstract void SetActiveTraceAbstract(IWPFBaseTrace trace);

        internal abstract void SynchWithPageAbstract();
        #endregion

        #region ISerializable Interface
        /// <summary>serializations interface implementation</summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // persist the selected traces
            SerializationHelper.AddValue(info, c_SelectedTraces, m_reloadTraces);
            info.AddValue(c_Model, m_model);
            info.AddValue(c_Name, Name);
            
            // store the current active trace and our linked page
            if (ActiveTrace != null)
            {
                // The active trace is saved by pool entry and the linked page by name. Both are
                // resolved lazily after load.
                info.AddValue(c_ActiveTrace, ActiveTrace.PoolEntry);
            }
            if (LinkedPage != null)
            {
                info.AddValue(c_LinkedPage, LinkedPage.Name);
            }
        }
        #endregion

        #region Property Overrides

        /// <summary>
        /// Unhooking comes first so layout events stop before the traces are removed and disposed.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            // is this a deterministic call?
            if (disposing)
            {
                // remove us from the model
                UnhookPropertyChanged(m_model, OnLayoutChanged);

                // clean the traces from the page
                CleanLayout(true);
            }

            // call the parent
            base.DisposeInternal(disposing);
        }
        #endregion

        #region Properties
        /// <summary> property that gets you (and reloads if applicable) the Linked time view page</summary>
        internal TimeView.DPage LinkedPage
        {
            get
            {
                // are we being told to reload the linked page
                if (!String.IsNullOrEmpty(m_strReloadedLinkedPage))
                {
                    try
                    {
                        if (Layout.LinkedDisplayLayout != null)
                        {
                            // An unknown page name can throw here. The exception is asserted and
                            // the link left null, and the saved name stays set so later reads
                            // retry.
                            m_itfLinkedPage = Layout.LinkedDisplayLayout.Pages[m_strReloadedLinkedPage];
                            NotifyPropertyChanged(c_LinkedPage);
                        }
                    }
                    catch (Exception e)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                        m_itfLinkedPage = null;
                    }

                    // found it?, clear the string
                    if (m_itfLinkedPage != null)
                    {
                        m_strReloadedLinkedPage = String.Empty;
                    }
                }

                //return the object
                return m_itfLinkedPage;
            }
            set
            {
                // set it and nullify the reloaded string
                m_itfLinkedPage = value;
                // Setting the link explicitly discards any pending reload name, so a restored
                // value can never overwrite it.
                m_strReloadedLinkedPage = String.Empty;
                // notify
                NotifyPropertyChanged(c_LinkedPage);
            }
        }

        /// <summary>layout helper casting</summary>
        internal BaseLayoutDataModel Layout
        {
            get { return m_model as BaseLayoutDataModel; }
        }

        /// <summary>what's our current process progress</summary>
        internal double ProcessProgress { get { return m_dPageProcessProgress; } }
        #endregion

        #region Private Functions

        /// <summary>event handler for anyone who's hooked to the layouts property changes</summary>
        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "Restrictions":
                    NotifyPropertyChanged("Restrictions");
                    break;
            }
        }

        /// <summary>
        /// calculate the our process progress based on our traces 
        /// </summary>
        private double CalcPageProgress()
        {
            // A page with no selected traces reports 100, which counts as not busy. Otherwise the
            // result is the plain mean; for example, selected traces at 40 and 80 give 60.
            double dRet = 100.0;
            if (m_lstSelectedTraces.Count > 0)
            {
                dRet = 0;
                double dProgress = 0;
                // The cast to BaseTrace assumes every selected trace is a BaseTrace. Any other
                // IWPFBaseTrace would throw InvalidCastException here.
                foreach (BaseTrace objTrace in m_lstSelectedTraces)
                {
                    dProgress += objTrace.ProcessProgress;
                }

                dRet += dProgress / m_lstSelectedTraces.Count;
            }

            return dRet;
        }
        #endregion

        #region IWPFBasePage Interface
        double IWPFBasePage.GetSignalStartTime()
        {
            // Starts at MinValue so the first trace's start time always wins. The result is the
            // latest start time among all traces, and any single NaN makes the whole result NaN.
            double largestTriggerPointValue = Double.MinValue;
            // An empty page has no start time, so NaN is returned instead of MinValue.
            if (m_lstTraces == null || m_lstTraces.Count == 0)
            {
                return Double.NaN;
            }
            foreach (var trace in m_lstTraces)
            {
                if (Double.IsNaN(trace.SignalStartTime))
                {
                    largestTriggerPointValue = Double.NaN;
                    break;
                }
                largestTriggerPointValue = trace.SignalStartTime > largestTriggerPointValue ? trace.SignalStartTime : largestTriggerPointValue;
            }

            return largestTriggerPointValue;
        }
        #endregion

        #region DataManager

        /// <summary>
        /// creating data.DataSrcManager is a performance hit, lets keep one ready for us!
        /// </summary>
        private DataSrcManager.IDataManager m_DataManager = null;

        #endregion //DataManager

        #region Base Property Underlying functions

        /// <summary>
        /// internal initializer for this class
        /// </summary>
        private void Initialize(bool isTest = false)
        {
            // Test pages get no data manager. With none, SyncWithPage returns early and pool
            // lookups are not reached.
            if (!isTest)
            {
                // Create the DataManager
                m_DataManager = new DataSrcManager.DataManagerClass();
            }

            // call the derived functionality
            InitializeAbstract();
        }

        /// <summary>
        /// set the name of this page, if linked to a timeview page, set that too
        /// </summary>
        /// <param name="newName">the new name of the page</param>
        private void SetPageName(string newName)
        {
            // Only the name field is locked. The linked page rename runs outside the lock, since
            // it calls into the time view.
            lock (m_Lock)
            {
                m_strName = newName;
            }
            if (LinkedPage != null)
            {
                LinkedPage.Name = newName;
            }
        }

        /// <summary>
        /// insert a trace into our list
        /// </summary>
        /// <param name="Index">index to where we'd like to insert it</param>
        /// <param name="itfTrace">optional linked time view interface to insert</param>
        /// <returns>the trace us after we've inserted it</returns>
        private IWPFBaseTrace InsertTrace(int Index, TimeView.DTrace itfTrace)
        {
            return InsertTrace(Index, itfTrace, false);
        }

        /// <summary>
        /// insert a trace into our list
        /// </summary>
        /// <param name="Index">index to where we'd like to insert it</param>
        /// <param name="itfTrace">optional linked time view interface to insert</param>
        /// <param name="bSynchronizing">is this us getting syncronized to a time view page?</param>
        /// <returns>the trace us after we've inserted it</returns>
        private IWPFBaseTrace InsertTrace(int Index, TimeView.DTrace itfTrace, bool bSynchronizing)
        {
            // Returning an existing trace that matches the linked trace or its data source keeps a
            // repeated sync from creating duplicates. In that case the index is ignored.
            var newBaseTrace = GetBasicTraceFromDTrace(itfTrace); // check to see if an existing time trace exists before creating a new basic trace
            if (newBaseTrace != null)
            {
                return newBaseTrace;
            }

            newBaseTrace = CreateNewTrace(itfTrace, this);
            if (newBaseTrace == null)
            {
                return newBaseTrace;
            }

            if (itfTrace != null)
            {
                newBaseTrace.LinkedTrace = itfTrace;
            }

            // we're working with a zero based array, act accordingly
            Index--;

            // did we just insert the "FIRST" trace to this page
            bool bDidInsertFirstTrace = false;

            lock (m_Lock)
            {
                // insert the trace into our list
                InsertTraceToMemberList(Index, newBaseTrace);

                // did we just insert the first trace?
                bDidInsertFirstTrace = (m_lstTraces.Count == 1);
            }

            // Only a page that was empty before this insert gets an automatic active trace, and
            // never during a sync, because SyncWithPage sets the active trace itself from the
            // linked page.
            if ((bDidInsertFirstTrace) && (!bSynchronizing))
            {
                // most of the time insert trace is called when we're synchronizing
                // with a time view page, in this scenario, we want to set the 
                // active trace in our layout ONLY if specified (this function is
                // also called when an empty page is created in the test gui view)
                SetActiveTrace(newBaseTrace);
            }
            return newBaseTrace;
        }

        /// <summary>
        /// this is usually called by derived classes, 
        /// used for standard trace creation/population
        /// </summary>
        public void InsertTraceToMemberList(IWPFBaseTrace testTrace)
        {
            InsertTraceToMemberList(0, testTrace as BaseTrace);
        }

        private void InsertTraceToMemberList(int Index, BaseTrace newTrace)
        {
            // An out-of-range index is asserted and clamped instead of throwing. For example, an
            // index of 5 on a list of 3 becomes 3, which appends.
            if (Index < 0)
            {
                percLib32.PERC_ASSERT_FAILURE_MSG($"Attempting to insert at negative index: {Index}");
                Index = 0;
            }
            else
            {
                if (Index > m_lstTraces.Count)
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG($"Attempting to insert at index: {Index} " +
                           $"which is higher than count: {m_lstTraces.Count}");
                    Index = m_lstTraces.Count;
                }
            }

            // insert into the trace (available) list
            m_lstTraces.Insert(Index, newTrace);

            // if we're saving data from a data source make sure to 
            // store the path, not the data source name (pool entry)
            var reloadKey = newTrace.DataSourcePath;
            if (String.IsNullOrEmpty(reloadKey))
            {
                reloadKey = newTrace.PoolEntry ?? String.Empty;
            }

            // check to see if we need to load its persistance information
            lock (m_Lock)
            {
                // A trace saved as shown gets its saved sort order back and is inserted into the
                // selected list in sorted position. A trace saved as hidden goes only into the
                // available list.
                if ((m_reloadTraces.ContainsKey(reloadKey)) && (m_reloadTraces[reloadKey].show))
                {
                    newTrace.SortOrder = m_reloadTraces[reloadKey].sortOrder;
                    m_lstSelectedTraces.InsertSorted(newTrace, _traceOrderComparator);
                }

                // is this trace not tracked by our reload list? If so, it's new and we need it's info when we get saved so that we can
                // keep track of any new traces which may be available in another page and assures the trace is displayed and the correct order id is known.
                if (!m_reloadTraces.ContainsKey(reloadKey))
                {
                    m_lstSelectedTraces.Add(newTrace);
                    m_reloadTraces.Add(reloadKey, (true, m_lstSelectedTraces.IndexOf(newTrace)));
                }
            }
        }

        /// <summary>
        /// look through our list to see if we find an object with the underlying time view trace
        /// </summary>
        /// <param name="itfTrace">the time view trace we're looking to map to</param>
        /// <returns>the corresponding trace or null (no sync needed)</returns>
        private BaseTrace GetBasicTraceFromDTrace(TimeView.DTrace itfTrace)
        {
            // is this valid
            if (itfTrace == null)
            {
                return null;
            }
            var itfTraceProp = itfTrace.TraceProp;

            // make sure we are passed a valid trace
            if (itfTraceProp == null)
            {
                return null;
            }

            // iterate our list
            for (int i = 0; i < m_lstTraces.Count; i++)
            {
                var curTrace = m_lstTraces[i] as BaseTrace;

                // look for the linked trace
                if ((EngineCommon.EngineHelper.ComObjectsEqual(curTrace.LinkedTrace, itfTrace)) || 
                    string.Equals(curTrace.DataSourcePath, itfTraceProp.DataSourceName))
                {
                    return curTrace;
                }
            }

            // didnt find it, no sync needed
            return null;
        }

        /// <summary>
        /// remove a trace from our list
        /// </summary>
        /// <param name="Trace">the trace that we're looking to remove</param>
        public void RemoveTrace(IWPFBaseTrace Trace)
        {
            IWPFBaseTrace newActiveTrace = Trace;
            
            bool bRemoveTrace = false;
            bool bArewereRemovingActive = false;

            lock (m_Lock)
            {
                // The index is read before removal, so afterwards it points at the trace that
                // followed the removed one. That trace becomes the new active candidate, or the
                // last trace if the removed one was at the end.
                int indexToRemove = m_lstTraces.IndexOf(newActiveTrace);

                // try and remove the trace and the trace from
                // the selected traces
                bRemoveTrace = m_lstTraces.Remove(newActiveTrace);
                m_lstSelectedTraces.Remove(newActiveTrace);
                if (bRemoveTrace)
                {
                    // reset our active trace to the next
                    // one in the list, the last one, or null

                    // did we have any other members?
                    if (m_lstTraces.Count > indexToRemove)
                    {
                        newActiveTrace = m_lstTraces[indexToRemove];
                    }
                    else if (m_lstTraces.Count > 0)
                    {
                        // return the last trace
                        newActiveTrace = m_lstTraces[m_lstTraces.Count - 1];
                    }
                    else
                    {
                        newActiveTrace = null;
                    }

                    // are we removing the active trace?
                    bArewereRemovingActive = (m_objActiveTrace == Trace);
                }
            }
            // SetActiveTrace and Dispose run outside the lock, since they raise events and call
            // into derived code.
            if (bRemoveTrace)
            {
                // we need to reset the active trace outside of the lock
                // if we need to
                if (bArewereRemovingActive)
                {
                    SetActiveTrace(newActiveTrace);
                }

                // dispose the trace - it's dead to us
                if (Trace != null)
                {
                    Trace.Dispose();
                }
            }
        }

        /// <summary>
        /// set our active trace
        /// </summary>
        /// <param name="trace"></param>
        private void SetActiveTrace(IWPFBaseTrace trace)
        {
            // make sure this is a valid baseTrace
            BaseTrace basetrace = trace as BaseTrace;

            // cover our set, no need to be in the lock to handle our event
            lock(m_Lock)
            {
                // make sure this is in our list
                if(m_lstSelectedTraces.Contains(trace))
                {
                    m_objActiveTrace = basetrace;
                }
                else
                {
                    m_objActiveTrace = null;
                    if ( (m_lstSelectedTraces != null) && 
                         (m_lstSelectedTraces.Count > 0) )
                    {
                        m_objActiveTrace = m_lstSelectedTraces[0] as BaseTrace;
                    }
                }
            }

            // derived notification
            SetActiveTraceAbstract(trace);

            // telling GUI we have an active selected trace
            NotifyPropertyChanged(c_ActiveTrace);

        }

        /// <summary>
        /// remove all the traces from the page
        /// </summary>
        /// <param name="bRemoveLink">also remove our linked page</param>
        private void CleanLayout(bool bRemoveLink)
        {
            if (bRemoveLink)
            {
                // remove our linked page
                LinkedPage = null;
            }

            // remove all the traces
            foreach (BaseTrace itrTrace in AvailableTraces.ToList())
            {
                // this removes the trace from it's existence
                RemoveTrace(itrTrace);
            }
        }

        /// <summary>
        /// helper for finding the pool entry per trace and if 
        /// it is a valid data source (includes data processing)
        /// from the @ tag to include "waveform and functions" o/w
        /// it's considered invalid
        /// </summary>
        /// <param name="trace">time view trace</param>
        private bool IsDataSourceForTraceValid(TimeView.DTrace trace, out string DataSourceName)
        {
            DataSourceName = String.Empty;

            // time view trace prop
            var traceProp = trace.TraceProp;
            if (traceProp == null)
            {
                return false;
            }

            DataSourceName = traceProp.DataSourceName;
            if (String.IsNullOrEmpty(DataSourceName))
            {
                return false;
            }

            // data source pool
            DataSrcManager.PoolEntries poolEntries = m_DataManager.PoolEntries;
            if (poolEntries == null)
            {
                return false;
            }

            // the pool enttry we want
            var poolEntry = poolEntries[DataSourceName];
            if (poolEntry == null)
            {
                return false;
            }

            // are we not a waveform type? or data processing type? or unknown pool entry type?
            if ( (poolEntry.EntryType != DataSrcManager.PoolEntryType.POOL_TYPE_WAVEFORMS) &&
                 (poolEntry.EntryType != DataSrcManager.PoolEntryType.POOL_TYPE_DATA_PROCESSING) &&
                 (poolEntry.EntryType != DataSrcManager.PoolEntryType.Invalid))
            {
                return false;
            }

            // otherwise
            return true;
        }

        /// <summary>
        /// iterate our select traces to update the assoc list of ones that are visible
        /// and more importantly, which pool entries we should be processing when we 
        /// reload instead of just all from the pool in the discovery items
        /// </summary>
        private void UpdateTraceInfo()
        {
            lock (m_Lock)
            {
                // clear the list of stored previous runs
                this.m_reloadTraces.Clear();

                // iterate our known traces
                foreach (var trace in this.AvailableTraces)
                {
                    // if we're from a data source, we want to store the data source instead of the pool entry
                    // it will be null if it's not from a data source, e.g. it was loaded from a file
                    var reloadKey = trace.DataSourcePath;
                    if (String.IsNullOrEmpty(reloadKey))
                    {
                        reloadKey = trace.PoolEntry ?? String.Empty;
                    }

                    // is it in the dragged out traces?
                    if (this.Traces.Contains(trace))
                    {
                        // it is, include it , and mark it for show
                        this.m_reloadTraces.Add(reloadKey, (true, this.Traces.IndexOf(trace)));
                    }
                    else
                    {
                        // it is not, include it, and mark it for "not show"
                        this.m_reloadTraces.Add(reloadKey, (false, this.Traces.IndexOf(trace)));
                    }
                }
            }
        }
        #endregion

        #region Internal Functions

        internal void TraceProgressChanged()
        {
            lock(m_Lock)
            {
                m_dPageProcessProgress = CalcPageProgress();
            }

            // Layout is null when the model is not a BaseLayoutDataModel, and then no layout-wide
            // progress is recomputed.
            if(Layout != null)
            {
                Layout.CalcAndFirePageProgressChanged();
            }
        }

        /// <summary>
        /// the time view page holding our traces called us with
        /// a changed page event
        /// </summary>
        /// <param name="Changed">the type of changed time view event for the page</param>
        /// <param name="lParam3">masked value of lParam3</param>
        internal void LinkedPage_Page_Changed(TimeView.LayoutEventChangedType Changed,
                                              Object iDispParam1, Object iDispParam2,
                                              TimeView.EventChangedMask lParam3)
        {
            switch (Changed)
            {
                // did the name change?
                case TimeView.LayoutEventChangedType.MsgChangConfigure:
                    if ((lParam3 & TimeView.EventChangedMask.MSG_CHANG_CONFIG_TITLE) ==
                                   TimeView.EventChangedMask.MSG_CHANG_CONFIG_TITLE)
                    {
                        // is it diff from our current name
                        if (String.Compare(Name, m_itfLinkedPage.Name) == 0)
                        {
                            break;
                        }

                        // change ourselves
                        Name = m_itfLinkedPage.Name;
                    }
                    break;
            }
        }

        /// <summary> the timeview page holding our traces called us with
        /// a changed traces event</summary>
        /// <param name="Changed">the type of changed time view event for the traces</param>
        internal void LinkedPage_Traces_Changed(TimeView.DTrace itfTrace, TimeView.LayoutEventChangedType Changed,
                                                Object iDispParam1, Object iDispParam2,
                                                TimeView.EventChangedMask lParam3)
        {
            switch (Changed)
            {
                // did the trace change?
                case TimeView.LayoutEventChangedType.MsgChangTrace:
                    if (itfTrace == null)
                    {
                        break;
                    }

                    // find the corresponding c# trace
                    BaseTrace basetrace = null;
                    foreach (BaseTrace objTrace in this.AvailableTraces)
                    {
                        if (EngineCommon.EngineHelper.ComObjectsEqual(objTrace.LinkedTrace, itfTrace))
                        {
                            basetrace = objTrace;
                            break;
                        }
                    }//iter

                    // make sure we found somethgin
                    if (basetrace == null)
                    {
                        break;
                    }

                    SetActiveTrace(basetrace);
                    break;
                // did we get a trace added?
                case TimeView.LayoutEventChangedType.MsgNewTrace:
                    if (itfTrace == null)
                    {
                        break;
                    }
                    // Added and deleted traces both trigger a full resync, which both inserts and
                    // removes, instead of an incremental change.
                    SyncWithPage(LinkedPage, true);
                    break;
                // did we get a trace deleted?
                case TimeView.LayoutEventChangedType.MsgDeleteTrace:
                    if (itfTrace == null)
                    {
                        break;
                    }
                    SyncWithPage(LinkedPage, true);
                    break;
            }
        }

        /// <summary>
        /// the timeview page holding our traces called us with
        /// a panes changed event
        /// </summary>
        internal void LinkedPage_Panes_Changed(TimeView.DPane itfPane, TimeView.LayoutEventChangedType Changed,
                                               Object iDispParam1, Object iDispParam2,
                                               TimeView.EventChangedMask lParam3)
        {
            switch (Changed)
            {
                // did we get a pane added?
                case TimeView.LayoutEventChangedType.MsgNewPane:
                    if (itfPane == null)
                    {
                        break;
                    }

                    // check our page
                    if (itfPane.Page == null)
                    {
                        break;
                    }
                    // A full resync runs against the pane's page without touching the active
                    // trace.
                    SyncWithPage(itfPane.Page, false);
                    break;
                // did we get a pane deleted?
                case TimeView.LayoutEventChangedType.MsgDeletePane:
                    if (itfPane == null)
                    {
                        break;
                    }

                    // check our pane traces
                    TimeView.DTraces itfTraces = itfPane.Traces;
                    if (itfTraces == null)
                    {
                        break;
                    }

                    // enumerate our local traces
                    ReadOnlyCollection<IWPFBaseTrace> objTracesToClose = GetTraces();

                    // iterate, ignoring close calls from the time view because the trace might be associated with
                    // more then one pane.  time view sends in change for each one setting it to null when deleted
                    // which will cause MANY close trace calls.
                    foreach (BaseTrace objTrace in objTracesToClose)
                    {
                        foreach (TimeView.DTrace objTimeTrace in itfTraces)
                        {
                            if (EngineCommon.EngineHelper.ComObjectsEqual(objTrace.LinkedTrace, objTimeTrace))
                            {
                                RemoveTrace(objTrace);
                                break;
                            }
                        }
                    }
                    break;
                // active trace changed?
                case TimeView.LayoutEventChangedType.MsgChangPane:
                    {
                        if (itfPane == null)
                        {
                            break;
                        }

                        // get the new active
                        TimeView.DTrace itfNewActiveTrace = itfPane.Traces.ActiveTrace;

                        BaseTrace basetrace = null;
                        foreach (BaseTrace objTrace in GetTraces())
                        {
                            if (EngineCommon.EngineHelper.ComObjectsEqual(objTrace.LinkedTrace, itfNewActiveTrace))
                            {
                                basetrace = objTrace;
                                break;
                            }
                        }
                        // make sure we found somethgin
                        if (basetrace == null)
                        {
                            break;
                        }

                        SetActiveTrace(basetrace);
                    }                       
                    break;
            }
        }

        /// <summary>
        /// the timeview page holding our traces just got closed we need to
        /// unhook from none of it's traces or pages care anything about us anymore
        /// </summary>
        internal void UnSync()
        {
            // remove the linked page
            LinkedPage = null;

            // get the list of traces
            List<IWPFBaseTrace> itrTraces;
            lock (m_Lock)
            {
                itrTraces = new List<IWPFBaseTrace>(m_lstTraces);
            }
            foreach (BaseTrace itrTrace in itrTraces)
            {
                itrTrace.UnSync();
            }
        }

        /// <summary>
        /// force a new active trace
        /// </summary>
        /// <param name="value">the new active trace</param>
        internal void ForceActiveTrace(IWPFBaseTrace value)
        {
            SetActiveTrace(value);
            if ((value != null) && (value.LinkedTrace != null))
            {
                value.LinkedTrace.Activate();
                value.LinkedTrace.Pane.Activate();
            }
        }

        public void SyncWithPage(TimeView.DPage page, bool bSetActiveTrace)
        {
            // nothing to sync with
            if (page == null)
            {
                return;
            }

            if (m_DataManager == null)
            {
                // the view isn't initialized correctly
                return;
            }

            // Updates and removals are deferred into these lists so the lists are not modified
            // during iteration, and so trace callbacks run outside m_Lock.
            List<DoSyncHelper> itrBaseTracesToUpdate = new List<DoSyncHelper>();
            List<IWPFBaseTrace> itrTracesToClose = new List<IWPFBaseTrace>();

            // map our name
            Name = page.Name;

            // keep a watch on which traces have already been encompassed
            HashSet<string> uniqueDataSources = new HashSet<string>();

            lock (m_Lock)
            {
                // set us as the new page
                LinkedPage = page;
            }

            // keep track of the insert offset so that when we don't insert a new BaseTrace, 
            // the selected traces will remain in their correct spots.
            int FlatTraceInsertionOffset = 0;

            // get all the pane in the page
            var panes = page.Panes;
            if (panes != null)
            {
                // enumerate all the data stores inside of that
                foreach (TimeView.DPane pane in panes)
                {
                    // get all the traces
                    TimeView.DTraces traces = pane?.Traces;
                    if (traces != null)
                    {
                        foreach (TimeView.DTrace trace in traces)
                        {
                            // make sure this is a valid data source, is not a function, is a whole waveform
                            string DataSourceName = String.Empty;
                            if (!IsDataSourceForTraceValid(trace, out DataSourceName))
                            {
                                continue;
                            }

                            // have we not seen this already?
                            if (uniqueDataSources.Contains(DataSourceName))
                            {
                                continue;
                            }
                            uniqueDataSources.Add(DataSourceName);

                            // update our traces
                            IWPFBaseTrace baseTrace = null;
                            // A list holding no more than the current offset means this source
                            // lands past the end, so a new trace is appended without searching;
                            // InsertTrace takes a 1-based index and subtracts one, so
                            // FlatTraceInsertionOffset + 1 becomes slot FlatTraceInsertionOffset.
                            if (m_lstTraces.Count < (FlatTraceInsertionOffset + 1))
                            {
                                baseTrace = InsertTrace(FlatTraceInsertionOffset + 1, trace);
                            }
                            else
                            {
                                // we want to make sure any existing traces are inserted to the correct order
                                foreach (BaseTrace curTrace in this.AvailableTraces)
                                {
                                    if (String.Compare(curTrace.PoolEntry, DataSourceName) == 0)
                                    {
                                        baseTrace = curTrace;
                                        break;
                                    }
                                }

                                if (baseTrace != null)
                                {
                                    // reinsert so that the order is correct starting at this item
                                    BaseTrace btSelectedTrace = baseTrace as BaseTrace;
                                    percLib32.PERC_ASSERT(btSelectedTrace != null, "Assumption that we can use any IWPFBaseTrace as BaseTrace class is no longer true!",
                                                          percLib32.PercSeverity.PERC_SEVERITY_CRITICAL);

                                    lock (m_Lock)
                                    {
                                        // The trace is pulled out of both lists before reinsertion
                                        // so that InsertTraceToMemberList can place it at the
                                        // current offset; that call re-adds it to the selected
                                        // list only if its reload entry says show, or if it has no
                                        // reload entry.
                                        m_lstTraces.Remove(btSelectedTrace);
                                        m_lstSelectedTraces.Remove(btSelectedTrace);
                                    }

                                    // This overload takes a 0-based index, unlike InsertTrace, so
                                    // the offset is passed without the +1.
                                    InsertTraceToMemberList(FlatTraceInsertionOffset, btSelectedTrace);
                                }
                                else
                                {
                                    baseTrace = InsertTrace(FlatTraceInsertionOffset + 1, trace);
                                }
                            }

                            percLib32.PERC_ASSERT(baseTrace != null, "Expected a trace to update", percLib32.PercSeverity.PERC_SEVERITY_ERROR);
                            if (baseTrace != null)
                            {
                                itrBaseTracesToUpdate.Add(new DoSyncHelper(baseTrace, trace));
                            }

                            // The offset counts each unique valid data source seen so far, so
                            // after the loop the first FlatTraceInsertionOffset entries of
                            // m_lstTraces match the linked page's traces in pane order.
                            FlatTraceInsertionOffset++;
                        }//iter traces in pane
                    }// pane.Traces == null
                }//iter all the panes
            }// panes == null

            // Everything at or past the offset had no matching trace on the linked page. It is
            // collected under the lock and removed after the lock is released, because RemoveTrace
            // takes the lock itself and may call SetActiveTrace.
            lock (m_Lock)
            {
                // we need to remove all traces over index
                for (int i = FlatTraceInsertionOffset; i < m_lstTraces.Count; i++)
                {
                    itrTracesToClose.Add(m_lstTraces[i]);
                }
            }

            // lets do our sync helpers
            foreach (var doSyncHelper in itrBaseTracesToUpdate)
            {
                BaseTrace btSelectedTrace = doSyncHelper.BaseTraceToUpdate as BaseTrace;
                percLib32.PERC_ASSERT(btSelectedTrace != null, "Assumption that we can use any IWPFBaseTrace as BaseTrace class is no longer true!",
                                      percLib32.PercSeverity.PERC_SEVERITY_CRITICAL);

                btSelectedTrace.SyncWithTrace(doSyncHelper.TimeTrace);
            }
            itrBaseTracesToUpdate.Clear();

            // now lets close 
            foreach (BaseTrace itrTrace in itrTracesToClose)
            {
                RemoveTrace(itrTrace);
            }
            itrTracesToClose.Clear();

            // lets make sure to set our active trace
            if (bSetActiveTrace)
            {
                SetActiveTrace();
            }

            // This draws on FIRST selected trace
            if (m_lstSelectedTraces.Count > 0)
            {
                // Only the first selected trace is invalidated; it is the trace that drives the
                // draw.
                m_lstSelectedTraces[0].OnDataInvalidated();
            }
            // derived invalidation
            SynchWithPageAbstract();
        }

        /// <summary>
        /// helper function to set our active trace from the
        /// active trace of the linked time view page
        /// </summary>
        internal void SetActiveTrace()
        {
            if (LinkedPage == null)
            {
                return;
            }
            // check our pane traces
            TimeView.DPanes page_panes = LinkedPage.Panes;
            if(page_panes == null)
            {
                return;
            }
            TimeView.IDPane itfPane = page_panes.ActivePane;
            if(itfPane == null)
            {
                return;
            }

            TimeView.DTraces itfTraces = itfPane.Traces;
            if(itfTraces == null)
            {
                return;
            }

            // get the new active
            TimeView.DTrace itfNewActiveTrace = itfTraces.ActiveTrace;
            if(itfNewActiveTrace == null)
            {
                return;
            }

            // make the call
            LinkedPage_Traces_Changed(itfNewActiveTrace, TimeView.LayoutEventChangedType.MsgChangTrace, null, null, 0);
        }

        internal virtual void LinkedPage_Trace_Changed(TimeView.DTrace itfTrace, TimeView.LayoutEventChangedType Changed,
                                               Object iDispParam1, Object iDispParam2,
                                               TimeView.EventChangedMask lParam3)
        {
            if ((((lParam3 & TimeView.EventChangedMask.MSG_CHANG_TRACE_PEN) == TimeView.EventChangedMask.MSG_CHANG_TRACE_PEN) ||
                 ((lParam3 & TimeView.EventChangedMask.MSG_CHANG_TRACE_HORZ_COLOR) == TimeView.EventChangedMask.MSG_CHANG_TRACE_HORZ_COLOR)))
            {
                BaseTrace basetrace = GetBasicTraceFromDTrace(itfTrace);
                if (basetrace != null)
                {
                    // The time view color is an OLE color, converted to a WPF Color with its alpha
                    // kept. For example, the OLE value 0x0000FF is red.
                    System.Drawing.Color color = ColorTranslator.FromOle((int)itfTrace.TraceProp.PrimaryColor);
                    basetrace.PrimaryColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                    return;
                }
            }
            else if ((((lParam3 & TimeView.EventChangedMask.MSG_CHANG_TRACE_DATA_SRC) != TimeView.EventChangedMask.MSG_CHANG_TRACE_DATA_SRC) &&
                 ((lParam3 & TimeView.EventChangedMask.MSG_CHANG_TRACE_NAME) == TimeView.EventChangedMask.MSG_CHANG_TRACE_NAME)))
            {
                //check to see if this is no longer a server waveform
                DataSrcManager.PoolEntries itfPoolEntries = m_DataManager.PoolEntries;
                if (itfPoolEntries is null)
                {
                    // no pool entries, we've got a problem
                    return;
                }

                bool bDevastateBTrace = false;
                TimeView.DTraceProp itfTraceProp = itfTrace.TraceProp;
                if (itfTraceProp is null)
                {
                    // no trace prop, we've got a problem
                    return;
                }

                // get the pool entry 
                DataSrcManager.IPoolEntry itfPoolEntry = null;

                // no data source? close this trace
                if (String.IsNullOrEmpty(itfTraceProp.DataSourceName))
                {
                    bDevastateBTrace = true;
                }
                else
                {
                    // grab our pool entry and see if it's a null pool entry
                    itfPoolEntry = itfPoolEntries[itfTraceProp.DataSourceName];
                    if (itfPoolEntry == null)
                    {
                        //a null pool entry, delebarately set or some failure, either way, close this trace
                        bDevastateBTrace = true;
                    }
                    // if not (waveform or data processing or unknown), destroy it
                    else if ( (itfPoolEntry.EntryType != DataSrcManager.PoolEntryType.POOL_TYPE_WAVEFORMS) &&
                              (itfPoolEntry.EntryType != DataSrcManager.PoolEntryType.POOL_TYPE_DATA_PROCESSING) &&
                              (itfPoolEntry.EntryType != DataSrcManager.PoolEntryType.Invalid) )
                    {
                        // not a supported pool entry type, close this trace
                        bDevastateBTrace = true;
                    }
                }

                // now lets see what we need to do....
                if (bDevastateBTrace)
                {
                    BaseTrace itrBTrace = GetBasicTraceFromDTrace(itfTrace);
                    if (itrBTrace == null)
                    {
                        // nothing to do
                        return;
                    }

                    // destroy the trace in our layout and let them take care 
                    // a trace set to a "null" pool entry
                    RemoveTrace(itrBTrace);
                    return;
                }

                // ok, we should only now be dealing with waveforms, managed by our pool entry
                BaseTrace newBTrace = InsertTrace(TraceCount + 1, itfTrace) as BaseTrace;

                newBTrace.SyncWithTrace(itfTrace);
                // A trace named "-----" is explicitly invalidated after syncing so it redraws.
                if(itfTraceProp.Name == "-----")
                {
                    BaseTrace itrNewBTrace = GetBasicTraceFromDTrace(itfTrace);
                    if (itrNewBTrace == null)
                    {
                        // nothing to do
                        return;
                    }
                    itrNewBTrace.OnDataInvalidated();
                }
            }
        }
        #endregion

        #region IWPFBasePage Interface Implementation
        /// <summary>
        /// name of this page
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set
            {
                // run the base function
                SetPageName(value);

                // broadcast
                NotifyPropertyChanged(c_Name);
            }
        }

        /// <summary>how many traces total in our layout</summary>
        public int TraceCount { get { lock (m_Lock) { return m_lstTraces.Count; } } }

        /// <summary>our property that gets you (and reloads if applicable) our local active trace
        /// which helps make up our multiple upstream active trace landscape, ugh...</summary>
        public IWPFBaseTrace ActiveTrace
        {
            get
            {
                // are we being told to reload the reloaded trace
                if (!String.IsNullOrEmpty(m_strReloadedActiveTrace))
                {
                    try
                    {
                        var eTraces = GetTraces();
                        foreach (BaseTrace itrBaseTrace in eTraces)
                        {
                            if (String.Compare(itrBaseTrace.PoolEntry, m_strReloadedActiveTrace) == 0)
                            {
                                m_objActiveTrace = itrBaseTrace;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                        m_objActiveTrace = null;
                    }

                    // found it?, clear the string
                    if (m_objActiveTrace != null)
                    {
                        m_strReloadedActiveTrace = String.Empty;
                    }
                }

                //return the object
                return m_objActiveTrace;
            }
            set
            {
                lock (m_Lock)
                {
                    // make sure this is a valid baseTrace
                    var basetrace = value as BaseTrace;
                    // Setting the current value, or a trace that is not selected, is ignored
                    // without raising any event.
                    if (m_objActiveTrace == basetrace)
                    {
                        return;
                    }

                    // make sure this is in our list
                    if (!m_lstSelectedTraces.Contains(basetrace))
                    {
                        return;
                    }
                }

                // complete the forced activity
                ForceActiveTrace(value);

                // broadcast
                NotifyPropertyChanged(c_ActiveTrace);
            }
        }

        /// <summary>pages currently selected traces (ordered and show/hide)</summary>
        public ReadOnlyObservableCollection<IWPFBaseTrace> Traces
        {
            get
            {
                if(_readonlySelectedTraces is null)
                {
                    _readonlySelectedTraces = new ReadOnlyObservableCollection<IWPFBaseTrace>(m_lstSelectedTraces);
                }
                return _readonlySelectedTraces;
            }
        }
        #endregion

        #region IWPFBasePages Interface Implementation
        /// <summary>our serializable parent</summary>
        public IWPFBaselayout Parent { get { return Layout; } }

        /// <summary>find our trace with a matching BaseTrace reference and return their 1 based index</summary>
        public int IndexOf(IWPFBaseTrace trace)
        {
            // make sure this function is thread safe
            lock(m_Lock)
            {
                // The result is 1-based, so a trace that is not found returns 0.
                return m_lstTraces.IndexOf(trace as BaseTrace) + 1;
            }
        }

        /// <summary>find a trace at a specific index</summary>
        /// <param name="nIndex">1 base index of the trace to retrieve</param>
        /// <returns>null or an IWPFBaseTrace</returns>
        public IWPFBaseTrace GetTrace(int nIndex)
        {
            // the user wants a zero based type of function
            nIndex--;

            lock (m_Lock)
            {
                // found nothing
                if ((nIndex < 0) || (nIndex >= m_lstTraces.Count))
                {
                    return null;
                }
                return m_lstTraces[nIndex];
            }
        }

        /// <summary>gets us our list of actively selected traces</summary>
        /// <returns>a readonly collection of traces</returns>
        public ReadOnlyCollection<IWPFBaseTrace> GetTraces()
        {
            // make this call thread safe, were iterating the selected list
            lock(m_Lock)
            {
                // A copied snapshot is returned so callers can iterate without holding m_Lock
                // while the selected list changes.
                List<IWPFBaseTrace> itrTraces = new List<IWPFBaseTrace>();
                foreach (var baseTrace in m_lstSelectedTraces)
                {
                    itrTraces.Add(baseTrace);
                }
                
                return new ReadOnlyCollection<IWPFBaseTrace>(itrTraces);
            }
        }
        #endregion

        #region IWPFBaselayout Interface Implementation
        /// <summary>Gets the observable collection of _readonlyTraces</summary>
        public ReadOnlyObservableCollection<IWPFBaseTrace> AvailableTraces
        {
            get
            {
                if (_readonlyTraces is null)
                {
                    _readonlyTraces = new ReadOnlyObservableCollection<IWPFBaseTrace>(m_lstTraces);
                }
                return _readonlyTraces;
            }
        }

        /// <summary>adds a channel to the list of selected channels to display</summary>
        /// <param name="channel">the channel to add to the list of selected channels to display</param>
        public void AddChannel(IWPFBaseTrace channel)
        {
            lock (m_Lock)
            {
                // add the channel as viewable
                m_lstSelectedTraces.Add(channel);
            }

            // fire events
            if (channel == ActiveTrace)
            {
                // make sure the GUI knows about our active trace, 
                // we'll drop the event
                NotifyPropertyChanged(c_ActiveTrace);
            }
            // if no active trace, make the first selected trace, active
            else if (m_lstSelectedTraces.Count == 1)
            {
                SetActiveTrace(m_lstSelectedTraces[0]);
            }
            channel.OnDataInvalidated();

            // we should have the managed count sorted, find and save 
            UpdateTraceInfo();
        }

        /// <summary>removes a channel from the list of selected channels to display</summary>
        /// <param name="channel">the channel to remove from the list of selected channels to display</param>
        public void RemoveChannel(IWPFBaseTrace channel)
        {
            lock(m_Lock)
            {
                //remove it from the list of selects
                m_lstSelectedTraces.Remove(channel);

                // is this our active channel?
                if ((m_model.ActiveTrace == channel) && (m_lstSelectedTraces.Count > 0))
                {
                    // make the first selected trace the new active
                    SetActiveTrace(m_lstSelectedTraces[0]);
                }
            }

            // we should have the managed count sorted, find and save 
            UpdateTraceInfo();
        }

        /// <summary>moves the specified channel to the specified index in the list of selected channels</summary>
        /// <param name="channel">the channel to move</param>
        /// <param name="index">the index that the channel is to be moved to</param>
        public void MoveTo(IWPFBaseTrace channel, int index)
        {
            lock (m_Lock)
            {
                // move the channel
                int chosenChannelIndex = m_lstSelectedTraces.IndexOf(channel);
                m_lstSelectedTraces.Move(chosenChannelIndex, index);
            }

            // we should have the managed count sorted, find and save 
            UpdateTraceInfo();
        }
        #endregion

        #region IWPFRestructRestrictionsPageProvider Interface Implementation

        /// <summary>
        ///cleanup our stuff
        /// </summary>
        public virtual void CleanUp()
        {
        }

        /// <summary>
        /// restrictions our page itself is subject to
        /// </summary>
        public RestrictionsType Restrictions { get { return m_model.Restrictions; } }

        #endregion //IWPFRestructRestrictionsPageProvider Interface Implementation

        /// <summary>
        /// Pairs a page trace with its time view trace so SyncWithTrace can run after the list is
        /// reordered.
        /// </summary>
        private class DoSyncHelper
        {
            private IWPFBaseTrace _baseTraceToUpdate;

            private TimeView.DTrace _timeTrace;

            public DoSyncHelper(IWPFBaseTrace newBaseTrace, TimeView.DTrace newTimeTrace)
            {
                this.BaseTraceToUpdate = newBaseTrace;
                this.TimeTrace = newTimeTrace;
            }

            public TimeView.DTrace TimeTrace 
            { 
                get
                {
                    return _timeTrace;
                }
                private set
                {
                    _timeTrace = value;
                } 
            }

            public IWPFBaseTrace BaseTraceToUpdate 
            { 
                get
                {
                    return _baseTraceToUpdate;
                }
                private set
                {
                    _baseTraceToUpdate = value;
                } 
            }
        }

    }//BasePage
}//namespace Perception.SpectralDisplay.Data
