using DataSrcManager;
using Perception.Common;
using Perception.Components;
using Perception.Win32;
using RecordingInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TimeDisplayLib;
using TimeView;

namespace Perception.UserKeys
{
    /// <summary>
    /// Encapsulate functions to manipulate displays.
    /// </summary>
    public static class DisplayHelper
    {

        /// <summary>
        /// The invoker delegate for <see cref="DoAction(Display, ActionType)"/>.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="action">The <see cref="ActionType"/></param>
        /// <returns>The actionresult when the action was taken</returns>
        internal delegate ActionResultType ActionTypeDelegate(Display aDisplay, ActionType action);


        /// <summary>
        /// Gets the IDataSrc instance of the active <see cref="DTrace"/>
        /// in the currently active display.
        /// </summary>
        /// <remarks>
        /// <para>Please note that the IDataSource instance that implements the IDataSrc can change
        /// under circumstances. E.g., if you choose to change the review mode, or
        /// if the currently review file got cut, or edited, the source instance has to be recreated.
        /// As source needed in itself the source instance has the potential to be outdated quickly.</para>
        /// <para>Beware of that before you use it elsewhere.</para>
        /// </remarks>
        /// <returns>The IDataSrc instance or null.</returns>
        public static IDataSrc GetActiveDataSource()
        {
            return GetActiveDataSource(GetActiveDisplay());
        }

        /// <summary>
        /// Gets the IDataSrc instance of the active <see cref="DTrace"/>
        /// of the active <see cref="Display"/>.
        /// </summary>
        /// <remarks>
        /// <para>Please note that the IDataSource instance that implements the IDataSrc can change
        /// under circumstances. E.g., if you choose to change the review mode, or
        /// if the currently review file got cut, or edited, the source instance has to be recreated.
        /// As source needed in itself the source instance has the potential to be outdated quickly.</para>
        /// <para>Beware of that before you use it elsewhere.</para>
        /// </remarks>
        /// <param name="aDisplay">The <see cref="Display"/>.</param>
        /// <returns>The IDataSrc instance or null.</returns>
        public static IDataSrc GetActiveDataSource(Display aDisplay)
        {
            if (aDisplay == null) { return null; }
            // No active trace means no data source, and null is returned instead of throwing.
            if (aDisplay.TimeDisplay.ActiveTrace == null) { return null; }
            return aDisplay.TimeDisplay.ActiveTrace.TraceProp.DataSrc;
        }

        /// <summary>
        /// Check which <see cref="Display"/> is currently active.
        /// </summary>
        /// <returns>The active <see cref="Display"/> or null, if no active display can be found.</returns>
        public static Display GetActiveDisplay()
        {
            var activeDisplay = ProgramProvider.Program.ComponentManager.ActiveDisplay;
            if (activeDisplay == null) { return null; }
            // The active component is looked up again by user name to obtain the concrete Display.
            // If several displays share the name, the first one found is returned.
            return GetDisplayByUserName(activeDisplay.UserName);
        }

        /// <summary>
        /// Gets a (one and only) display that was created by the 
        /// display creation makro.
        /// </summary>
        /// <param name="cDisplayName">The display name (user name) to search for</param>
        /// <returns>null, if there is no display that was created, 
        /// the first one, that was created, else</returns>
        public static Display GetDisplayByUserName(string cDisplayName)
        {
            IProgram program = ProgramProvider.Program;
            if (program == null) { return null; }

            ReadOnlyCollection<IDisplay> allDisplays = null;
            allDisplays = program.ComponentManager.GetAllOfType<IDisplay>();
            if (allDisplays == null) { return null; }

            foreach (IDisplay display in allDisplays)
            {
                // The name comparison is exact and case-sensitive. A null name matches only a
                // display whose user name is also null.
                if (display.UserName == cDisplayName)
                {
                    // A matching component that is not a Display gives null here, not a search for
                    // further matches.
                    return display as Display;
                }
            }
            return null;
        }

        /// <summary>
        /// Get all trace names in a display.
        /// </summary>
        /// <param name="aDisplay">The display.</param>
        /// <param name="aTraceNames">Out prameter that will receive a list of trace names</param>
        public static void GetDisplayTraceNames(Display aDisplay, out object aTraceNames)
        {
            aTraceNames = null;
            List<string> traceNames = new List<string>();
            DLayout layout = aDisplay.TimeDisplay.CtlLayout;

            // The layout collections are 1-based, hence the loops from 1 to Count inclusive.
            // Traces without a data source name are left out of the list.
            for (int nPage = 1; nPage <= layout.Pages.Count; nPage++)
            {
                DPage page = layout.Pages[nPage];
                for (int nPane = 1; nPane <= page.Panes.Count; nPane++)
                {
                    DPane pane = page.Panes[nPane];
                    for (int nTrace = 1; nTrace <= pane.Traces.Count; nTrace++)
                    {
                        if (pane.Traces[nTrace].TraceProp.DataSourceName != null)
                        {
                            traceNames.Add(pane.Traces[nTrace].TraceProp.DataSourceName);
                        }
                    }
                }
            }

            aTraceNames = traceNames;
        }

        /// <summary>
        /// Get the first <see cref="DTrace"/> with the specified data trace name.
        /// </summary>
        /// <param name="aDisplay">The display.</param>
        /// <param name="DataSourceName">The (exact) name for the data source.</param>
        /// <returns>The <see cref="DTrace"/>, or null if no such trace was found.</returns>
        public static DTrace GetDisplayTrace(Display aDisplay, string DataSourceName)
        {
            int nPage, nPane;
            return GetDisplayTrace(aDisplay, DataSourceName, out nPage, out nPane);
        }

        /// <summary>
        /// Get the first <see cref="DTrace"/> with the specified data trace name and its location.
        /// </summary>
        /// <param name="aDisplay">The display.</param>
        /// <param name="DataSourceName">The (exact) name for the data source.</param>
        /// <param name="nPage">Receives the page of the trace, or -1.</param>
        /// <param name="nPane">Receives the pane of the trace, or -1.</param>
        /// <returns>The <see cref="DTrace"/>, or null if no such trace was found.</returns>
        public static DTrace GetDisplayTrace(Display aDisplay, string DataSourceName, out int nPage , out int nPane)
        {
            // These stay at -1 when nothing matches, alongside the null return.
            nPage = -1;
            nPane = -1;
            DLayout layout = aDisplay.TimeDisplay.CtlLayout;
            for (int i = 1; i <= layout.Pages.Count; i++)
            {
                DPage page = layout.Pages[i];
                for (int j = 1; j <= page.Panes.Count; j++)
                {
                    DPane pane = page.Panes[j];
                    for (int k = 1; k <= pane.Traces.Count; k++)
                    {
                        // The name comparison ignores case. The first match in page, pane and
                        // trace order wins, and its page and pane are reported as 1-based indexes.
                        if (String.Compare(pane.Traces[k].TraceProp.DataSourceName, DataSourceName, true) == 0)
                        {
                            nPage = i;
                            nPane = j;
                            return pane.Traces[k];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get the <see cref="DTrace"/>s with the specified data trace name.
        /// </summary>
        /// <param name="aDisplay">The display.</param>
        /// <param name="DataSourceName">The (exact) name for the data source.</param>
        /// <param name="aDTraces">Receives all traces with the specified datasource</param>
        /// <remarks>
        /// <para>This version extends the function <see cref="GetDisplayTrace(Display, string)"/>
        /// to return a list of <see cref="DTrace"/>s that have the specified data source</para>
        /// </remarks>
        public static void GetDisplayTraces(Display aDisplay, string DataSourceName, out object aDTraces)
        {
            aDTraces = null;
            List<DTrace> dTraces = new List<DTrace>();
            DLayout layout = aDisplay.TimeDisplay.CtlLayout;
            for (int i = 1; i <= layout.Pages.Count; i++)
            {
                DPage page = layout.Pages[i];
                for (int j = 1; j <= page.Panes.Count; j++)
                {
                    DPane pane = page.Panes[j];
                    for (int k = 1; k <= pane.Traces.Count; k++)
                    {
                        // Case-insensitive match as in GetDisplayTrace. The list is empty, not
                        // null, when nothing matches.
                        if (string.Compare(pane.Traces[k].TraceProp.DataSourceName, DataSourceName, true) == 0)
                        {
                            dTraces.Add(pane.Traces[k]);
                        }
                    }
                }
            }

            aDTraces = dTraces;
        }

        /// <summary>
        /// Get all <see cref="DTrace"/>s in the display.
        /// </summary>
        /// <param name="aDisplay">The display.</param>
        /// <param name="aDTraces">Receives all traces of the display</param>
        public static void GetAllDisplayTraces(Display aDisplay, out object aDTraces)
        {
            aDTraces = null;
            List<DTrace> dTraces = new List<DTrace>();
            DLayout layout = aDisplay.TimeDisplay.CtlLayout;
            for (int i = 1; i <= layout.Pages.Count; i++)
            {
                DPage page = layout.Pages[i];
                for (int j = 1; j <= page.Panes.Count; j++)
                {
                    DPane pane = page.Panes[j];
                    for (int k = 1; k <= pane.Traces.Count; k++)
                    {
                        dTraces.Add(pane.Traces[k]);
                    }
                }
            }

            aDTraces = dTraces;
        }

        /// <summary>
        /// Set the display background color.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="BackGroundColor">The desired background color.</param>
        public static void SetDisplayBackgroundColor(Display aDisplay, Color BackGroundColor)
        {
            // The colour is stored as an OLE colour value in the layout's page properties, so it
            // applies to the whole layout.
            aDisplay.TimeDisplay.CtlLayout.LayoutProp.PageProp.BackgroundColor =
            (uint)ColorTranslator.ToOle(BackGroundColor);
        }

        /// <summary>
        /// Sets the background grid color.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="GridColor">The grid color.</param>
        public static void SetDisplayGridColor(Display aDisplay, Color GridColor)
        {
            aDisplay.TimeDisplay.CtlLayout.LayoutProp.PaneProp.GridColor =
            (uint)ColorTranslator.ToOle(GridColor);
        }

        /// <summary>
        /// Gets the display background color.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <returns>The background color.</returns>
        public static Color GetDisplayBackgroundColor(Display aDisplay)
        {
            uint nOleColor =
                aDisplay.TimeDisplay.CtlLayout.LayoutProp.PageProp.BackgroundColor;
            // The stored uint is cast back to int for ColorTranslator.FromOle, mirroring the cast
            // in the setter.
            return ColorTranslator.FromOle((int)nOleColor);
        }

        /// <summary>
        /// Gets the background grid color.
        /// </summary>
        /// <param name="aDisplay">The display.</param>
        /// <returns>The backgroundgrid color.</returns>
        public static Color GetDisplayGridColor(Display aDisplay)
        {
            uint nOleColor =
                aDisplay.TimeDisplay.CtlLayout.LayoutProp.PaneProp.GridColor;
            return ColorTranslator.FromOle((int)nOleColor);
        }

        /// <summary>
        /// Adds a trace to the display for the specified datasource.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <remarks>
        /// <para>If the trace contains velocities, the additional traces for the position data will
        /// <strong>not</strong> be added. Use <see cref="Display.AddDataSource(string)" /> for that.</para>
        /// <para>Use <see cref="ShowZeroLine(DTrace, bool)" /> to show or hide the zero line for the trace.</para>
        /// </remarks>
        /// <param name="nPage">The page.</param>
        /// <param name="nPane">The pane.</param>
        /// <param name="DataSourceName">The (exact) name for the data source.</param>
        /// <returns>The added <see cref="DTrace"/>, or null if the trace couldn't be added.</returns>
        public static DTrace AddTrace(Display aDisplay , int nPage, int nPane, string DataSourceName)
        {
            // Page and pane are 1-based. Out-of-range indexes return null instead of throwing.
            if (nPage < 1 || nPage > aDisplay.TimeDisplay.CtlLayout.Pages.Count)
            {
                return null;
            }

            DPage page = aDisplay.TimeDisplay.CtlLayout.Pages[nPage];
        
            if (page == null)
            {
                return null;
            }

            if (nPane < 1 || nPane > page.Panes.Count)
            {
                return null;
            }

            DTrace dtrace;
            page.Panes[nPane].Traces.AddDataSource(out dtrace, DataSourceName);
            return dtrace;
        }

        /// <summary>
        /// Deletes all traces with the specified data source.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="DataSourceName">The (exact) name for the data source.</param>
        /// <returns>True if traces were deleted, false if no such trace was found.</returns>
        public static bool DeleteTrace(Display aDisplay, string DataSourceName)
        {
            object dTracesO;
            // All matching traces are collected first and deleted afterwards. Deleting while
            // walking the pane collections would shift their 1-based indexes.
            GetDisplayTraces(aDisplay, DataSourceName, out dTracesO);
            if (dTracesO == null) { return false; }
            List<DTrace> dTraces = dTracesO as List<DTrace>;
            // An empty result, with no matching trace, reports false, and nothing is deleted.
            if (dTraces.Count == 0) { return false; }

            for (int i = 0; i < dTraces.Count; i++)
            {
                dTraces[i].Delete();
            }

            return true;
        }

        /// <summary>
        /// Sets the review mode for the display to average or overlay.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="ReviewType">Type of the review.</param>
        public static void SetViewMode(Display aDisplay, ReviewModeType ReviewType)
        {
            aDisplay.TimeDisplay.ReviewType = ReviewType;
        }

        /// <summary>
        /// Gets the current review mode for the display.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="ReviewType">Receives the review mode type of the
        /// active trace in the display.</param>
        public static void GetViewMode(Display aDisplay, out ReviewModeType ReviewType)
        {
            ReviewType = aDisplay.TimeDisplay.ReviewType;
        }

        /// <summary>
        /// Sets the trace color.
        /// </summary>
        /// <param name="Trace"><see cref="DTrace"/> with the trace that needs to be changed</param>
        /// <param name="TraceColor">New color for the trace</param>
        /// <remarks>
        /// <para>Set <see cref="DTraceProp.OverridePrimaryColor"/>
        /// to true, if needed</para>
        /// </remarks>
        public static void SetTraceColor(DTrace Trace, Color TraceColor)
        {
            if (Trace == null) { return; }

            // The override flag is switched on before the colour is written. Callers therefore do
            // not have to set OverridePrimaryColor themselves.
            if (Trace.TraceProp.OverridePrimaryColor == false) 
            {
                Trace.TraceProp.OverridePrimaryColor = true;
            }
 
            // Colours are stored as OLE colour values, which ColorTranslator converts to and from
            // System.Drawing.Color. The uint/int casts only reinterpret that value.
            Trace.TraceProp.PrimaryColor = 
                (uint)ColorTranslator.ToOle(TraceColor);
        }

        /// <summary>
        /// Gets the current color of a trace of the display.
        /// </summary>
        /// <param name="Trace">The displays <see cref="DTrace"/></param>
        /// <returns>The traces color.</returns>
        public static Color GetTraceColor(DTrace Trace)
        {
            return ColorTranslator.FromOle((int)Trace.TraceProp.PrimaryColor);
        }

        /// <summary>
        /// Overrides whether the zero-line should be shown for the trace.
        /// </summary>
        /// <param name="Trace">The displays <see cref="DTrace"/></param>
        /// <param name="bShow">If true, the zero line will be shown.</param>
        public static void ShowZeroLine(DTrace Trace, bool bShow)
        {
            if (Trace == null) { return; }
            Trace.TraceProp.ShowZeroLine = bShow;
        }

        /// <summary>
        /// Sets the specifieds traces high and low ranges.
        /// </summary>
        /// <param name="Trace">The trace</param>
        /// <param name="dHigh">The new high value.</param>
        /// <param name="dLow">The new low value.</param>
        /// <remarks> <br></br>
        /// <para>If the traces range was adjusted and the display is in normal
        /// display mode it will behave like a fixed trace.</para>
        /// </remarks>
        public static void SetTraceFixedRange(DTrace Trace, double dHigh, double dLow)
        {
            if (Trace == null) { return; }
            // A null trace is ignored. The high/low pair is passed through unchanged, so the
            // caller decides their order.
            Trace.TraceProp.SetFixedRange(dHigh, dLow);
        }

        /// <summary>
        /// Sets the display time.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="StartTime">The new starttime.</param>
        /// <param name="EndTime">The new endtime.</param>
        public static void SetDisplayTime(Display aDisplay, double StartTime, double EndTime)
        {
            // Times are passed straight to the time controller, with no checks on order or range.
            aDisplay.TimeDisplay.TimeController.SetTime(StartTime, EndTime);
        }

        /// <summary>
        /// Adds a pane to the display.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="nPage">The page</param>
        /// <returns>The new pane, or null if the page does not exist</returns>
        public static DPane AddPane(Display aDisplay, int nPage)
        {
            // Page index is 1-based. Pages outside 1..Count yield null.
            if (nPage < 1 || nPage > aDisplay.TimeDisplay.CtlLayout.Pages.Count)
            {
                return null;
            }

            DPane pane =
                aDisplay.TimeDisplay.CtlLayout.Pages[nPage].Panes.AddPane();

            // New panes are initialised before being returned, so callers get a usable pane.
            pane.InitPane();

            return pane;
        }

        
        /// <summary>
        /// Adds a new pane to the active page of the display.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <returns>The new pane, or null if something goes wrong</returns>
        public static DPane AddPane(Display aDisplay)
        {
            // Get the active page
            if (aDisplay.TimeDisplay.CtlLayout.ActivePage == null)
            {
                return null;
            }
            DPane pane =
                aDisplay.TimeDisplay.CtlLayout.ActivePage.Panes.AddPane();
            pane.InitPane();
            return pane;
        }

        /// <summary>
        /// Completly reinits the display layout.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <remarks>
        /// <strong>You need to set the hidden zero line again.</strong>
        /// </remarks>
        /// <param name="PageCount">The page count.</param>
        /// <param name="PanesPerPage">The panes per page.</param>
        public static void ReInitDisplay(Display aDisplay, int PageCount ,int PanesPerPage)
        {
            // Counts below 1 are raised to 1, so a reinitialised display always has at least one
            // page with one pane.
            if (PageCount < 1) { PageCount = 1; }
            if (PanesPerPage < 1) { PanesPerPage = 1; }

            // Pages are 1-based and deleted from the last one down. Deleting upwards would shift
            // the remaining pages onto lower indexes and skip every other page.
            for (int i = aDisplay.TimeDisplay.CtlLayout.Pages.Count; i > 0; i--)
            {
                aDisplay.TimeDisplay.CtlLayout.Pages[i].Delete();
            }

            DPage page;
            for (int i = 0; i < PageCount; i++)
            {
                page = aDisplay.TimeDisplay.CtlLayout.Pages.AddPage();
                for (int j = 0; j < PanesPerPage; j++)
                {
                    // Each new pane is initialised immediately, as AddPane does elsewhere in this
                    // class.
                    page.Panes.AddPane().InitPane();
                } // pane
            } // page
        }
        
        /// <summary>
        /// Clear the display layout.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        public static void ClearDisplay(Display aDisplay)
        {
            // Pages are deleted from the end for the same index-shift reason as in ReInitDisplay.
            for (int i = aDisplay.TimeDisplay.CtlLayout.Pages.Count; i > 0; i--)
            {
                aDisplay.TimeDisplay.CtlLayout.Pages[i].Delete();
            }
            
            // After every page is removed, InitPages rebuilds the default page set.
            aDisplay.TimeDisplay.CtlLayout.Pages.InitPages();
        }

        /// <summary>
        /// Resets the display specified by "ActiveDisplay" to the display
        /// setting specified by the preferences.
        /// </summary>
        /// <param name="aDisplay">The display.</param>
        /// <remarks>
        /// <para>The original function extracts the Display settings from the file fixed to 
        /// "C:\Program Files (x86)\Perception\Systems\Config\Perception.pre". This is
        /// most likely wrong.
        /// Thus, this function places porperties of a dummy display into the XMLString
        /// and uses LoadDisplayCmpFromXMLString.
        /// </para>
        /// <para>As the display is new, you need to make sure, that the needed
        /// traces are loaded after this function.</para>
        /// </remarks>
        public static void ResetDisplayToPreferenceSettings(Display aDisplay)
        {
            // A fresh display is created only to obtain default properties as XML. It is disposed
            // once its XML has been loaded into the target display.
            Display templateDisplay = new Display("TmpDisplayxxxXL", false);
            string templateDisplayXMLString;
            PersistencyHelperFunctions.SaveDisplayCmpToXMLString(templateDisplay, out templateDisplayXMLString);
            //Replace template DisplayName with Display that we want to change it's properties
            templateDisplayXMLString = templateDisplayXMLString.Replace("<Name>", "<DoNotUse>");
            templateDisplayXMLString = templateDisplayXMLString.Replace("</Name>", "</DoNotUse>");
            PersistencyHelperFunctions.LoadDisplayCmpFromXMLString(aDisplay, templateDisplayXMLString);
            // Disposed only after LoadDisplayCmpFromXMLString, because the XML string is all that
            // is needed from it.
            templateDisplay.Dispose();
        }

        /// <summary>
        /// Autoconfigure the display.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="aDataSourcenames">An array with dsoure names</param>
        /// <remarks>
        /// The display is reset to the preference settings first.
        /// If no array is provides the
        /// default configuration is taken, which is to add
        /// the active channels.
        /// </remarks>
        public static void AutoConfigureDisplay(Display aDisplay, string[] aDataSourcenames = null)
        {
            // The reset comes first because it replaces the layout. Traces added before it would
            // be lost.
            ResetDisplayToPreferenceSettings(aDisplay);

            if (aDataSourcenames == null)
            {
                DataManager DataSourceManager = new DataManager();

                Array poolEntryArray;
                // Without explicit names, every pool entry matching "Active.*" of type
                // POOL_TYPE_WAVEFORMS is added.
                DataSourceManager.PoolEntries.GetNames("Active.*",
                    PoolEntryType.POOL_TYPE_WAVEFORMS, out poolEntryArray);

                // The untyped Array from the pool is copied into a string[] as expected by
                // AddDataSources. An empty pool gives an empty array.
                aDataSourcenames = new string[poolEntryArray.Length];
                int i = 0;
                foreach (string s in poolEntryArray)
                {
                    aDataSourcenames[i++] = s;
                }
            }

            aDisplay.AddDataSources(aDataSourcenames);
        }

        /// <summary>
        /// Invokes an <see cref="ActionType"/> for the specified display.
        /// </summary>
        /// <param name="aDisplay">The display</param>
        /// <param name="action">The action</param>
        /// <returns>The <see cref="ActionResultType"/></returns>
        public static ActionResultType DoAction(Display aDisplay, ActionType action)
        {
            // Invoke the command, if neccessary
            if (aDisplay.InvokeRequired)
            {
                // Use non-blocking delegates
                aDisplay.BeginInvoke(new ActionTypeDelegate(DoAction), aDisplay, action);
                // Off the UI thread the action is queued with BeginInvoke and not awaited. The
                // caller always gets Failed here, and the real result of the queued call is
                // discarded.
                return ActionResultType.Failed;
            }

            // Get the displays comInterface
            object comInterface = aDisplay.ComInterface;

            // Do the action
            return DoDisplayAction(aDisplay, comInterface as ITimeDisplay, action);
        }

        /// <summary>
        /// Does the <see cref="ActionType"/> on the specified <see cref="ITimeDisplay"/>.
        /// </summary>
        /// <param name="ctrlInvoker">The object that is used to route control invocations via.</param>
        /// <param name="itfDisplay">The <see cref="ITimeDisplay"/>.</param>
        /// <param name="action">The Action</param>
        /// <returns>The result</returns>
        /// <remarks><para>Internaly used by DoAction.</para></remarks>
        internal static ActionResultType DoDisplayAction(Control ctrlInvoker, ITimeDisplay itfDisplay, ActionType action)
        {
            if (itfDisplay == null) { return ActionResultType.Failed; }
            IDView idView = null;
            // The command is routed through the view obtained as defaultMode. Without a view, nothing
            // is invoked and Failed is returned.
            itfDisplay.GetView(DisplayModeType.defaultMode, out idView);
            if (idView == null) { return ActionResultType.Failed; }
            ActionResultType actRes;
            idView.InvokeCommand(action, out actRes);
            return actRes;
        }

        /// <summary>
        /// Gets the time of the nth marker of specified type, 
        /// either forward or backwards in time.
        /// </summary>
        /// <param name="aTrace">The trace for which the dependent marker should be found.</param>
        /// <param name="TimeMarkType">The searched marker type.</param>
        /// <param name="StartTime">The time from which to search for the marker.</param>
        /// <param name="bForwards">The search direction. True, if search should be done from StartTime into positive time direction.</param>
        /// <param name="Count">How often should the marker be found until this function returns?</param>
        /// <returns>NaN, if no marker was found. Otherweise the time of the marker in seconds.</returns>
        public static double GetMarkerTime(DTrace aTrace, TimeMarkType TimeMarkType, double StartTime = 0.0, bool bForwards = true, double Count = 1)
        {
            try
            {
                if (aTrace == null) { return double.NaN; }

                DTraceProp traceProperty = aTrace.TraceProp;
                if (traceProperty == null) { return double.NaN; }

                IDataSrc dataSource = traceProperty.DataSrc;
                if (dataSource == null) { return double.NaN; }
                if (dataSource.Properties == null) { return double.NaN; }

                // Get the name of marker datasource in the trace
                IProperty propertyOfMarkerDatasourceName = dataSource.Properties["TimeMarksDS"];
                if (propertyOfMarkerDatasourceName == null) { return double.NaN; }

                // Open a data manager
                DataManager dataManager = new DataManager();

                // Get the datasource of the markers
                IDataSrc dataSourceMarkers = dataManager.PoolEntries[propertyOfMarkerDatasourceName.Value].DataSource;

                //Data
                object markerData;
                if (bForwards)
                {
                    // Only the part of the marker data on the searched side of StartTime is
                    // requested: up to Double.MaxValue going forwards, from Double.MinValue going
                    // backwards.
                    dataSourceMarkers.Data(StartTime, Double.MaxValue, out markerData);
                }
                else
                {
                    dataSourceMarkers.Data(Double.MinValue, StartTime, out markerData);
                }

                System.Array times;
                System.Array types;
                (markerData as ITimeMarks).TimesAndTypes(out times, out types);

                // Ensure arrays are of SAME length
                long timeCount = times.GetLongLength(0);
                long typeCount = types.GetLongLength(0);
                // Times and types are read pairwise by index, so arrays of different length are
                // answered with NaN rather than reading mismatched entries.
                if (timeCount != typeCount) { return double.NaN; }

                int nTimeMarkerCounter = 0;
                double dTime = double.NaN;
                // Note that the timearray is sortet ascending and so it is possble to check,
                // if a time is greater than nTime.
                if (bForwards)
                {
                    for (long j = 0; j < timeCount; j++)
                    {
                        dTime = (double)times.GetValue(j);
                        // Compare nTime
                        if (dTime > StartTime)
                        { 
                            // Only count markers that match the searched marker type
                            if ((((TimeMarkType)types.GetValue(j)) & TimeMarkType) != 0)
                            {
                                nTimeMarkerCounter++;
                                // Count selects the nth match. With Count = 2 and matching markers
                                // after StartTime at 1.5 s and 3.0 s, the loop stops at 3.0 s.
                                if (nTimeMarkerCounter >= Count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Backwards search walks the ascending array from its end, so the first match
                    // found is the one closest before StartTime.
                    for (long j = timeCount - 1; j >= 0; j--)
                    {
                        dTime = (double)times.GetValue(j);
                        // Compare nTime
                        if (dTime < StartTime)
                        {
                            if ((((TimeMarkType)types.GetValue(j)) & TimeMarkType) != 0)
                            {
                                nTimeMarkerCounter++;
                                if (nTimeMarkerCounter >= Count)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                return (nTimeMarkerCounter >= Count) ? dTime : double.NaN;
            }
            catch (Exception e)
            {
                // Any exception along the way is reported, and the method then falls through to
                // NaN.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
            return double.NaN;
        }

        /// <summary>
        /// Specifies the zoom type
        /// </summary>
        public enum ZoomType
        {
            Zoom,
            AltZoom,
        }

        /// <summary>
        /// Creates a zoom of the area between the cursors.
        /// </summary>
        /// <param name="display">The <see cref="Display"/>.</param>
        /// <param name="zoomType">The desired <see cref="ZoomType"/>.</param>
        /// <returns>True if a zoom view could be created, else false.</returns>
        public static bool ZoomBetweenCursors(Display display, ZoomType zoomType)
        {
            if (display == null) { return false; }
            ITimeDisplay itDisp = display.ComInterface as ITimeDisplay;

            IDLayout ctlLayout = itDisp.Layout;
            IZoomObject layoutProp = ctlLayout.ZoomObject;
            CDCursors cursors = ctlLayout.Cursors;
            IDCursor cursor1 = cursors[1];
            CDCursor cursor2 = cursors[2];
            // Cursors are addressed 1-based: 1 is the first cursor and 2 the second.
            double dClickLocation = cursor1.time;
            double dClickLocation2 = cursor2.time;

            double dDisplayStartTime;
            double dDisplayEndTime;
            ctlLayout.TimeController.GetTime(out dDisplayStartTime, out dDisplayEndTime);

            // It will not be possible to create zoom view if the cursors are outside
            // the time display.
            if (OutOfRange(dClickLocation, dDisplayStartTime, dDisplayEndTime)
                || OutOfRange(dClickLocation2, dDisplayStartTime, dDisplayEndTime))
            {
                return false;
            }

            FloatRect r;
            // Cursor times become fractions of the visible time span. For a display of 10 s to 20
            // s and cursors at 12 s and 17 s, this gives 0.2 and 0.7. The range check above keeps
            // both values within 0..1.
            double dLoc1Pecent = ((dClickLocation - dDisplayStartTime) / (dDisplayEndTime - dDisplayStartTime));
            double dLoc2Percent = ((dClickLocation2 - dDisplayStartTime) / (dDisplayEndTime - dDisplayStartTime));
            r.top = 0.0;
            // Whole height of the pane: only the horizontal span is narrowed to the region between
            // the cursors.
            r.bottom = 1.0;
            // Min/Max let the cursors be in either order, so cursor 2 may lie left of cursor 1 and
            // left never exceeds right.
            r.left = Math.Min(dLoc1Pecent, dLoc2Percent);
            r.right = Math.Max(dLoc1Pecent, dLoc2Percent);

            // Create new zoom view
            ReviewModeType currRM = ctlLayout.ReviewMode;

            IDView spView;
            if (zoomType == ZoomType.AltZoom)
            {
                // Slot 1 of the zoom object holds the alternate zoom rectangle and slot 0 the
                // normal one. Each slot is paired with the matching DisplayZoomType, so the
                // rectangle has to be written to the slot the created view reads from.
                layoutProp.SetZoomRect(1, r);
                itDisp.CreateZoomView(DisplayZoomType.dztAltZoom, out spView);
            }
            else
            {
                layoutProp.SetZoomRect(0, r);
                itDisp.CreateZoomView(DisplayZoomType.dztZoom, out spView);
            }
            return true;
        }

        /// <summary>
        /// Checks if position is outside from time interval.
        /// </summary>
        /// <param name="dPos2">Position to be checked.</param>
        /// <param name="dStart">Start of time interval.</param>
        /// <param name="dEnd">End of time interval.</param>
        /// <returns>True if position not inside the time interval otherwise false.</returns>
        private static bool OutOfRange(double dPos2, double dStart, double dEnd)
        {
	        // If time position is inside interval then return false.
	        if ((dPos2 >= dStart) && (dPos2 <= dEnd))
	        {
		        return false;
	        }

	        return true;
        }
    }


}
