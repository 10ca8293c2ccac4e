/*
 * Process-wide singleton that keeps one RTFormulas object for each mainframe that allows a formula
 * database, and passes their events on to outside listeners. It listens to mainframe connect and
 * disconnect events, to the start and finish of the acquisition system's default settings, and to
 * the begin and end of UpdatePerformanceManager's deferred updates. During a deferred update it
 * tears down every mainframe's formulas at the start and rebuilds them in parallel tasks at the
 * end. Each new RTFormulas is advised on the mainframe's COM connection point for formula database
 * events. The connection point and advise cookie are stored per mainframe so they can be unadvised
 * on removal. Lookups and inserts in m_dicFormulas are guarded by m_Lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using Perception.Common;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.RTFormulaDatabase.Functions;
using Perception.Win32;

namespace Perception.RTFormulaDatabase
{

    //---------------------------------------
    //-- The RTFormulasManager represents the main interface for outsiders
    public class RTFormulasManager: IDisposable
    {
        //-------------------------------------------------------------
        #region Singleton instance creation
        private static object s_Lock = new object();
        /// <summary>
        /// Created on first read of Instance; the check is repeated inside s_Lock so that
        /// concurrent first readers share one instance.
        /// </summary>
        private static RTFormulasManager s_Instance = null;
        //---
        public static RTFormulasManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    lock (s_Lock)
                    {
                        if (s_Instance == null)
                        {
                            s_Instance = new RTFormulasManager();
                        }
                    }
                }
                return s_Instance;
            }
        }
        #endregion
        //-------------------------------------------------------------
        #region public events

        //-------------------------------------------------------------
        public event RTFormulaMainFrameEvent MainFrameAdded;

        //-------------------------------------------------------------
        public event RTFormulaMainFrameEvent MainFrameRemoved;

        //-------------------------------------------------------------
        public event RTFormulaDeploymentEvent DeploymentFinished;

        //-------------------------------------------------------------
        public event RTBooleanEvent InitializationChanged;

        //-------------------------------------------------------------
        public event RTFormulaMainFrameEvent MainFrameRemoving;

        //-------------------------------------------------------------
        public event RTStorageInfoChangedEvent StorageInfoChanged;

        //-------------------------------------------------------------
        public event RTBooleanEvent ParseErrorChanged;

        //-------------------------------------------------------------
        public event RTBooleanEvent ParseWarningChanged;

        #endregion
        //--------------------------------------------
        #region private data elements

        //-------------------------------------------------------------
        ConcurrentDictionary<CtrlMainFrame, RTFormulas> m_dicFormulas = new ConcurrentDictionary<CtrlMainFrame, RTFormulas>();

        //-------------------------------------------------------------
        ConcurrentDictionary<CtrlMainFrame, IConnectionPoint> m_dicConnectionPoints = new ConcurrentDictionary<CtrlMainFrame, IConnectionPoint>();

        //-------------------------------------------------------------
        ConcurrentDictionary<CtrlMainFrame, int> m_dicAdviseCookies = new ConcurrentDictionary<CtrlMainFrame, int>();

        //-------------------------------------------------------------
        object m_Lock = new object();

        //-------------------------------------------------------------
        CtrlMainFrames m_Mainframes;

        //-------------------------------------------------------------
        RTFunctionInfos m_RTFunctionInfos;

        //-------------------------------------------------------------
        CtrlAcquisitionSystem m_AcquisitionSystem;

        //-------------------------------------------------------------
        RTFormulaDatabaseRPC m_RpcServer;

        #endregion
        //--------------------------------------------
        #region private constructor
        //-------------------------------------------------------------
        private RTFormulasManager()
        {
            // This replaces the empty dictionary created by the field initializer with another
            // empty one.
            m_RTFunctionInfos = RTFunctionInfos.Instance;
            m_dicFormulas = new ConcurrentDictionary<CtrlMainFrame, RTFormulas>();

            // Without an acquisition system m_Mainframes stays null: both deferred-update handlers
            // return early and no connect events arrive, so the manager stays empty.
            m_AcquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            if (m_AcquisitionSystem != null)
            {
                m_AcquisitionSystem.SetDefaultSettingsStarted += AcquisitionSystem_SetDefaultSettingsStarted;
                m_AcquisitionSystem.SetDefaultSettingsFinished += AcquisitionSystem_SetDefaultSettingsFinished;

                m_Mainframes = m_AcquisitionSystem.MainFrames;
            }
            else
            {
                m_Mainframes = null;
            }

            if (m_Mainframes != null)
            {
                m_Mainframes.MainFrameConnected += mainframes_MainFrameConnected;
                m_Mainframes.MainFrameDisconnected += mainframes_MainFrameDisconnected;
            }

            // Runs the end-of-deferral handler once with the current action before subscribing. If
            // that action matches, mainframes that are already connected get their formulas built
            // during construction. Only then are the begin and end events subscribed.
            UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.CurrentAction);
            UpdatePerformanceManager.BeginDeferUpdates += UpdatePerformanceManager_BeginDeferUpdates;
            UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
        }
        //-------------------------------------------------------------
        void AcquisitionSystem_SetDefaultSettingsFinished()
        {
            // GetFormulas returns a snapshot list, so adds or removals made while Initialize runs
            // do not disturb this loop.
            foreach (RTFormulas f in this.GetFormulas())
            {
                if (f != null)
                {
                    f.Initialize();
                }
            }
        }

        //-------------------------------------------------------------
        void AcquisitionSystem_SetDefaultSettingsStarted()
        {
            // Clears every formulas object before default settings start; the finished handler
            // later calls Initialize on the same objects.
            foreach (RTFormulas f in this.GetFormulas())
            {
                if (f != null)
                {
                    f.Clear();
                }
            }
        }
        //-------------------------------------------------------------
        private void UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // Only state changes and mainframe-info refreshes trigger the teardown. For an action
            // that is only REFRESH_SENSORS, this handler does nothing, and the end handler finds
            // the existing entries, creates none and only initializes them again.
            if ((action == UpdatePerformanceManager.Action.STATE_CHANGED) ||
                (action == UpdatePerformanceManager.Action.REFRESH_MAINFRAME_INFOS) ||
                ((action & UpdatePerformanceManager.Action.REFRESH_MAINFRAME_INFO_MASK) == UpdatePerformanceManager.Action.REFRESH_MAINFRAME_INFO_MASK))
            {
                //Before we start, we cleanup all the formulas just in case -> clear the deviceinfos ...
                if (m_Mainframes == null)
                {
                    return;
                }

                // The mainframes are copied into a list first, so the loop does not iterate
                // m_Mainframes while entries are being removed.
                List<CtrlMainFrame> mainframes = new List<CtrlMainFrame>();
                foreach (CtrlMainFrame mf in m_Mainframes)
                {
                    mainframes.Add(mf);
                }

                foreach (CtrlMainFrame mf in mainframes)
                {
                    // Reuses the disconnect path, so MainFrameRemoving and MainFrameRemoved are
                    // raised for each mainframe here too, and each COM advise is undone.
                    this.mainframes_MainFrameDisconnected(this, mf);
                }
            }
        }

        //-------------------------------------------------------------
        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // Besides the actions handled at the start of the deferral, a set REFRESH_SENSORS bit
            // also triggers the rebuild here.
            if ((action == UpdatePerformanceManager.Action.STATE_CHANGED) ||
                (action == UpdatePerformanceManager.Action.REFRESH_MAINFRAME_INFOS) ||
                ((action & UpdatePerformanceManager.Action.REFRESH_MAINFRAME_INFO_MASK) == UpdatePerformanceManager.Action.REFRESH_MAINFRAME_INFO_MASK) ||
                ((action & UpdatePerformanceManager.Action.REFRESH_SENSORS) == UpdatePerformanceManager.Action.REFRESH_SENSORS))
            {
                if (m_Mainframes == null)
                {
                    return;
                }

                // One task per mainframe fetches or creates its formulas. The tasks share only
                // createdMainframes, which is locked while adding to it.
                List<Task> taskList = new List<Task>();
                List<CtrlMainFrame> createdMainframes = new List<CtrlMainFrame>();
                // The lambda captures the foreach variable, which the C# language makes a fresh
                // variable for each iteration, so each task sees its own mainframe.
                foreach (CtrlMainFrame mainframe in m_Mainframes)
                {
                    //Order is important, since ICtrlRTFormulaDB Interface has to be queried before subscribing to events
                    taskList.Add(System.Threading.Tasks.Task.Factory.StartNewInMta(
                        () =>
                        {
                            bool createdNew = false;
                            // createNew is true, so a missing entry is created if the mainframe
                            // allows a formula database.
                            this.GetRTFormulasFromMainframe(mainframe, true, out createdNew);
                            if (createdNew)
                            {
                                lock (createdMainframes)
                                {
                                    createdMainframes.Add(mainframe);
                                }

                            }
                        }
                        ));

                }

                // Every task must finish before MainFrameAdded is raised, so listeners run on this
                // thread and find every new formulas object already registered.
                foreach (Task task in taskList)
                {
                    task.Wait();
                }

                // Only mainframes whose formulas were newly created in this pass are announced;
                // mainframes that already had an entry are skipped.
                foreach (CtrlMainFrame createdMainframe in createdMainframes)
                {

                    if (MainFrameAdded != null)
                    {
                        MainFrameAdded(createdMainframe);
                    }

                }

                // Initialize then runs on every formulas object, including those just created,
                // which GetRTFormulasFromMainframe has already initialized once.
                AcquisitionSystem_SetDefaultSettingsFinished();
            }
        }

        //-------------------------------------------------------------
        private void mainframes_MainFrameDisconnected(object sender, CtrlMainFrame mainframe)
        {
            // Raised before any teardown, so listeners can still reach this mainframe's formulas
            // through GetRTFormulasFromMainframe.
            if (MainFrameRemoving != null)
            {
                MainFrameRemoving(mainframe);
            }

            RTFormulas formulas = null;
            lock (m_Lock)
            {
                // The entry is unsubscribed and removed under m_Lock, the same lock that guards
                // lookup and insert in GetRTFormulasFromMainframe.
                if (m_dicFormulas.ContainsKey(mainframe))
                {
                    formulas = m_dicFormulas[mainframe];
                    if (formulas != null)
                    {
                        //-- stop listening
                        formulas.FormulasDeploymentFinished -= formulas_FormulasDeploymentFinished;
                        formulas.InitializationChanged -= formulas_InitializationChanged;
                        formulas.StorageInfoChanged -= formulas_StorageInfoChanged;
                        formulas.ParseErrorChanged -= formulas_ParseErrorChanged;
                        formulas.ParseWarningChanged -= formulas_ParseWarningChanged;
                    }
                    RTFormulas oldValue = null;
                    m_dicFormulas.TryRemove(mainframe, out oldValue);
                }
            }

            // The COM connection point is unadvised before the formulas object is disposed outside
            // the lock, so COM callbacks stop being routed to it first.
            this.CleanupForMainframe(mainframe);

            //-- manually clean-up
            if (formulas != null)
            {
                formulas.Dispose();
            }

            if (MainFrameRemoved != null)
            {
                MainFrameRemoved(mainframe);
            }
        }

        //-------------------------------------------------------------
        private void mainframes_MainFrameConnected(object sender, CtrlMainFrame mainframe)
        {
            // While a deferred update is running, connect events are ignored here; the
            // end-of-deferral handler builds formulas for all mainframes instead.
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                //-- define beginning and end for adding devices in UpdatePerformanceManager!
                return;
            }

            bool createdNew = false;
            // MainFrameAdded fires only when a new entry was created; afterwards every formulas
            // object is initialized again.
            this.GetRTFormulasFromMainframe(mainframe, true, out createdNew);
            if (createdNew && MainFrameAdded != null)
            {
                MainFrameAdded(mainframe);
            }

            AcquisitionSystem_SetDefaultSettingsFinished();
        }
        #endregion
        //-------------------------------------------------------------
        #region public member functions

        /// <summary>
        /// get the RTFormulas interface (no event handling) 
        /// </summary>
        //-------------------------------------------------------------
        public RTFormulas GetRTFormulasFromMainframe(CtrlMainFrame mainframe)
        {
            // createNew is false here, so createdNew stays false and MainFrameAdded is not raised
            // from this method. The result is the existing entry or null.
            bool createdNew = false;
            RTFormulas f = this.GetRTFormulasFromMainframe(mainframe, false, out createdNew);
            if (createdNew && MainFrameAdded != null)
            {
                MainFrameAdded(mainframe);
            }
            return f;
        }

        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        RTFormulas GetRTFormulasFromMainframe(CtrlMainFrame mainframe, bool createNew, out bool createdNew)
        {
            // Example: for a mainframe already in m_dicFormulas, the stored object is returned at
            // once, whatever createNew says. For an unknown mainframe with createNew false, or
            // with RTFDBAllowed false, null is returned and nothing is stored.
            createdNew = false;
            if (mainframe == null)
            {
                return null;
            }

            RTFormulas formulas = null;
            // The check and the insert share one lock, so two concurrent callers for the same
            // mainframe create only one RTFormulas, and only the caller that inserted it sees
            // createdNew as true.
            lock (m_Lock)
            {
                if (m_dicFormulas.ContainsKey(mainframe))
                {
                    return m_dicFormulas[mainframe];
                }

                if (!createNew)
                {
                    return null;
                }
                
                if (!mainframe.RTFDBAllowed)
                {
                    return null;
                }
                

                //-- create the specific interface object...
                formulas = new RTFormulas(this.GetIRTFormulaDBWrapperInterface(mainframe),
                                    new RTFSourcesManaged(mainframe.RTFSources),
                                    (IProblemProviderOwner)mainframe, null);
                m_dicFormulas.TryAdd(mainframe, formulas);
                createdNew = true;
            }
            // The COM subscription, Initialize and the event subscriptions run after the lock is
            // released, and only for a newly created entry, because the earlier branches return
            // inside the lock.
            HookFormulasToEventsInterface(mainframe, formulas); //-- subscribe to COM

            // Initialize runs before the manager subscribes to the formulas' events, so any event
            // raised during this first initialization is not passed on.
            formulas.Initialize();
            formulas.FormulasDeploymentFinished += formulas_FormulasDeploymentFinished; //-- subscribe to user interface
            formulas.InitializationChanged += formulas_InitializationChanged;           //-- subscribe to user interface
            formulas.StorageInfoChanged += formulas_StorageInfoChanged;                 //-- subscribe to user interface
            formulas.ParseErrorChanged += formulas_ParseErrorChanged;                   //-- subscribe to user interface
            formulas.ParseWarningChanged += formulas_ParseWarningChanged;               //-- subscribe to user interface
            return formulas;
        }

        //-------------------------------------------------------------
        void formulas_StorageInfoChanged(RTFormulas sender, int storageUsed, int storedLimit)
        {
            // Passed on with the original RTFormulas as sender, so listeners can map it back to
            // its mainframe with GetMainframe.
            if (StorageInfoChanged != null)
            {
                StorageInfoChanged(sender, storageUsed, storedLimit);
            }
        }

        //-------------------------------------------------------------
        void formulas_InitializationChanged(RTFormulas sender, bool initialized)
        {
            if (InitializationChanged != null)
            {
                InitializationChanged(sender, initialized);
            }
        }

        //-------------------------------------------------------------
        void formulas_FormulasDeploymentFinished(RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            if (DeploymentFinished != null)
            {
                DeploymentFinished(sender, reason, status);
            }
        }

        //-------------------------------------------------------------
        void formulas_ParseErrorChanged(RTFormulas sender, bool parseError)
        {
            if (ParseErrorChanged != null)
            {
                ParseErrorChanged(sender, parseError);
            }
        }

        //-------------------------------------------------------------
        void formulas_ParseWarningChanged(RTFormulas sender, bool parseWarning)
        {
            if (ParseWarningChanged != null)
            {
                ParseWarningChanged(sender, parseWarning);
            }
        }

        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public CtrlMainFrame GetMainframe(RTFormulas formulas)
        {
            // Searches the dictionary by reference under m_Lock; it returns null when the formulas
            // object is not registered or has been removed.
            if (formulas == null)
            {
                return null;
            }
            lock (m_Lock)
            {
                foreach (KeyValuePair<CtrlMainFrame, RTFormulas> kVal in m_dicFormulas)
                {
                    if (kVal.Value == formulas)
                    {
                        return kVal.Key;
                    }
                }
            }

            return null;
        }

        #endregion
        //--------------------------------------------
        #region private utility functions
        //-------------------------------------------------------------
        bool HookFormulasToEventsInterface(CtrlMainFrame mf, RTFormulas formulas)
        {
            // Succeeds only when the mainframe's COM interface is a connection point container,
            // the container has a point for the formula database event interface, and Advise
            // returns a non-zero cookie.
            bool attachSuccessful = false;
            // Obtained by reflection on a non-public property; see GetICtrlMainFrameInterface.
            Perception.ILO.Interops.Engine.ICtrlMainFrame icmf = this.GetICtrlMainFrameInterface(mf);
            if (icmf != null)
            {
                IConnectionPointContainer icpc = icmf as IConnectionPointContainer;
                if (icpc != null)
                {
                    // The IID of the event interface selects which connection point to look up.
                    Guid riid = typeof(Perception.ILO.Interops.Engine._ICtrlRTFormulaDBEvents).GUID;
                    IConnectionPoint ip;
                    icpc.FindConnectionPoint(ref riid, out ip);
                    if (ip != null)
                    {
                        m_dicConnectionPoints[mf] = ip;
                        int cookie = 0;
                        // The formulas object is registered as the event sink for this connection
                        // point.
                        ip.Advise(formulas, out cookie);
                        // A zero cookie counts as failure. The stored connection point is removed,
                        // so a later unhook finds no cookie and does nothing.
                        if (cookie == 0)
                        {
                            //== cleanup
                            IConnectionPoint oldValue = null;
                            m_dicConnectionPoints.TryRemove(mf, out oldValue);
                            ip = null;
                        }
                        else
                        {
                            // The cookie is needed later for Unadvise in
                            // UnhookFormulasFromEventsInterface.
                            m_dicAdviseCookies[mf] = cookie;
                            attachSuccessful = true;
                        }
                    }


                }
            }

            // Failure is reported only as an assertion; the caller goes on to initialize and use
            // the formulas object.
            if (!attachSuccessful)
            {
                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("ERROR: Unable to subsribe to the _ICtrlRTFormulaDBEvents interface for mf: {0}", mf.Name));
            }


            return attachSuccessful;
        }
        //-------------------------------------------------------------
        void UnhookFormulasFromEventsInterface(CtrlMainFrame mf)
        {
            // Acts only when a cookie was recorded. The connection point is unadvised, errors from
            // Unadvise are reported but not rethrown, and then both dictionary entries are
            // removed, so a second call for the same mainframe does nothing.
            if (m_dicAdviseCookies.ContainsKey(mf))
            {
                int cookie = m_dicAdviseCookies[mf];
                if (cookie != 0)
                {
                    if (m_dicConnectionPoints.ContainsKey(mf))
                    {
                        IConnectionPoint ip = m_dicConnectionPoints[mf];
                        if (ip != null)
                        {
                            try
                            {
                                ip.Unadvise(cookie);
                            }
                            catch (Exception ex)
                            {
                                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                            }
                            ip = null;
                        }

                        IConnectionPoint oldValue;
                        m_dicConnectionPoints.TryRemove(mf, out oldValue);
                    }
                }

                int oldValueInt = 0;
                m_dicAdviseCookies.TryRemove(mf, out oldValueInt);
            }
        }


        //-------------------------------------------------------------
        Perception.ILO.Interops.Engine.ICtrlMainFrame GetICtrlMainFrameInterface(CtrlMainFrame mainframe)
        {
            if (mainframe == null)
            {
                return null;
            }

            // Reads the non-public instance property ComInterface by reflection; the as-cast
            // yields null if the value is not an ICtrlMainFrame.
            return mainframe.GetType().GetProperty("ComInterface", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty).GetValue(mainframe, null) as Perception.ILO.Interops.Engine.ICtrlMainFrame;
        }

        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        Perception.ILO.Engine.IRTFormulaDBWrapper GetIRTFormulaDBWrapperInterface(CtrlMainFrame mainframe)
        {
            if (mainframe == null)
            {
                return null;
            }

            // Same reflection pattern for the non-public RTFormulaDBWrapper property; the result
            // is passed to each new RTFormulas.
            return mainframe.GetType().GetProperty("RTFormulaDBWrapper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty).GetValue(mainframe, null) as Perception.ILO.Engine.IRTFormulaDBWrapper;
        }

        //-------------------------------------------------------------
        void CleanupForMainframe(CtrlMainFrame mf)
        {
            // Only the COM unhooking happens here; disposing the formulas object is left to the
            // callers.
            this.UnhookFormulasFromEventsInterface(mf);
        }
        //-------------------------------------------------------------
        bool disposedValue = false;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        private void Dispose(bool disposing)
        {
            // Order: the RPC server, then the acquisition-system and update-manager subscriptions,
            // then the mainframe subscriptions; after that each formulas object is unadvised and
            // disposed, and all dictionaries are cleared. No MainFrameRemoving or MainFrameRemoved
            // events are raised on this path.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (m_RpcServer != null)
                    {
                        m_RpcServer.Dispose();
                        m_RpcServer = null;
                    }

                    if (m_AcquisitionSystem != null)
                    {
                        m_AcquisitionSystem.SetDefaultSettingsStarted -= AcquisitionSystem_SetDefaultSettingsStarted;
                        m_AcquisitionSystem.SetDefaultSettingsFinished -= AcquisitionSystem_SetDefaultSettingsFinished;
                        m_AcquisitionSystem = null;
                    }

                    UpdatePerformanceManager.BeginDeferUpdates -= UpdatePerformanceManager_BeginDeferUpdates;
                    UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;

                    if (m_Mainframes != null)
                    {
                        m_Mainframes.MainFrameConnected -= mainframes_MainFrameConnected;
                        m_Mainframes.MainFrameDisconnected -= mainframes_MainFrameDisconnected;
                        m_Mainframes = null;

                    }

                    foreach (KeyValuePair<CtrlMainFrame, RTFormulas> kVal in m_dicFormulas)
                    {
                        //remove triggers
                        RTFormulas form = kVal.Value;
                        CtrlMainFrame mf = kVal.Key;

                        this.CleanupForMainframe(mf);

                        //cleanup functions
                        if (form != null)
                        {
                            form.Dispose();
                        }
                    }


                    // After clearing, GetFormulas and GetMainframes return empty collections.
                    m_dicFormulas.Clear();
                    m_dicConnectionPoints.Clear();
                    m_dicAdviseCookies.Clear();

                    m_RTFunctionInfos = null;
                }

                this.disposedValue = true;

            }
        }

        /// <summary>
        /// Dispose all resources
        /// </summary>
        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion

        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
        public void SetRPCCallBackManager(Perception.RPC_Callback.IRPC_CallbackManager RPC_CallbackManager)
        {
            // Replaces any existing RPC server; the new one is owned by the manager and disposed
            // in Dispose.
            if (m_RpcServer != null)
            {
                m_RpcServer.Dispose();
            }
            m_RpcServer = new RTFormulaDatabaseRPC(RPC_CallbackManager);
        }


        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public ReadOnlyCollection<RTFormulas> GetFormulas()
        {
            // Copies the values into a new list, so the returned collection does not change with
            // later adds or removals.
            List<RTFormulas> formulas = new List<RTFormulas>();
            foreach (KeyValuePair<CtrlMainFrame, RTFormulas> kVal in m_dicFormulas)
            {
                formulas.Add(kVal.Value);
            }

            return new ReadOnlyCollection<RTFormulas>(formulas);
        }

        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public ReadOnlyCollection<CtrlMainFrame> GetMainframes()
        {
            // Lists only mainframes that currently have a formulas entry, not every connected
            // mainframe.
            List<CtrlMainFrame> mainframes = new List<CtrlMainFrame>();
            foreach (KeyValuePair<CtrlMainFrame, RTFormulas> kVal in m_dicFormulas)
            {
                if (!mainframes.Contains(kVal.Key))
                {
                    mainframes.Add(kVal.Key);
                }
            }

            return new ReadOnlyCollection<CtrlMainFrame>(mainframes);
        }
                
    }
}
