/*
 * Hosts a time-display control as a read-only, borderless chart, builds its pages, panes and
 * traces from lists of data-source names, and switches its acquisition state between online and
 * offline. The constructor runs InitUI, which creates the Display, takes its ITimeDisplay
 * interface, its layout and its form view, and starts InitLayoutProperties on a background MTA
 * task. Started, Stopped and SetupDisplayTraces share _started and _addingTraces under _lock, so a
 * start that arrives while traces are being rebuilt is held back and applied once the rebuild
 * ends. Zoom and time reset act on the form view captured at setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Core.Diagnostics;
using Perception.Win32;
using TimeDisplayLib;
using TimeView;
using Task = System.Threading.Tasks.Task;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Power Wizard Display
    /// </summary>
    partial class PowerWizardDisplay : UserControl
    {
        #region members

        // Data
        private Display _display;

        // Time Display
        private ITimeDisplay _timeDisplay;

        /// <summary>
        /// Layout taken from the time display in InitUI; it stays null in design mode or when the
        /// Display exposes no ITimeDisplay, and every method that uses it returns early in that
        /// case.
        /// </summary>
        private DLayout _layout;

        // Lock
        private object _lock = new object();

        // Views
        private IDView _activeView;

        // Flag if started
        private bool _started;

        // Flag if we are setting up data
        private bool _addingTraces;

        #endregion


        #region constructors/destructors

        ///<summary>
        ///Default constructor
        ///</summary>
        public PowerWizardDisplay()
        {
            // Runs first so the resource settings are applied before the styles are set and the
            // child Display is added.
            InitializeComponent();

            // Double buffering to eliminate flashing
            this.SetStyle( ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );

            // Do not resize redraw, this introduces flasing to the control
            // Its our job to redraw in the correct way!
            this.SetStyle( ControlStyles.ResizeRedraw, false );

            // Builds the child Display; all later members depend on the fields this sets.
            InitUI();

            Disposed += OnDisposed;
        }

        /// <summary>
        /// Disposes the child Display. The time-display reference is only cleared, because it is
        /// the Display's own COM interface and is released with it.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            if (_timeDisplay != null)
            {
                _timeDisplay = null;
            }
            if ( _display != null )
            {
                _display.Dispose();
                _display = null;
            }
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                // In the designer no Display is created, so every field stays null and the public
                // methods do nothing.
                if (!this.DesignMode)
                {
                    // Create display
                    _display = new Display();
                    _display.ShowHeader = false;
                    _display.CursorWindowShowing = false;
                    _display.Restrictions = RestrictionsType.ReadOnly;
                    _display.ReviewType = ReviewModeType.NonSequentialPostEvent;
                    _display.SingleView = false;
                    _display.StatisticsWindowShowing = false;

                    // Dock in
                    _display.Dock = DockStyle.Fill;
                    this.Controls.Add(_display);

                    // For now interop
                    _timeDisplay = _display.ComInterface as ITimeDisplay;
                    // When the cast fails, the layout and view are never set, so grid, trace, zoom
                    // and time calls become no-ops while the Display is still shown.
                    if (_timeDisplay != null)
                    {
                        _timeDisplay.SingleView = true;
                        _timeDisplay.ShowCursorValues = false;
                        _timeDisplay.ShowPageSelect = false;
                        _timeDisplay.ShowReplayControls = false;
                        _timeDisplay.ShowTimeScaleIndicator = false;
                        _timeDisplay.ReviewType = ReviewModeType.NonSequentialPostEvent;
                        _timeDisplay.SwitchViews(DisplayModeType.FormView);
                        _timeDisplay.AcquisitionState = AcquisitionState.Offline;

                        // Setup
                        _layout = _timeDisplay.Layout;
                        // Not awaited, so layout properties and colours may still be being applied
                        // when other calls reach the same layout.
                        Task.Factory.StartNewInMta(InitLayoutProperties);

                        _display.AcquisitionView = AcquisitionView.Form;
                        _timeDisplay.GetView(DisplayModeType.FormView, out _activeView);
                    }


                    // Disables the chart so the user cannot interact with it; zoom and time
                    // changes only come through this control's methods.
                    _display.Enabled = false;
                }
            });
        }

        private void InitLayoutProperties()
        {
            if ( _layout == null )
                return;

            _layout.LiveDisplayMode = LiveDisplayMode.TIME_FIXED;
            _layout.LiveTriggerMode = LiveTriggerModeType.AlwaysAlign;
            _layout.FetchDataSynchronous = true;
            _layout.Cursors.Visible = false;
            
            var props = _layout.LayoutProp;
            var pageProp = props.PageProp;
            var paneProp = props.PaneProp;

            pageProp.EventShow = false;
            pageProp.YAnnoCursorMode = YAnnoCursorModeType.Data;
            _layout.ActiveTraceIndication = ActiveTraceIndicationMode.None;

            // Applied last. It sets the y-annotation width to 75, which a later trace setup
            // replaces on the new page.
            SetColors( _layout );
        }

        #endregion

        #region Public Methods

        internal Display Display
        {
            get { return _display; }
        }

        internal void SetGridVisible( bool visible )
        {
            if ( _layout == null )
                return;
            _layout.LayoutProp.PaneProp.GridShow = visible;
        }
        internal void SetDisplayName( string displayName )
        {
            if ( _display != null )
            {
                _display.UserName = displayName;
            }
        }

        /// <summary>
        /// Takes the display offline and marks the rebuild under the lock, so Started and Stopped
        /// only record the requested state until it ends.
        /// </summary>
        internal void SetupDisplayTraces( List<List<string>> panesSetup )
        {
            lock (_lock)
            {
                _addingTraces = true;
                if ( _timeDisplay != null )
                {
                    _timeDisplay.AcquisitionState = AcquisitionState.Offline;
                }
            }

            // Runs outside the lock, so Started and Stopped never wait for the page rebuild.
            PowerWizardDisplay.SetupDisplayTraces( _layout, panesSetup, _activeView );

            lock (_lock)
            {
                _addingTraces = false;
                // If Started ran during the rebuild, the display goes online now. If Stopped ran,
                // it stays offline, as set above.
                if ( !_started )
                    return;

                if ( _timeDisplay != null )
                {
                    _timeDisplay.AcquisitionState = AcquisitionState.Online;
                }
            }
        }

        internal void ZoomDisplay( bool zoomIn )
        {
            if ( _activeView == null )
                return;

            ActionResultType retval;
            if ( zoomIn )
            {
                _activeView.InvokeCommand( ActionType.ZoomIn, out retval );
            }
            else
            {
                _activeView.InvokeCommand( ActionType.ZoomOut, out retval );
            }
        }

        internal void Started()
        {
            lock ( _lock )
            {
                _started = true;
                // While traces are being added, going online is left to the end of
                // SetupDisplayTraces, which reads _started.
                if ( _addingTraces )
                    return;
            }

            if ( _timeDisplay != null )
            {
                _timeDisplay.AcquisitionState = AcquisitionState.Online;
            }
        }

        internal void Stopped()
        {
            lock (_lock)
            {
                _started = false;
                // Going offline is likewise skipped here; the rebuild already set it offline and
                // leaves it so when _started is false.
                if ( _addingTraces )
                    return;
            }

            if ( _timeDisplay != null )
            {
                _timeDisplay.AcquisitionState = AcquisitionState.Offline;
            }
        }

        internal void ResetDisplayTimes()
        {
            // Runs on a background MTA task and returns at once; any exception is logged, not
            // passed to the caller.
            Task.Factory.StartNewInMta(
               () =>
               {
                   try
                   {
                       if ( _activeView == null )
                       {
                           return;
                       }

                       double start, end;
                       _activeView.GetDisplayTime( out start, out end );
                       // Keeps the width of the window and moves its start to zero. For example,
                       // start 5 and end 15 give a range of 10, so the view is set to 0 to 10.
                       double range = end - start;
                       _activeView.SetDisplayTime( 0, 0 + range );
                   }
                   catch ( Exception ex )
                   {
                       DiagnosticsLogger.ReportException( ex );
                   }
               } );
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Setup traces from panes setup
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="panesSetup"></param>
        internal static void SetupDisplayTraces( DLayout layout, List<List<string>> panesSetup, IDView view )
        {
            // Static so it can rebuild any layout; a null layout leaves the display unchanged and
            // skips the cycle-source step.
            if ( layout == null )
                return;

            // Remove all pages
            DPages pages = layout.Pages;
            // The collections are 1-based. Deleting page 1 until Count is zero empties the layout
            // whatever its size.
            while ( pages.Count > 0 )
            {
                IDPage dpage = pages[1];
                dpage.Delete();
            }

            // Add new one
            DPage page = pages.AddPage();
            if ( page == null ) 
                return;
            page.Activate();

            DPanes panes = page.Panes;
            if ( panes == null )
                return;

            var pageProp = page.PageProp;

            // Measures trace names in the page's own font, so the annotation width fits the names
            // as drawn.
            using (Font nameFont = new Font(pageProp.FaceName,pageProp.FontSize))
            {
                int maxYAnnoNameWidth = 0;
                foreach ( var paneSetup in panesSetup )
                {
                    // An empty inner list adds no pane, so pane numbers can be fewer than the
                    // outer list's entries.
                    if ( paneSetup.Count > 0 )
                    {
                        DPane pane = panes.AddPane();
                        // A failed add stops the whole setup, leaving the annotation width and the
                        // cycle source unset.
                        if ( pane == null )
                            return;

                        pane.Activate();

                        DTraces traces = pane.Traces;
                        if ( traces == null )
                            return;

                        foreach ( var trace in paneSetup )
                        {
                            // Null or empty names are skipped without error.
                            if ( !string.IsNullOrEmpty( trace ) )
                            {
                                DTrace newTrace = null;

                                traces.AddDataSource( out newTrace, trace );
                                if ( newTrace != null )
                                {
                                    var traceProp = newTrace.TraceProp;
                                    if ( traceProp != null )
                                    {
                                        traceProp.ShowZeroLine = true;
                                        // Tracks the widest trace name across all panes to size
                                        // the shared y-annotation column.
                                        int nameWidth = TextRenderer.MeasureText( traceProp.Name, nameFont ).Width;
                                        if ( nameWidth > maxYAnnoNameWidth )
                                        {
                                            maxYAnnoNameWidth = nameWidth;
                                        }
                                    }
                                }
                            }
                        }

                        if ( traces.Count > 0 )
                        {
                            // Makes the first trace, index 1, the active one in each pane.
                            traces.ActiveTraceIndex = 1;
                        }
                    }
                }

                // Keeps a minimum width of 100 pixels. A widest name of 60 pixels gives 100, and
                // one of 140 gives 140.
                pageProp.YAnnoWidth = Math.Max( 100, maxYAnnoNameWidth );
            }

            // Activate first
            if ( panes.Count > 0 )
            {
                panes[1].Activate();
            }
            else
            {
                // With no panes added, the layout is reinitialised instead of leaving an empty
                // page.
                layout.InitLayout();
            }

            SetDisplayCycleSource( layout, view );
        }

        /// <summary>
        /// Makes the first page the one shown and, on each page, its first pane, whose first trace
        /// is the signal the page's cycles are read from: the page opens on the cycle source. With a
        /// view, the view is shown on that page.
        /// </summary>
        internal static void SetDisplayCycleSource(DLayout layout, IDView view)
        {
            DPages pages = layout?.Pages;
            if (pages == null || pages.Count <= 0)
                return;

            // Walks the pages from last to first, so page 1 is the last one activated.
            for (int pageIndex = pages.Count; pageIndex >= 1; pageIndex--)
            {
                DPage page = pages[pageIndex];
                page.Activate();
                DPanes panes = page.Panes;
                if (panes != null && panes.Count > 0)
                {
                    panes.ActivePaneIndex = 1;
                    DTraces traces = panes[1].Traces;
                    if (traces != null && traces.Count > 0)
                        traces.ActiveTraceIndex = 1;
                }
            }
            pages.ActivePageIndex = 1;
        }

        internal static void SetColors(DLayout layout)
        {
            if ( layout == null )
                return;

            var props = layout.LayoutProp;
            var pageProp = props.PageProp;
            var paneProp = props.PaneProp;

            // ColorTranslator.ToOle gives the colour as an OLE colour value, cast to uint as these
            // properties take it.
            pageProp.ForegroundColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_DARK_BLUE);
            pageProp.BackgroundColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_LIGHT_BLUE);
            pageProp.PaneSeparatorColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_NAVY_BLUE);

            paneProp.GridColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_DARK_BLUE);
            paneProp.GridMode = GridModeType.AnnoSimple;
            // Four grid divisions per pane height in the simple annotated grid mode.
            paneProp.GridHeight = 4;

            // Layout-level width; SetupDisplayTraces later sets its own width on the page it
            // creates.
            pageProp.YAnnoWidth = 75;
        }

        #endregion
    }
}
