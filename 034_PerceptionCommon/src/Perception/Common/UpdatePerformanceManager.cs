namespace Perception.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Brackets work that changes much at once (loading a workbench, connecting mainframes, closing):
    /// FireBeginDeferUpdatesEvent tells the listeners to hold their updates back, FireEndDeferUpdatesEvent
    /// that the work is done and they may refresh once. CurrentAction holds the actions still running
    /// (None when nothing is deferred); begins and ends of the same action may nest.
    /// </summary>
    public static class UpdatePerformanceManager
    {
        /// <summary>
        /// The kinds of work; flags, so that an action can be marked (e.g. Busy for work done in the
        /// background) and CurrentAction can hold several.
        /// </summary>
        [Flags]
        public enum Action : long
        {
            None = 0,
            Load = 1L << 0,
            Loading_Vwb = 1L << 1,
            Closing = 1L << 2,
            WorkbenchStart = 1L << 3,
            BeginWorkbookShown = 1L << 4,
            ApplicationInitializing = 1L << 5,
            InitializationConnectMainframe = 1L << 6,
            MainframeConnection = 1L << 7,
            SetMainframeConnections = 1L << 8,
            AddComponent = 1L << 9,
            AddSheetsDataToSheets = 1L << 10,
            RecorderSettings = 1L << 11,
            BasicSetupsChanged = 1L << 12,
            TemplateChanged = 1L << 13,
            ACQ_START = 1L << 14,
            STATE_CHANGED = 1L << 15,
            REFRESH_MAINFRAME_INFOS = 1L << 16,
            REFRESH_SENSORS = 1L << 17,
            ReplayStarted = 1L << 18,
            SetupNotSet = 1L << 19,
            ScanNotReady = 1L << 20,
            MainframeDisplaysUpdate = 1L << 21,
            InitializeDisplaySensors = 1L << 22,
            NewCalibrationReceived = 1L << 23,
            CalibrationPointsDownloaded = 1L << 24,
            AlarmValueChanged = 1L << 25,
            Experiment = 1L << 26,
            Busy = 1L << 27,

            /// <summary>
            /// Set in every action that refreshes the mainframes' information.
            /// </summary>
            REFRESH_MAINFRAME_INFO_MASK = REFRESH_MAINFRAME_INFOS
        }

        private static readonly object s_Lock = new object();
        private static readonly List<Action> s_Running = new List<Action>();

        public static event UpdatePerformanceManagerEventHandler BeginDeferUpdates;

        public static event UpdatePerformanceManagerEventHandler EndDeferUpdates;

        /// <summary>
        /// The actions begun and not yet ended, combined; None when nothing is deferred.
        /// </summary>
        public static Action CurrentAction
        {
            get
            {
                lock (s_Lock)
                {
                    Action current = Action.None;
                    foreach (Action action in s_Running)
                    {
                        current |= action;
                    }
                    return current;
                }
            }
        }

        public static void FireBeginDeferUpdatesEvent(Action action)
        {
            lock (s_Lock)
            {
                s_Running.Add(action);
            }
            UpdatePerformanceManagerEventHandler handler = BeginDeferUpdates;
            if (handler != null)
            {
                handler(action);
            }
        }

        /// <summary>
        /// Ends the action; the listeners are told after it has left CurrentAction.
        /// </summary>
        public static void FireEndDeferUpdatesEvent(Action action)
        {
            lock (s_Lock)
            {
                s_Running.Remove(action);
            }
            UpdatePerformanceManagerEventHandler handler = EndDeferUpdates;
            if (handler != null)
            {
                handler(action);
            }
        }
    }
}
