using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TimeView;

using Perception.Components;
using Perception.Controls.DigitalMeter;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Common;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    internal partial class PowerWizardMeterContainer : Perception.Controls.DoubleBufferedTableLayoutPanel, INotifyPropertyChanged
    {
        public PowerWizardMeterContainer()
            : base()
        {
            // Ensure we keep the meters together during a drag operation.
            AllowDrop = true;

            // Unpick all events when disposing
            Disposed += OnDisposed;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Use the WS_EX_COMPOSITED style when redrawing the control to
                // avoid flickering, which is a problem for associate meters that
                // don't paint the entire control.
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x02000000;
                return createParams;
            }
        }

        void OnDisposed(object sender, EventArgs e)
        {
            // The super class sets the custom property change to null as it is disposed
            // However I want to do some debugging
            if (_propertyChanged != null)
            {
                // Every subscriber is expected to have removed its handler by now. The assert
                // reports any that have not, and the field is then cleared regardless.
                DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0, "PowerWizardMeterContainer::DisposeInternal -> Not all propertychanged subscribers have unhooked");
                _propertyChanged = null;
            }

            // Passing null ends the link to any display, so a disposed container keeps no linked
            // display.
            LinkToScope(null);
        }

        private event PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// This is an explicit interface implementation, so a subscriber must reach the event
        /// through INotifyPropertyChanged. In this class it is raised only for ActiveMeter.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                _propertyChanged += value;
            }

            remove
            {
                _propertyChanged -= value;
            }
        }

        protected void NotifyPropertyChanged(string name)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            // See if we're associated with data providers
            var dataProviders = _dataProvidersSetup?.SelectedDataProviders;
            // Reordering works on the selected provider list, so a drop with no setup, or an empty
            // list, does nothing.
            if (dataProviders == null || dataProviders.Count <= 0)
            {
                return;
            }

            // See if the drag data is a meter
            if (drgevent.Data.GetDataPresent(typeof(BlankPowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(PowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(HeaderPowerWizardMeter)))
            {
                // The meter is stored in the drag data under its concrete type, so each meter type
                // is tried in turn until one matches.
                var droppedMeter = (drgevent.Data.GetData(typeof(BlankPowerWizardMeter)) as PowerWizardMeterBase);
                if (droppedMeter == null)
                {
                    droppedMeter = (drgevent.Data.GetData(typeof(PowerWizardMeter)) as PowerWizardMeterBase);
                }
                if (droppedMeter == null)
                {
                    droppedMeter = (drgevent.Data.GetData(typeof(HeaderPowerWizardMeter)) as PowerWizardMeterBase);
                }
                if (droppedMeter == null)
                {
                    return;
                }

                // Move the provider to the end of the list
                dataProviders.SuspendNotifications();
                // Removing and re-adding moves the dropped meter's provider to the end of the
                // list, whatever point it was dropped on. Notifications are suspended around the
                // pair so the move is seen as one change rather than a removal and a separate
                // addition.
                dataProviders.Remove(droppedMeter?.DataSource?.DataProvider);
                dataProviders.Add(droppedMeter?.DataSource?.DataProvider);
                dataProviders.ResumeNotifications();
            }
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Check Drag source
            drgevent.Effect = DragDropEffects.None;
            // The effect stays None unless the data holds one of the three meter types. Anything
            // else is refused at the door.
            if (drgevent.Data.GetDataPresent(typeof(BlankPowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(PowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(HeaderPowerWizardMeter)))
            {
                var droppedMeter = (drgevent.Data.GetData(typeof(BlankPowerWizardMeter)) as PowerWizardMeterBase);
                if (droppedMeter == null)
                {
                    droppedMeter = (drgevent.Data.GetData(typeof(PowerWizardMeter)) as PowerWizardMeterBase);
                }
                if (droppedMeter == null)
                {
                    droppedMeter = (drgevent.Data.GetData(typeof(HeaderPowerWizardMeter)) as PowerWizardMeterBase);
                }

                // Meter has been dropped             
                if (droppedMeter != null)
                {
                    drgevent.Effect = DragDropEffects.Move;
                }
            }

            base.OnDragEnter(drgevent);
            // The control is repainted so that drag feedback shows at once.
            Invalidate();
        }

        internal void SetDataProvidersSetup(IPWDataProvidersSetup dataProvidersSetup)
        {
            _dataProvidersSetup = dataProvidersSetup;
        }

        internal void CleanupPowerWizardMeters()
        {
            if (Controls == null)
            {
                return;
            }

            SuspendLayout();

            AutoSize = false;
            // Meters are disposed before the collection is cleared. AutoSize stays off meanwhile,
            // so the panel does not resize while it empties.
            DisposeExtensions.Dispose(Controls);
            Controls.Clear();
            // The active meter is cleared so no reference to a disposed meter remains. This also
            // raises the ActiveMeter change if one was set.
            SetActiveControl(null);
            AutoSize = true;

            ResumeLayout();
        }

        internal void AddPowerWizardMeters(List<DataConsumerMeterDataSource> dataSources, PWMeterStyles meterStyle, Color meterBackColor)
        {
            List<PowerWizardMeterBase> meters = CreatePowerWizardMeters(_dataProvidersSetup, dataSources, meterStyle, meterBackColor);
            // When there is nothing to add, the layout and review state are left exactly as they
            // were.
            if ((meters == null) || (meters.Count == 0))
            {
                return;
            }

            // Only the outermost layout update suspends and resumes layout. A call made while an
            // update is already running leaves resuming to the caller that started it.
            bool updatingLayout_old = _updatingLayout;
            if (!updatingLayout_old)
            {
                _updatingLayout = true;
                SuspendLayout();
            }

            // First add a new row at the end, so that adding a
            // blank meter at the end does not wrap columns
            Controls.AddRange(meters.ToArray());

            // Make sure there is enough space for all the meters
            this.RowCount = CalculateRowCount(Controls, ColumnCount) + 1;

            // Set the layout
            SetLayout(meterStyle);

            // Set the initial state of the meter
            SetReview(!Started);
            // New meters need the active cursor time. This has effect only while stopped with
            // cursors linked.
            SetReviewTime();

            if (!updatingLayout_old)
            {
                ResumeLayout();
                _updatingLayout = false;
            }
        }

        private void SetReviewTime()
        {
            if (!Started)
            {
                if (_verticalCursors == null)
                {
                    return;
                }
                double time = _verticalCursors.ActiveItem.time;
                SetReviewTime(time);
            }
        }

        /// <summary>
        /// A header takes a row of its own and closes any partly filled row before it. The rows
        /// needed are counted on that basis. For example, with 3 columns and controls M,M,H,M,M,M,M
        /// the rows are [M M], [H], [M M M], [M], giving 4. Callers add 1 to this for the spare
        /// last row.
        /// </summary>
        private static int CalculateRowCount(TableLayoutControlCollection controls, int columnCount)
        {
            // Work out how many rows it will take to display all the controls
            int row = 0;
            int currentColumn = 0;
            foreach (Control ctlPW in controls)
            {
                if (ctlPW is HeaderPowerWizardMeter)
                {
                    ++row;
                    if (currentColumn > 0)
                    {
                        ++row;
                    }
                    currentColumn = 0;
                }
                else
                {
                    ++currentColumn;
                    if (currentColumn >= columnCount)
                    {
                        ++row;
                        currentColumn = 0;
                    }
                }
            }
            if (currentColumn > 0)
            {
                ++row;
            }
            return row;
        }

        internal void CacheValues()
        {
            foreach (Control ctlPW in Controls)
            {
                if (ctlPW is PowerWizardMeter pwm)
                {
                    pwm.CacheValues();
                }
            }
        }

        internal void Start()
        {
            // _started is read and written only under _lock. Meters are switched out of review
            // before their values are cached.
            lock (_lock)
            {
                _started = true;
            }
            SetReview(false);
            CacheValues();
        }

        internal void Stop()
        {
            lock (_lock)
            {
                _started = false;
            }
            SetReview(true);
            CacheValues();
        }

        internal bool Started
        {
            get
            {
                lock(_lock)
                {
                    return _started;
                }
            }
        }

        internal PowerWizardMeterBase ActiveMeter
        {
            // No setter - set via callback from active meter
            get { return _activePowerWizardMeter; }
        }

        internal bool ShowActiveMeter { get; set; }

        /// <summary>
        /// Set the specified meter as the active meter.
        /// </summary>
        /// <param name="powerWizardMeter">Meter to set active.</param>
        internal void SetActiveControl(PowerWizardMeterBase powerWizardMeter)
        {
            // The previous meter is always deactivated. The new one is highlighted only when
            // ShowActiveMeter is set, but it becomes ActiveMeter either way. Passing null clears
            // the active meter.
            if (_activePowerWizardMeter != null)
            {
                // Disable the currently active meter
                _activePowerWizardMeter.Active = false;
            }

            bool changed = _activePowerWizardMeter != powerWizardMeter;
            _activePowerWizardMeter = powerWizardMeter;

            // Only show the active meter in design mode
            if ((_activePowerWizardMeter != null) && ShowActiveMeter)
            {
                _activePowerWizardMeter.Active = true;
            }

            // Listeners are told only when the reference really changes, not when the same meter
            // is set again.
            if (changed)
            {
                NotifyPropertyChanged(nameof(ActiveMeter));
            }
        }

        internal void InsertEmptyMeterBefore(PowerWizardMeterBase powerWizardMeter)
        {
            if (powerWizardMeter == null)
            {
                return;
            }

            // Create a new blank (empty) measurement
            var dataProvider = powerWizardMeter.DataSource.DataProvider;
            // Meters follow the provider list. Inserting a provider at the meter's index places
            // the new meter just before it.
            int index = _dataProvidersSetup.SelectedDataProviders.IndexOf(dataProvider);
            var blank = new BlankDataProvider();

            // Insert the blank meter before the specified meter
            _dataProvidersSetup.SelectedDataProviders.Insert(index, blank);
        }

        internal void InsertHeaderBefore(PowerWizardMeterBase powerWizardMeter)
        {
            if (powerWizardMeter == null)
            {
                return;
            }
            // Create a new Header (empty) measurement
            var dataProvider = powerWizardMeter.DataSource.DataProvider;
            int index = _dataProvidersSetup.SelectedDataProviders.IndexOf(dataProvider);
            var headerProvider = new HeaderDataProvider();
             // Insert the new header meter before the specified meter
            _dataProvidersSetup.SelectedDataProviders.Insert(index, headerProvider);
        }

        /// <summary>
        /// Total number of columns to display.
        /// </summary>
        internal int NumberOfColumns
        {
            get { return ColumnCount; }
            set
            {
                // Setting the same column count does nothing. A new count changes how meters wrap,
                // so the row count is worked out again before the layout is reapplied.
                if (value != ColumnCount)
                {
                    bool updatingLayout_old = _updatingLayout;
                    if (!updatingLayout_old)
                    {
                        _updatingLayout = true;
                        SuspendLayout();
                        // Prevent dock style change from resizing tab page, and re-docking to side
                        this.AutoSize = false;
                    }

                    ColumnCount = value;

                    // Make sure there is enough space for all the meters
                    this.RowCount = CalculateRowCount(Controls, ColumnCount) + 1;

                    // Set the layout
                    SetLayout(_meterStyle);

                    if (!updatingLayout_old)
                    {
                        this.AutoSize = true;
                        ResumeLayout();
                        _updatingLayout = false;
                    }
                }
            }
        }

        internal bool ShowAll
        {
            get { return _showAll; }

            set
            {
                if (_showAll == value)
                {
                    return;
                }
                _showAll = value;
                UpdateLayout();
            }
        }

        internal string LinkedDisplayName
        {
            set
            {
                // An unknown name, a component that is not an IDisplay, or a missing program all
                // resolve to null. Setting such a name therefore unlinks the display.
                var display = GetTimeDisplay(value);
                // Setting a name that resolves to the display already linked does nothing.
                if (_linkedDisplay == display)
                {
                    return;
                }
                LinkToScope(display);
                UpdateLayout();
            }
        }

        /// <summary>
        /// Links the meters to the time cursors of a display: while stopped, the meters show the
        /// values at the active cursor. Null ends the link.
        /// </summary>
        internal void LinkToScope(IDisplay display)
        {
            _linkedDisplay = display;
            _verticalCursors = ((display as Display)?.ComInterface as TimeDisplayLib.ITimeDisplay)?.Cursors;
            SetReviewTime();
        }

        internal void UpdateLayout()
        {
            bool updatingLayout_old = _updatingLayout;
            if (!updatingLayout_old)
            {
                _updatingLayout = true;
                SuspendLayout();
                // Prevent dock style change from resizing tab page, and re-docking to side
                this.AutoSize = false;
            }

            SetLayout(_meterStyle);

            if (!updatingLayout_old)
            {
                this.AutoSize = true;
                ResumeLayout();
                _updatingLayout = false;
            }
        }

        private IDisplay GetTimeDisplay(string displayName)
        {
            // Get a handle to the linked display
            if (ProgramProvider.Program != null)
            {
                return (ProgramProvider.Program.ComponentManager[displayName] as IDisplay);
            }
            return null;
        }

        /// <summary>
        /// Arrange all meters within the meter container.
        /// If we are attempting to show all meters, but the space within the container is not
        /// sufficient to show all the meters at the default size, then revert to showing
        /// the meters docked at the top of the page, with a vertical scrollbar.
        /// </summary>
        /// <param name="meterStyle">Meter style.</param>
        private void SetLayout(PWMeterStyles? meterStyle)
        {
            // A call made while a layout pass is running returns at once, so passes never nest.
            if (_handlingSetLayout)
            {
                return;
            }
            _handlingSetLayout = true;

            // The style is stored before the handle check, so a later UpdateLayout still uses it
            // even when this pass is skipped.
            _meterStyle = meterStyle;

            if (!IsHandleCreated)
            {
                _handlingSetLayout = false;
                return;
            }

            bool showAll = ShowAll;
            if (showAll)
            {
                if (Parent != null)
                {
                    // See how much room the rows will take up if we show them all
                    int rows = Math.Max(0, RowCount - 1);
                    int parentWidth = Parent.Width;
                    int parentHeight = Parent.Height;

                    foreach (Control ctlPW in Controls)
                    {
                        if (ctlPW is PowerWizardMeterBase pwmb)
                        {
                            if (pwmb is HeaderPowerWizardMeter)
                            {
                                parentHeight -= pwmb.Height;
                                --rows;
                            }
                        }
                    }

                    if (rows > 0)
                    {
                        // Work out the ideal meter width from the meter style and container height
                        double aspect = DigitalMeter.GetAspectRatio(meterStyle == null ||
                            (meterStyle & PWMeterStyles.Small) != PWMeterStyles.Small);
                        Padding padding = new Padding(PowerWizardMeterBase.METERPADDING);

                        // Each meter's width comes from its share of the height, divided by
                        // aspect. The integer division by rows happens first. For example, with
                        // height 600, 4 rows, padding of 10 each way, aspect 0.5 and 2 columns:
                        // (600/4-10)/0.5+10 = 290 per column, 580 in all. A wider parent shows
                        // every meter.
                        int sizeX = (((int)((parentHeight / rows - padding.Vertical) / aspect)
                                + padding.Horizontal) * NumberOfColumns);

                        if (sizeX > parentWidth)
                        {
                            // Container is too narrow to fit all controls vertically, resize to
                            // fit controls, and provide vertical scrollbar
                            showAll = false;
                        }
                    }
                }
            }

            if (showAll)
            {
                this.Dock = DockStyle.Left;
                RowStyles.Clear();
                ColumnStyles.Clear();

                // The number of PW rows does not include the huge PW row, which is make visible
                // to establish the total width of the controls
                int rows = Math.Max(0, RowCount - 1);
                // When rows is 0 the percentage is never used, because the loop adds no rows.
                float percent = 100.0f / rows;
                for (int i = 0; i < rows; ++i)
                {
                    RowStyles.Add(new RowStyle(SizeType.Percent, percent));
                }
                // The spare last row gets AutoSize, so it takes no share of the percentage height.
                if (rows < RowCount)
                {
                    RowStyles.Add(new RowStyle(SizeType.AutoSize));
                }
                for (int i = 0; i < ColumnCount; ++i)
                {
                    ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                }

                foreach (Control ctlPW in Controls)
                {
                    if (ctlPW is PowerWizardMeterBase pwmb)
                    {
                        if (pwmb is HeaderPowerWizardMeter)
                        {
                            pwmb.Dock = DockStyle.Top;
                            SetColumnSpan(ctlPW, ColumnCount);
                            // Make sure the associated row style is set to AutoSize
                            TableLayoutPanelCellPosition cellPosition = GetPositionFromControl(ctlPW);
                            // A header's row is switched from percent to AutoSize, so headers keep
                            // their own height instead of stretching.
                            RowStyles[cellPosition.Row].SizeType = SizeType.AutoSize;
                        }
                        else
                        {
                            pwmb.Dock = DockStyle.Left;
                        }
                        // In fit mode the meters grow to fill their cells. In stacked mode further
                        // down they keep a fixed size.
                        pwmb.AutoSizeBehaviour = DigitalMeter.AutoSizeBehaviourStyle.GROW;
                    }
                }
            }
            else
            {
                // In stacked mode the panel is docked to the top with auto-sized rows, so it
                // scrolls vertically. The columns share the width equally, for example 4 columns
                // at 25% each.
                this.Dock = DockStyle.Top;
                RowStyles.Clear();
                ColumnStyles.Clear();

                for (int i = 0; i < RowCount; ++i)
                {
                    RowStyles.Add(new RowStyle(SizeType.AutoSize));
                }
                float percent = 100.0f / ColumnCount;
                for (int i = 0; i < ColumnCount; ++i)
                {
                    ColumnStyles.Add(new ColumnStyle(SizeType.Percent, percent));
                }

                foreach (Control ctlPW in Controls)
                {
                    if (ctlPW is PowerWizardMeterBase pwmb)
                    {
                        pwmb.Dock = DockStyle.Top;
                        if (ctlPW is HeaderPowerWizardMeter)
                        {
                            SetColumnSpan(ctlPW, ColumnCount);
                        }
                        pwmb.AutoSizeBehaviour = DigitalMeter.AutoSizeBehaviourStyle.None;
                    }
                }
            }

            _handlingSetLayout = false;
        }

        private List<PowerWizardMeterBase> CreatePowerWizardMeters(IPWDataProvidersSetup dataProvidersSetup,
            List<DataConsumerMeterDataSource> dataSources, PWMeterStyles meterStyle, Color meterBackColor)
        {
            // Create a list of meters, add the lot to the group.
            List<PowerWizardMeterBase> pwList = new List<PowerWizardMeterBase>();
            foreach (DataConsumerMeterDataSource dataSource in dataSources)
            {
                PowerWizardMeterBase powerWizardMeter = null;
                // The provider type decides the meter class. Every provider that is neither blank
                // nor header gets a measurement meter.
                if (dataSource.DataProvider is BlankDataProvider)
                {
                    powerWizardMeter = new BlankPowerWizardMeter(this,
                        dataProvidersSetup, dataSource, meterStyle);
                }
                else if (dataSource.DataProvider is HeaderDataProvider)
                {
                    powerWizardMeter = new HeaderPowerWizardMeter(this,
                        dataProvidersSetup, dataSource, meterStyle);
                }
                else
                {
                    powerWizardMeter = new PowerWizardMeter(this,
                        dataProvidersSetup, dataSource, meterStyle);
                }
                // Dock is only a starting value. SetLayout reassigns it for the current mode.
                powerWizardMeter.Dock = DockStyle.Top;
                powerWizardMeter.MeterBackColor = meterBackColor;
                pwList.Add(powerWizardMeter);
            }
            return pwList;
        }

        /// <summary>
        /// Set the 'Review' status of each of the meters.
        /// </summary>
        /// <param name="review">Set to true to display reveiw status.</param>
        private void SetReview(bool review)
        {
            // The meters may not be in the same state eg. created before start,
            // so recalculate all for start/stop state
            foreach (Control ctlPW in Controls)
            {
                // Only measurement meters have a review state. Blank and header meters are
                // skipped.
                if (ctlPW is PowerWizardMeter pwm)
                {
                    pwm.Review = review;
                }
            }
        }

        private void SetReviewTime(double reviewTime)
        {
            foreach (Control ctlPW in Controls)
            {
                if (ctlPW is PowerWizardMeter pwm)
                {
                    pwm.ReviewTime = reviewTime;
                }
            }
        }

        void Cursors_TimeChanged(int lNo, double time)
        {
            // While acquisition runs, cursor moves are ignored. Only a move of the active cursor
            // updates the meters.
            if (Started)
            {
                return;
            }

            if (_verticalCursors == null)
            {
                return;
            }

            if (_verticalCursors.ActiveIndex == lNo)
            {
                SetReviewTime(time);
            }
        }

        void Cursors_ActiveChanged(int lNo)
        {
            if (Started)
            {
                return;
            }

            if (_verticalCursors == null)
            {
                return;
            }

            // Switching to another cursor applies that cursor's time straight away.
            double time = _verticalCursors[lNo].time;
            SetReviewTime(time);
        }


        /// <summary>
        /// With FixedSize the panel adds no rows or columns of its own, so RowCount is kept in step
        /// by CalculateRowCount.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            ResumeLayout(false);
        }

        IPWDataProvidersSetup _dataProvidersSetup = null;
        PowerWizardMeterBase _activePowerWizardMeter = null;
        bool _showAll = false;
        PWMeterStyles? _meterStyle = null;
        bool _handlingSetLayout = false;
        IDisplay _linkedDisplay = null;
        CDCursors _verticalCursors = null;
        readonly object _lock = new object();
        bool _started = false;
        /// <summary>
        /// This is set while a layout update holds SuspendLayout. Nested calls check it so that the
        /// outer call alone resumes layout.
        /// </summary>
        bool _updatingLayout = false;
    }
}
