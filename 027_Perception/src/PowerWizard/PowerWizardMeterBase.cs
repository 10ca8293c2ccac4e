/*
 * Turns a WinForms user control into one meter in an ordered row of meters, where each meter
 * stands for one entry in the shared SelectedDataProviders collection from IPWDataProvidersSetup.
 * The constructor wires the meter to its container, its provider setup and its data source, and
 * derived meters react through the virtual data source hooks. Deleting, dragging and dropping
 * never move controls directly: they only reorder, replace or blank entries in
 * SelectedDataProviders, inside SuspendNotifications/ResumeNotifications pairs. A drag runs
 * through mouse down and move (threshold), DoDragDrop, GiveFeedback (custom cursor),
 * DragEnter/Over/Leave (overlay), and DragDrop (move, swap or replace chosen by Ctrl and Shift).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Core.ExtensionMethods;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;
using static Perception.Controls.DigitalMeter.DigitalMeter;
using Cursor = System.Windows.Forms.Cursor;

namespace Perception.PowerWizard
{
    internal class PowerWizardMeterBase : System.Windows.Forms.UserControl
    {
        #region Member Variables
        /// <summary>
        /// These are the Win32 GetSystemMetrics indices for the width and height of the drag
        /// threshold rectangle, used in OnMouseMove so that small jitters during a click do not
        /// start a drag.
        /// </summary>
        private const int SM_CXDRAG = 68;
        private const int SM_CYDRAG = 69;

        private PowerWizardMeterContainer _powerWizardMeterContainer;

        private DataConsumerMeterDataSource _dataSource;
        private IPWDataProvidersSetup _dataProvidersSetup;

        private PWMeterStyles _meterStyle = PWMeterStyles.Large;
        private bool _active = false;

        private AutoSizeBehaviourStyle _autoSizeBehaviour = AutoSizeBehaviourStyle.None;

        private Color _meterBackColor = Color.Transparent;

        /// <summary>
        /// Shared by every meter instance and applied as uniform Padding in the constructor; with
        /// the value 0 the meter content reaches the control edges.
        /// </summary>
        internal static int METERPADDING = 0;

        /// <summary>
        /// Holds the composite cursor built in OnGiveFeedback so the previous one can be destroyed
        /// and disposed before a new one replaces it, since feedback is raised repeatedly during a
        /// drag.
        /// </summary>
        private Cursor _dragImage = null;

        /// <summary>
        /// Point.Empty means no press is pending; OnMouseMove uses that to refuse to start a drag.
        /// A press exactly at client (0,0) also equals Point.Empty and so cannot start a drag.
        /// </summary>
        private Point _mouseDownPoint = Point.Empty;
        private bool _draggingMeter = false;
        #endregion

        #region Constructors
        public PowerWizardMeterBase()
        {
            this.InitializeComponent();
        }

        public PowerWizardMeterBase(PowerWizardMeterContainer powerWizardMeterContainer, IPWDataProvidersSetup dataProvidersSetup, DataConsumerMeterDataSource dataSource, PWMeterStyles meterStyle)
        {
            this.InitializeComponent();

            // SupportsTransparentBackColor must be set before BackColor is assigned below, because
            // the default MeterBackColor is Color.Transparent and WinForms rejects a transparent
            // BackColor without this style.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Resizing does not invalidate the control by itself; repaints come from explicit
            // Invalidate calls such as those in the drag handlers.
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            // Store the meter container...
            this._powerWizardMeterContainer = powerWizardMeterContainer;
            // The setup is the owner of SelectedDataProviders, the list that Delete and every drop
            // mutate.
            this._dataProvidersSetup = dataProvidersSetup;

            // Set before the data source is hooked so that overridden hooks fired later can
            // already read the style.
            this.MeterStyle = meterStyle;

            // Store the datasource and hook it...
            this._dataSource = dataSource;
            // Hooking happens before setup so that changes raised while setting up reach the
            // virtual handlers; OnDisposed undoes it.
            this.HookDataSource(this._dataSource);
            this.SetupFromDataSource(this._dataSource);

            // MeterBackColor is Transparent until someone sets it, so the meter starts transparent
            // over its parent.
            this.BackColor = this.MeterBackColor;
            this.BorderColor = ColorHelper.SELDAVIK_DARK_BLUE;

            // And hook some events...
            this.Disposed += new EventHandler(this.OnDisposed);

            // Fixup our margins
            this.Margin = new Padding(0);
            this.Padding = new Padding(METERPADDING);
            // With the zero margin set just above this gives 180 - 0 + 1 = 181 pixels.
            this.Width = 180 - this.Margin.Horizontal + 1;

            // Only meters whose style carries the DragDropAllowed flag accept drops; OnMouseMove
            // also checks AllowDrop before starting a drag, so the same flag governs both sides.
            this.AllowDrop = ((meterStyle & PWMeterStyles.DragDropAllowed) == PWMeterStyles.DragDropAllowed);
        }
        #endregion

        #region Public Properties & Data
        public PWMeterStyles MeterStyle
        {
            get
            {
                return this._meterStyle;
            }
            private set
            {
                this._meterStyle = value;
            }
        }

        public virtual Color BorderColor { get; set; }

        [Browsable(false)]
        public DataConsumerMeterDataSource DataSource
        {
            get
            {
                return this._dataSource;
            }
            protected set
            {
                this._dataSource = value;
            }
        }

        public virtual AutoSizeBehaviourStyle AutoSizeBehaviour
        {
            get
            {
                return this._autoSizeBehaviour; 
            }
            internal set
            {
                this._autoSizeBehaviour = value;
            }
        }

        /// <summary>
        /// Setting this swaps BackColor between the skin's active highlight and MeterBackColor; it
        /// does not notify the container or other meters.
        /// </summary>
        internal virtual bool Active
        {
            get
            {
                return this._active;
            }
            set
            {
                this._active = value;
                if (this.Active)
                {
                    // Set our color to highlighted.
                    this.BackColor = BELROFENSkin.ActiveItemBackground;
                }
                else
                {
                    this.BackColor = this.MeterBackColor;
                }
            }
        }

        /// <summary>
        /// Changes while the meter is active are only stored; the Active setter applies the stored
        /// color when the meter is deactivated.
        /// </summary>
        internal Color MeterBackColor
        {
            get
            {
                return this._meterBackColor;
            }
            set
            {
                if (this._meterBackColor != value)
                {
                    this._meterBackColor = value;

                    // Update our BackColor if we don't have an active, otherwise wait until we're deactivated...
                    if (this.Active == false)
                    {
                        this.BackColor = this.MeterBackColor;
                    }
                }
            }
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// The base paint runs first so the drop highlight is drawn over the meter's normal
        /// content.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Custom overlay when dragging...
            this.DrawDragDropOverlay(e);
        }
        #endregion

        #region Protected Methods & Data
        /// <summary>
        /// Delete (with or without modifiers, since only the key code is compared) edits
        /// SelectedDataProviders instead of the control tree. Example with [A,B,C] on meter B:
        /// Delete gives [A,Blank,C], Shift+Delete gives [A,C]. Deleting a meter that already shows
        /// a BlankDataProvider removes it outright, so blanks do not pile up. If this meter's
        /// provider is not in the list, the key falls through to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool handled = false;
            if ((keyData & Keys.KeyCode) == Keys.Delete)
            {
                // Replace with blank unless shift is pressed as well.
                bool shiftDown = ((ModifierKeys & Keys.Shift) == Keys.Shift);
                IPWDataProvider dataProvider = this.DataSource?.DataProvider;
                int? dataProviderIndex = this.DataProvidersSetup?.SelectedDataProviders?.IndexOf(dataProvider);
                if (dataProviderIndex.HasValue && dataProviderIndex.Value >= 0)
                {
                    // Suspending around the remove and insert lets the pair be published as one
                    // change instead of two.
                    this.DataProvidersSetup?.SelectedDataProviders?.SuspendNotifications();
                    this.DataProvidersSetup?.SelectedDataProviders?.RemoveAt(dataProviderIndex.Value);
                    if (!shiftDown && !(dataProvider is BlankDataProvider))
                    {
                        this.DataProvidersSetup?.SelectedDataProviders?.Insert(dataProviderIndex.Value, new BlankDataProvider());
                    }
                    this.DataProvidersSetup?.SelectedDataProviders?.ResumeNotifications();

                    handled = true;
                }
            }

            // Returning true stops further dialog key processing for a handled Delete.
            return handled ? true : base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Empty hook for derived meters; HookDataSource subscribes it to PropertyChanged when the
        /// data source implements INotifyPropertyChanged.
        /// </summary>
        protected virtual void OnDataSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Empty hook for derived meters, subscribed to the data source's DataSoureChanged event.
        /// </summary>
        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// With no Shift or Ctrl held, returns the half of the client area nearest the pointer,
        /// which marks a move before or after this meter; with Shift (replace) or Ctrl (swap) the
        /// whole area is returned. Example for a 181 pixel wide meter: a point at X=40 gives {X=0,
        /// Width=90}; X=120 gives {X=90, Width=90}.
        /// </summary>
        protected virtual Rectangle GetDropTargetRectangle(Point ptClient)
        {
            Rectangle dropTarget = this.ClientRectangle;
            bool modifierCtrl = ((ModifierKeys & Keys.Control) == Keys.Control);
            if (((ModifierKeys & Keys.Shift) != Keys.Shift) && !modifierCtrl)
            {
                if ((ptClient.X - this.ClientRectangle.Left) < (this.ClientRectangle.Right - ptClient.X))
                {
                    dropTarget.Width = dropTarget.Width / 2;
                }
                else
                {
                    dropTarget.Width = dropTarget.Width / 2;
                    dropTarget.X += dropTarget.Width;
                }
            }

            return dropTarget;
        }

        protected PowerWizardMeterContainer PowerWizardMeterContainer { get { return this._powerWizardMeterContainer; } }

        protected IPWDataProvidersSetup DataProvidersSetup { get { return this._dataProvidersSetup; } }
        #endregion

        #region Private Methods
        /// <summary>
        /// PropertyChanged is only wired when the source implements INotifyPropertyChanged, while
        /// DataSoureChanged is always wired; UnhookDataSource mirrors this exactly and must receive
        /// the same instance to detach.
        /// </summary>
        private void HookDataSource(DataConsumerMeterDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            INotifyPropertyChanged notifier = dataSource as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += this.OnDataSourcePropertyChanged;
            }
            dataSource.DataSoureChanged += this.OnDataSourceChanged;
        }

        private void UnhookDataSource(DataConsumerMeterDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            INotifyPropertyChanged notifier = dataSource as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= this.OnDataSourcePropertyChanged;
            }
            dataSource.DataSoureChanged -= this.OnDataSourceChanged;
        }

        private void SetupFromDataSource(DataConsumerMeterDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            UIInvokers.InvokeOnUI(this, () =>
            {
            });
        }

        /// <summary>
        /// We've been closed, so unhook our datasource...
        /// </summary>
        protected virtual void OnDisposed(object sender, EventArgs e)
        {
            // Detaching removes the data source's references to this meter's handlers, so a
            // disposed meter is neither kept reachable nor called back by later source events.
            this.UnhookDataSource(this._dataSource);
            this._dataSource = null;
            this._dataProvidersSetup = null;
        }

        protected bool DraggingMeter { get { return this._draggingMeter; } set { this._draggingMeter = value; } }
        protected Point MouseDownPoint { get { return this._mouseDownPoint; } set { this._mouseDownPoint = value; } }
        #endregion

        #region Events & Overrides

        /// <summary>
        /// Runs only while an acceptable meter is being dragged over this one (set in OnDragEnter).
        /// The pointer is read from the current mouse position, so each Invalidate in OnDragOver
        /// moves the highlight to the half under the cursor. Red marks a Shift replace, yellow a
        /// move or a Ctrl swap, matching what OnDragDrop will do.
        /// </summary>
        private void DrawDragDropOverlay(PaintEventArgs e)
        {
            // Draw left/right highlights if dragging...
            if (!this._draggingMeter)
            {
                return;
            }

            Point pt = this.PointToClient(MousePosition);
            if (this.ClientRectangle.Contains(pt))
            {
                Rectangle dropTarget = this.GetDropTargetRectangle(pt);
                using (Brush b = new SolidBrush(((ModifierKeys & Keys.Shift) == Keys.Shift) ? ColorHelper.SELDAVIK_ALARM_RED : ColorHelper.SELDAVIK_ALARM_YELLOW))
                {
                    e.Graphics.FillRectangle(b, dropTarget);
                }
            }
        }

        /// <summary>
        /// Accepts only payloads carrying one of the three meter types, and refuses a meter dropped
        /// on itself. The payload is read as each type in turn because the data object is keyed by
        /// the dragged meter's concrete type.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            drgevent.Effect = DragDropEffects.None; // No drop

            if (drgevent.Data.GetDataPresent(typeof(BlankPowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(PowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(HeaderPowerWizardMeter)))
            {
                PowerWizardMeterBase pwMeter = (drgevent.Data.GetData(typeof(BlankPowerWizardMeter)) as PowerWizardMeterBase);
                if (pwMeter == null)
                {
                    pwMeter = (drgevent.Data.GetData(typeof(PowerWizardMeter)) as PowerWizardMeterBase);
                }
                if (pwMeter == null)
                {
                    pwMeter = (drgevent.Data.GetData(typeof(HeaderPowerWizardMeter)) as PowerWizardMeterBase);
                }
                if ((pwMeter != null) && (pwMeter != this))
                {
                    // Assume it's all good...
                    drgevent.Effect = DragDropEffects.Move; // Okay

                    // Store that we're dragging a meter so we can change the focus bits...
                    this.DraggingMeter = true;
                }
            }

            base.OnDragEnter(drgevent);

            // Repaints so the drop overlay appears straight away.
            this.Invalidate();
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);

            // Cleared before the repaint so the overlay disappears when the pointer leaves.
            this._draggingMeter = false;

            this.Invalidate();
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            // Repaint on every drag-over event so the highlighted half follows the pointer and the
            // current Shift state.
            this.Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            this.MouseDownPoint = Point.Empty;
        }

        /// <summary>
        /// Activating on press lets Delete in ProcessDialogKey act on the meter just clicked; the
        /// stored location is the origin for the drag threshold in OnMouseMove.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // We want to select any meter we click on (so delete, etc works)...
            this._powerWizardMeterContainer.SetActiveControl(this);

            this.MouseDownPoint = e.Location;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.MouseDownPoint = Point.Empty;

            // Releases mouse capture so later mouse input goes to whichever control is under the
            // pointer.
            this.Capture = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Only meters created with DragDropAllowed can start a drag, just as only they accept
            // drops.
            if (this.AllowDrop)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (this.MouseDownPoint == Point.Empty)
                    {
                        return;
                    }
                    int deltaX = this.MouseDownPoint.X - e.X;
                    int deltaY = this.MouseDownPoint.Y - e.Y;

                    int cxDrag = User32.GetSystemMetrics(SM_CXDRAG);
                    int cyDrag = User32.GetSystemMetrics(SM_CYDRAG);

                    // A drag starts only once the pointer has left the system drag rectangle on
                    // either axis. Example: with a threshold of 4 pixels, moving 5 pixels to the
                    // right starts it, moving 3 does not. DoDragDrop passes this meter itself as
                    // the payload that OnDragEnter and OnDragDrop read back.
                    if ((Math.Abs(deltaX) > cxDrag) || Math.Abs(deltaY) > cyDrag)
                    {
                        this.DoDragDrop(this, DragDropEffects.Move);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a custom cursor for Move and None effects only; every other effect leaves the
        /// system cursors in use.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
            base.OnGiveFeedback(gfbevent);

            Cursor cursor = null;
            switch (gfbevent.Effect)
            {
                case DragDropEffects.Move:
                    {
                        cursor = SharedCursors.GetCursor(PerceptionCursor.DragMove);
                    }
                    break;

                case DragDropEffects.None:
                    {
                        cursor = SharedCursors.GetCursor(PerceptionCursor.DragNone);
                    }
                    break;

                case DragDropEffects.Scroll:
                case DragDropEffects.All:
                case DragDropEffects.Copy:
                case DragDropEffects.Move | DragDropEffects.Copy:
                case DragDropEffects.Link:
                default:
                    {
                    }
                    break;
            }

            if (cursor != null)
            {
                gfbevent.UseDefaultCursors = false;

                //
                // Create the drag image and assign to the cursor...
                //
                if (this._dragImage != null)
                {
                    // The icon handle is destroyed as well as the Cursor disposed so each rebuilt
                    // cursor does not leak a native handle.
                    User32.DestroyIcon(this._dragImage.Handle);
                    this._dragImage.Dispose();
                    this._dragImage = null;
                }

                // The label names the action the drop will take: Shift for replace, Ctrl for swap,
                // otherwise move, the same order of checks as OnDragDrop.
                string dragText = Resources.IDS_DRAGDROP_TEXT;
                bool modifierCtrl = ((ModifierKeys & Keys.Control) == Keys.Control);
                if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    dragText = Resources.IDS_DRAGDROP_TEXT_SHIFT;
                }
                else if (modifierCtrl)
                {
                    dragText = Resources.IDS_DRAGDROP_TEXT_CTRL;
                }

                //
                // Create bitmap large enough to hold cursor and image and draw cursor/image...
                //
                RectangleF fltRCursorText = new RectangleF();
                using (Graphics graphics = this.CreateGraphics())
                {
                    SizeF textSize = graphics.MeasureString(dragText, SystemFonts.StatusFont);
                    fltRCursorText = new RectangleF(cursor.Size.Width, 0, textSize.Width, textSize.Height);
                }
                // The bitmap holds the cursor at top left, the label to its right on the top row,
                // and a snapshot of the meter below and right of the cursor. Example: a 32x32
                // cursor, a 181x40 meter and a 120 pixel label give 32 + max(181, 120) = 213 by 40
                // + 32 = 72 pixels.
                Bitmap dragBitmap = new Bitmap(cursor.Size.Width + Math.Max(this.Width, (int)fltRCursorText.Width),
                    this.Height + cursor.Size.Height);
                using (Graphics g = Graphics.FromImage(dragBitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    cursor.DrawStretched(g, new Rectangle(0, 0, cursor.Size.Width, cursor.Size.Height));

                    // Draw another bitmap slightly transparent, and copy of the meter in the displayed style...
                    // With drag image text...
                    Bitmap dragImage = new Bitmap(Width, Height);
                    Rectangle dragMeterRect = new Rectangle(0, 0, this.Width, this.Height);
                    this.DrawToBitmap(dragImage, dragMeterRect);
                    // The meter snapshot is drawn at 94% opacity.
                    Bitmap dragImageTransparent = BitmapHelper.SetBitmapOpacity(dragImage, 0.94f);
                    g.DrawImage(dragImageTransparent, new Rectangle(cursor.Size.Width, cursor.Size.Height,
                        dragImageTransparent.Width, dragImageTransparent.Height));
                    g.FillRectangle(SystemBrushes.Info, fltRCursorText);
                    g.DrawString(dragText, SystemFonts.StatusFont, SystemBrushes.InfoText, fltRCursorText);
                    dragImageTransparent.Dispose();
                    dragImage.Dispose();
                }

                // The new cursor is kept in _dragImage so the next feedback event can free it; the
                // bitmap can be disposed once the cursor has been created from it.
                this._dragImage = CursorHelper.CreateCursor(dragBitmap, 6, 9);
                Cursor.Current = this._dragImage;
                dragBitmap.Dispose();
            }
            else
            {
                // Returning to default cursors covers effects without a custom image.
                gfbevent.UseDefaultCursors = true;
            }
        }

        /// <summary>
        /// The modifier keys at release choose the action: Shift replaces the target, Ctrl swaps
        /// the two, and no modifier moves the dragged meter before or after the target. Nothing
        /// happens when the setup or its list is missing or empty.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            // Update our dragging state and force a repaint...
            this.DraggingMeter = false;

            // Find the associated pw data providers...
            RangeObservableCollection<IPWDataProvider> dataProviders = this.DataProvidersSetup?.SelectedDataProviders;
            if (dataProviders == null || dataProviders.Count <= 0)
            {
                return;
            }

            // transfer the information about drag and drop operation
            if (drgevent.Data.GetDataPresent(typeof(BlankPowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(PowerWizardMeter)) ||
                drgevent.Data.GetDataPresent(typeof(HeaderPowerWizardMeter)))
            {
                PowerWizardMeterBase pwMeter = (drgevent.Data.GetData(typeof(BlankPowerWizardMeter)) as PowerWizardMeterBase);
                if (pwMeter == null)
                {
                    pwMeter = (drgevent.Data.GetData(typeof(PowerWizardMeter)) as PowerWizardMeterBase);
                }
                if (pwMeter == null)
                {
                    pwMeter = (drgevent.Data.GetData(typeof(HeaderPowerWizardMeter)) as PowerWizardMeterBase);
                }
                if ((pwMeter != null) && (pwMeter != this))
                {
                    // Check for ctrl, drag & drop position in middle of meter swaps replaces middle.
                    bool modifierCtrl = ((ModifierKeys & Keys.Control) == Keys.Control);
                    if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        // Replace...
                        this.OnDragDropReplace(dataProviders, pwMeter, this, new Point(drgevent.X, drgevent.Y));
                    }
                    else if (modifierCtrl)
                    {
                        // Swap...
                        this.OnDragDropSwap(dataProviders, pwMeter, this, new Point(drgevent.X, drgevent.Y));
                    }
                    else
                    {
                        // Move...
                        this.OnDragDropMove(dataProviders, pwMeter, this, new Point(drgevent.X, drgevent.Y));
                    }
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// Places the dragged provider before the target when dropped on the target's left half and
        /// after it on the right half. Example with [A,B,C,D], dragging A onto C: left half lowers
        /// the index to 1 and gives [B,A,C,D]; right half keeps 2 and gives [B,C,A,D]. Dragging D
        /// onto B: left half gives [A,D,B,C]; right half raises the index to 2 and gives [A,B,D,C].
        /// </summary>
        private void OnDragDropMove(RangeObservableCollection<IPWDataProvider> dataProviders, PowerWizardMeterBase dragged, PowerWizardMeterBase dropped, Point mousePointer)
        {
            int draggedIndex = dataProviders.IndexOf(dragged?.DataSource?.DataProvider);
            int droppedIndex = dataProviders.IndexOf(dropped.DataSource?.DataProvider);
            if ((draggedIndex >= 0) && (droppedIndex >= 0))
            {
                // The drop point comes from the drag event in screen coordinates, so it is
                // converted before testing which half was hit; outside the client area the target
                // index is used unchanged.
                Point ptClient = this.PointToClient(mousePointer);
                if (this.ClientRectangle.Contains(ptClient))
                {
                    // Drag meter is on control, so see where the cursor is. If on
                    // leftside move right, otherwise move left (might need to adjust
                    // insert point by one if we have a left and right drop...
                    if ((ptClient.X - this.ClientRectangle.Left) < (this.ClientRectangle.Right - ptClient.X))
                    {
                        if (droppedIndex > draggedIndex)
                        {
                            droppedIndex--;
                        }
                    }
                    else
                    {
                        if (droppedIndex < draggedIndex)
                        {
                            droppedIndex++;
                        }
                    }
                }

                // ensure we stay with-in bounds
                if (droppedIndex < 0)
                {
                    droppedIndex = 0;
                }
                if (droppedIndex > dataProviders.Count - 1)
                {
                    droppedIndex = dataProviders.Count - 1;
                }

                // Move meter datasource to it's new position...
                dataProviders.SuspendNotifications();
                dataProviders.Move(draggedIndex, droppedIndex);
                dataProviders.ResumeNotifications();
            }
        }

        /// <summary>
        /// Moving the later entry to the earlier slot and then the shifted earlier entry to the
        /// later slot exchanges them. Example [A,B,C,D] with B and D: Move(3,1) gives [A,D,B,C],
        /// Move(2,3) gives [A,D,C,B]. For adjacent entries the second move is a no-op.
        /// </summary>
        private void OnDragDropSwap(RangeObservableCollection<IPWDataProvider> dataProviders, PowerWizardMeterBase dragged, PowerWizardMeterBase dropped, Point mousePointer)
        {
            int draggedIndex = dataProviders.IndexOf(dragged?.DataSource?.DataProvider);
            int droppedIndex = dataProviders.IndexOf(dropped.DataSource?.DataProvider);
            if ((draggedIndex >= 0) && (droppedIndex >= 0))
            {
                dataProviders.SuspendNotifications();

                // Move the higher one high/low and then the other, just to x position swap...
                int max = Math.Max(draggedIndex, droppedIndex);
                int min = Math.Min(draggedIndex, droppedIndex);
                dataProviders.Move(max, min);
                dataProviders.Move(min + 1, max);
                dataProviders.ResumeNotifications();
            }
        }

        /// <summary>
        /// The dragged provider takes the target's place and the target's provider is removed, so
        /// the list shrinks by one. Example [A,B,C,D]: dragging D onto B gives [A,D,B,C] then
        /// [A,D,C]; dragging A onto C gives [B,A,C,D] then [B,A,D].
        /// </summary>
        private void OnDragDropReplace(RangeObservableCollection<IPWDataProvider> dataProviders, PowerWizardMeterBase dragged, PowerWizardMeterBase dropped, Point mousePointer)
        {
            int draggedIndex = dataProviders.IndexOf(dragged?.DataSource?.DataProvider);
            int droppedIndex = dataProviders.IndexOf(dropped.DataSource?.DataProvider);
            if ((draggedIndex >= 0) && (droppedIndex >= 0))
            {
                dataProviders.SuspendNotifications();

                // If moving from the right to left, we need to insert before, otherwise we need to insert after...
                // We want to "push" the meters down or up, not move it, so we wind up with two meters if we do this...
                if (draggedIndex > droppedIndex)
                {
                    dataProviders.Move(draggedIndex, droppedIndex);
                    dataProviders.RemoveAt(droppedIndex + 1);
                }
                else
                {
                    dataProviders.Move(draggedIndex, droppedIndex - 1);
                    dataProviders.RemoveAt(droppedIndex);
                }

                dataProviders.ResumeNotifications();
            }
        }

        #endregion

        #region Clean Up Any Resources Being Used
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer cleanup; data source unhooking is handled separately by the
            // Disposed event handler wired in the constructor.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardMeterBase));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PowerWizardMeterBase";
            this.ResumeLayout(false);

        }



        #endregion
    }
}
