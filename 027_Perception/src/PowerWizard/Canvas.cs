/*
 * Shows a power diagram as a grid of BlockContainer cells and draws the connection lines between
 * them on top. SetupControl takes a setup and its hardware manager and subscribes to the setup's
 * block and efficiency-block collections. Any change to those collections rebuilds the grid
 * through UpdateCanvasUI, which adds, moves, removes and pads cells. The active object and the
 * active cell are held here and changed only through SetActiveObjects, which raises the change
 * events and repaints. OnPaint then draws the cycle-provider lines and the block links, drawing
 * inactive lines first and highlighted ones last so the highlighted lines lie on top.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// User control that owns the grid panel and paints link lines over it. It keeps references to
    /// the setup, sheet and hardware manager that are handed to every BlockContainer it creates.
    /// </summary>
    internal class Canvas : UserControl
    {
        #region Definition

        /// <summary>
        /// Signature shared by both change events: the value before the change and the value after
        /// it.
        /// </summary>
        internal delegate void ActiveObjectEventHandler(object oldActiveObject, object newActiveObject);

        /// <summary>
        /// Raised from SetActiveObjects only when the stored active object differs from the new
        /// one, and always before ActiveBlockContainerChanged.
        /// </summary>
        internal event ActiveObjectEventHandler ActiveObjectChanged;
        /// <summary>
        /// Raised from SetActiveObjects only when the stored active cell differs from the new one.
        /// The arguments are passed as object even though the field is a BlockContainer.
        /// </summary>
        internal event ActiveObjectEventHandler ActiveBlockContainerChanged;
        /// <summary>
        /// Raised by SetActiveObjectsDoubleClicked every time it is called, even when the selection
        /// did not change. The double-clicked object is passed as the sender.
        /// </summary>
        internal event EventHandler ActiveObjectDoubleClicked;

        #endregion

        #region Fields

        /// <summary>
        /// Sheet handed to each BlockContainer created here. Nothing else in this class reads it.
        /// </summary>
        private PowerWizardUserControl _powerWizardSheet;
        /// <summary>
        /// Setup whose diagram supplies the blocks, efficiency blocks and cycle providers. While it
        /// is assigned, this control is subscribed to its collections, so assign it only through
        /// SetPowerWizardSetup.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// Hardware manager taken from the setup. Its AcquisitionState and Disposing notifications
        /// are subscribed through SetPowerWizardHardwareManager.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        /// <summary>
        /// Selected item, kept as object because the code tests it as IPWBlock, IPWEfficiencyBlock
        /// and IPWMeasurementPoint and also sets it to the diagram itself.
        /// </summary>
        private object _activeObject;
        /// <summary>
        /// Selected grid cell. When this cell holds neither a block nor an efficiency block,
        /// OnPaint fills it with the highlight colour.
        /// </summary>
        private BlockContainer _activeBlockContainer;

        /// <summary>
        /// Designer component container; Dispose releases it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Grid that hosts one BlockContainer per cell. Its location is added to every connector
        /// rectangle so that lines are drawn in this control's coordinates.
        /// </summary>
        private DoubleBufferedTableLayoutPanel tableLayoutPanel;

        #endregion

        #region CTOR/Dispose

        /// <summary>
        /// Builds the designer layout first, then puts the control into its empty, disabled state
        /// through SetupUI(null, null). Until SetupControl is called, the control stays disabled
        /// with the light background.
        /// </summary>
        public Canvas() : base()
        {
            InitializeComponent();
            // Paints only in WM_PAINT into an off-screen buffer, so that lines drawn over the grid
            // in OnPaint do not flicker.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Resizing does not repaint the whole control; OnSizeChanged only recomputes the
            // scroll bars.
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            SetupUI(null, null);

            // Detaching from the setup and the hardware manager on dispose keeps their events from
            // calling into a control that has been disposed.
            Disposed += Canvas_Disposed;

            HookUIControls();
        }

        /// <summary>
        /// Releases every external subscription when the control is disposed. Each setter unhooks
        /// the old value before storing null, so after this no handler of this control is attached
        /// to the setup's collections or the manager.
        /// </summary>
        private void Canvas_Disposed(object sender, EventArgs e)
        {
            UnHookUIControls();

            // Setting each reference to null runs its unhook step. Nothing is hooked afterwards,
            // because the hook methods ignore null.
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
            SetPowerWizardSheet(null);
        }

        /// <summary>
        /// Standard designer dispose. The external unhooking is done in Canvas_Disposed instead.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Entry point for attaching a setup. The setup and sheet are stored first, and the
        /// hardware manager is taken from the setup, so it becomes null when the setup is null.
        /// SetupUI then rebuilds the grid from the new setup.
        /// </summary>
        internal void SetupControl(IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardSheet)
        {
            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardSheet(powerWizardSheet);
            // The manager is always derived from the setup, so the canvas cannot hold a manager
            // that belongs to a different setup.
            SetPowerWizardHardwareManager(powerWizardSetup is not null ? powerWizardSetup.PowerWizardHardwareManager : null);
            // SetupUI enables the control only when both the setup and the manager are non-null.
            SetupUI(_powerWizardSetup, _powerWizardHardwareManager);
        }

        /// <summary>
        /// Read-only view of the selection. Change it only through SetActiveObjects so that the
        /// events fire and the control repaints.
        /// </summary>
        internal object ActiveObject { get { return _activeObject; } }

        /// <summary>
        /// Stores a new selection and notifies listeners. Both values are compared with != against
        /// the stored ones, and only the values that differ are replaced. Handlers already see the
        /// new field values when they run. Calling it again with the same pair does nothing and
        /// does not repaint.
        /// </summary>
        internal void SetActiveObjects(object activeObject, BlockContainer activeBlockContainer)
        {
            // The old blockcontainer and old activeobject will be used to raise from changed event.
            #region Fields

            object oldActiveObject = _activeObject;
            object oldActiveBlockContainer = _activeBlockContainer;

            #endregion

            #region Lets the BlockContainer and ActiveObject

            // These flags record which of the two values changed, so the events and the repaint
            // run only for real changes.
            bool blockContainerChanged = false;
            bool activeObjectChanged = false;

            if (_activeBlockContainer != activeBlockContainer)
            {
                _activeBlockContainer = activeBlockContainer;
                blockContainerChanged = true;
            }

            if (_activeObject != activeObject)
            {
                _activeObject = activeObject;
                activeObjectChanged = true;
            }

            #endregion

            object newActiveObject = _activeObject;
            object newActiveBlockContainer = _activeBlockContainer;

            #region Raise events if the BlockContainer or the ActiveObject has been changed

            // Order matters to listeners: the object event comes first, then the container event.
            // Each event passes the old and the new value.
            if (activeObjectChanged && ActiveObjectChanged != null)
            {
                ActiveObjectChanged(oldActiveObject, newActiveObject);
            }

            if (blockContainerChanged && ActiveBlockContainerChanged != null)
            {
                ActiveBlockContainerChanged(oldActiveBlockContainer, newActiveBlockContainer);
            }

            #endregion

            #region Refresh if the BlockContainer or the ActiveObject has been changed

            // One synchronous repaint covers both changes, so the active highlight and the active
            // link colours update at once.
            if (activeObjectChanged || blockContainerChanged)
            {
                this.Refresh();
            }

            #endregion
        }

        /// <summary>
        /// Selects the pair exactly like a single click, then always raises
        /// ActiveObjectDoubleClicked, even when the selection did not change.
        /// </summary>
        internal void SetActiveObjectsDoubleClicked(object activeObject, BlockContainer activeBlockContainer)
        {
            SetActiveObjects(activeObject, activeBlockContainer);

            if (ActiveObjectDoubleClicked != null)
            {
                // The double-clicked object itself is the sender, not this canvas.
                ActiveObjectDoubleClicked(activeObject, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read-only view of the selected cell.
        /// </summary>
        internal BlockContainer ActiveBlockContainer { get { return _activeBlockContainer; } }

        /// <summary>
        /// Switch the location of 2 controls.
        /// </summary>
        internal void SwitchControls(BlockContainer source, BlockContainer destination)
        {
            {
                // We will switch the collection for now.
                var tempBlockLocation = source.BlockLocation;
                // Swaps the BlockLocation values of the two cells, then lets UpdateCanvasUI
                // rebuild the grid from the current diagram.
                source.BlockLocation = destination.BlockLocation;
                destination.BlockLocation = tempBlockLocation;
            }
            // UpdateCanvasUI rebuilds the layout; without it the panel would keep the old cell
            // placement.
            UpdateCanvasUI();
        }

        /// <summary>
        /// Rebuilds the grid so that it matches the diagram's block and efficiency-block
        /// collections. The work runs inside InvokeOnUI. It sizes the grid, removes stale cells,
        /// places or moves a cell for each located item, fills every remaining cell with an empty
        /// container, and finally checks the selection, the scroll bars and the tab order. Layout
        /// is suspended for the whole rebuild.
        /// </summary>
        internal void UpdateCanvasUI()
        {
            this.InvokeOnUI(() =>
            {
                // Grab the collections from the PowerWizardSetup.
                ObservableCollection<IPWBlock> blocks = _powerWizardSetup?.Diagram?.Blocks;
                ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks = _powerWizardSetup?.Diagram?.EfficiencyBlocks;
                // Both collections are needed. If either is missing, the grid is cleared and the
                // diagram becomes the selected object with no selected cell.
                if (blocks is null || efficiencyBlocks is null)
                {
                    // The current job is a diagram or toolboxelement job or
                    // the current sheet is not a diagram or control sheet.

                    // Remove all controls from the canvas.
                    CleanCanvasUI();

                    // Because this sheet has no Block collection.
                    // Lets set the active object to the diagram.
                    SetActiveObjects(_powerWizardSetup?.Diagram, null);

                    // Returning here also skips SuspendLayout, so there is no unmatched
                    // ResumeLayout.
                    return;
                }

                // Suspends layout so that the many Controls.Add and SetCellPosition calls below
                // cause only one layout pass, at ResumeLayout.
                SuspendLayout();

                // Example: block A at (0,0) with 3 connectors, block B at (1,2) with 2 connectors,
                // and an efficiency block at (2,1). Then maxLocationColumn = max(1,2,3) = 3 and
                // maxConnectors = max(0+3, 2+2, 1+1) = 4. This gives 4 columns and 5 rows.
                int maxConnectors = 0;
                int maxLocationColumn = 0;

                // Calculate the dimension of the tablelayoutpanel.
                foreach (IPWBlock block in blocks)
                {
                    if (block.Location is null) continue;
                    maxLocationColumn = Math.Max(maxLocationColumn, block.Location.Item1 + 1);
                    // A block fills as many rows as it has connectors, starting at its row, so the
                    // row it ends on decides the height of the grid.
                    maxConnectors = Math.Max(maxConnectors, block.Location.Item2 + BlockContainer.GetBlockConnectors(block));
                }

                foreach (IPWEfficiencyBlock efficiencyBlock in efficiencyBlocks)
                {
                    if (efficiencyBlock.Location is null) continue;
                    maxLocationColumn = Math.Max(maxLocationColumn, efficiencyBlock.Location.Item1 + 1);
                    // An efficiency block always fills a single row.
                    maxConnectors = Math.Max(maxConnectors, efficiencyBlock.Location.Item2 + 1);
                }

                // The last Row and Column is needed for the empty blockcontainer.
                int columns = maxLocationColumn + 1;
                // The extra row and column stay empty and auto-size, so there is always a free
                // cell below and to the right of the diagram.
                int rows = maxConnectors + 1;

                // Cells to drop are collected first because the Controls collection cannot be
                // changed while it is being enumerated.
                List<Control> controlsToDelete = new();

                // Get rid of all blocks and efficiency blocks which aren't in the collection.
                foreach (Control control in tableLayoutPanel.Controls)
                {
                    BlockContainer blockContainer = control as BlockContainer;
                    if (blockContainer is not null)
                    {
                        // Empty placeholder cells are removed on every rebuild and are created
                        // again by the fill loop below, at the new grid size.
                        if (blockContainer.Block is null && blockContainer.EfficiencyBlock is null)
                        {
                            controlsToDelete.Add(control);
                        }
                        // A cell whose block has left the diagram is dropped. The same applies to
                        // efficiency blocks in the next check.
                        if (blockContainer.Block is not null && !blocks.Contains(blockContainer.Block))
                        {
                            controlsToDelete.Add(control);
                        }
                        if (blockContainer.EfficiencyBlock is not null && !efficiencyBlocks.Contains(blockContainer.EfficiencyBlock))
                        {
                            controlsToDelete.Add(control);
                        }
                    }
                }

                // Remove and dispose the control.
                foreach (Control control in controlsToDelete)
                {
                    // A removed cell is also disposed, because nothing else holds it.
                    tableLayoutPanel.Controls.Remove(control);
                    control?.Dispose();
                }

                // Set the dimension.
                tableLayoutPanel.RowCount = rows;
                // The counts are set after removal and before adding, so every Controls.Add below
                // targets a cell inside the new grid.
                tableLayoutPanel.ColumnCount = columns;

                // Add new controls and update the row spans.
                foreach (IPWBlock block in blocks)
                {
                    if (block.Location is not null)
                    {
                        // An existing cell for this block is reused and only moved. Otherwise the
                        // cell at the block's target position is either given the block or a new
                        // one is created there.
                        BlockContainer blockContainer = GetBlockContainerForBlock(block);
                        if (blockContainer is null)
                        {
                            // When the target cell already holds a BlockContainer, that container
                            // takes over this block through SetBlock instead of a new control
                            // being added.
                            blockContainer = tableLayoutPanel.GetControlFromPosition(block.Location.Item1, block.Location.Item2) as BlockContainer;
                            if (blockContainer is not null)
                            {
                                blockContainer.SetBlock(block);
                            }
                            else
                            {
                                // New cells fill their grid cell. The 1/1/2/2 margin leaves the
                                // gaps in which the link lines are drawn in OnPaint.
                                blockContainer = new BlockContainer(this, block, new Tuple<int, int>(block.Location.Item1, block.Location.Item2), _powerWizardSetup, _powerWizardSheet)
                                {
                                    Dock = DockStyle.Fill,
                                    Margin = new Padding(1, 1, 2, 2),
                                };

                                // Controls.Add with a column and a row places the control in that
                                // exact cell.
                                tableLayoutPanel.Controls.Add(blockContainer, block.Location.Item1, block.Location.Item2);
                            }
                        }
                        else
                        {
                            // Moves the cell only when its current column or row differs from the
                            // block's Location.
                            var positionFromControl = tableLayoutPanel.GetPositionFromControl(blockContainer);
                            if (positionFromControl.Column != block.Location.Item1 || positionFromControl.Row != block.Location.Item2)
                            {
                                // There is another blockcontainer at the same position.
                                BlockContainer existingBlockContainer = tableLayoutPanel.GetControlFromPosition(block.Location.Item1, block.Location.Item2) as BlockContainer;
                                // The panel allows one control per cell, so the cell that occupies
                                // the target is first sent to the position this cell is leaving,
                                // which swaps the two.
                                if (existingBlockContainer is not null)
                                {
                                    // Switch locations, because we can't add a blockcontainer on a position which already has a blockcontainer.
                                    tableLayoutPanel.SetCellPosition(existingBlockContainer, new TableLayoutPanelCellPosition(
                                        positionFromControl.Column,
                                        positionFromControl.Row));
                                }

                                // Set the new position for this blockcontainer.
                                tableLayoutPanel.SetCellPosition(blockContainer, new TableLayoutPanelCellPosition(
                                    block.Location.Item1,
                                    block.Location.Item2));
                            }
                        }

                        if (blockContainer is not null)
                        {
                            // The row span is set on every pass, so a block whose connector count
                            // changed grows or shrinks to match.
                            tableLayoutPanel.SetRowSpan(blockContainer, BlockContainer.GetBlockConnectors(block));
                        }
                    }
                }

                foreach (IPWEfficiencyBlock efficiencyBlock in efficiencyBlocks)
                {
                    if (efficiencyBlock.Location is not null)
                    {
                        // Same reuse, create or move logic as for blocks, but with no row span, so
                        // an efficiency block always takes one row.
                        BlockContainer blockContainer = GetBlockContainerForEfficiencyBlock(efficiencyBlock);
                        if (blockContainer is null)
                        {
                            // The occupant of the target cell takes over the efficiency block
                            // through SetEfficiencyBlock.
                            blockContainer = tableLayoutPanel.GetControlFromPosition(efficiencyBlock.Location.Item1, efficiencyBlock.Location.Item2) as BlockContainer;
                            if (blockContainer is not null)
                            {
                                blockContainer.SetEfficiencyBlock(efficiencyBlock);
                            }
                            else
                            {
                                // Built with the efficiency-block constructor overload, with the
                                // same fill and margin as block cells.
                                blockContainer = new BlockContainer(this, efficiencyBlock, new Tuple<int, int>(efficiencyBlock.Location.Item1, efficiencyBlock.Location.Item2), _powerWizardSetup, _powerWizardSheet)
                                {
                                    Dock = DockStyle.Fill,
                                    Margin = new Padding(1, 1, 2, 2),
                                };
                                tableLayoutPanel.Controls.Add(blockContainer, efficiencyBlock.Location.Item1, efficiencyBlock.Location.Item2);
                            }
                        }
                        else
                        {
                            // Moves an existing efficiency-block cell the same way, swapping it
                            // with whatever cell holds the target.
                            var positionFromControl = tableLayoutPanel.GetPositionFromControl(blockContainer);
                            if (positionFromControl.Column != efficiencyBlock.Location.Item1 || positionFromControl.Row != efficiencyBlock.Location.Item2)
                            {
                                // There is another blockcontainer at the same position.
                                BlockContainer existingBlockContainer = tableLayoutPanel.GetControlFromPosition(efficiencyBlock.Location.Item1, efficiencyBlock.Location.Item2) as BlockContainer;
                                // The occupant is sent to the position this cell is leaving.
                                if (existingBlockContainer is not null)
                                {
                                    // Switch locations, because we can't add a blockcontainer on a position which already has a blockcontainer.
                                    tableLayoutPanel.SetCellPosition(existingBlockContainer, new TableLayoutPanelCellPosition(
                                        positionFromControl.Column,
                                        positionFromControl.Row));
                                }

                                // Set the new position for this blockcontainer.
                                tableLayoutPanel.SetCellPosition(blockContainer, new TableLayoutPanelCellPosition(
                                    efficiencyBlock.Location.Item1,
                                    efficiencyBlock.Location.Item2));
                            }
                        }
                    }
                }

                // All remaining BlockContainers will be empty.
                for (int row = 0; row < tableLayoutPanel.RowCount; row++)
                {
                    // Visits every cell so that the grid has no gaps. Each position without a
                    // BlockContainer gets an empty one.
                    for (int column = 0; column < tableLayoutPanel.ColumnCount; column++)
                    {
                        var cell = tableLayoutPanel.GetControlFromPosition(column, row) as BlockContainer;
                        if (cell is null)
                        {
                            // An empty cell has no block and no efficiency block, and it records
                            // its own column and row.
                            cell = new BlockContainer(this, null, null, new Tuple<int, int>(column, row), _powerWizardSetup, _powerWizardSheet)
                            {
                                Dock = DockStyle.Fill,
                                Margin = new Padding(1, 1, 2, 2),
                            };
                            // After this loop, every position in the grid has a BlockContainer.
                            tableLayoutPanel.Controls.Add(cell, column, row);
                        }

                        // Update the AutoSize property.
                        // Only the last BlockContainers in a row and column are autosized.
                        // With this way the column and row get the right size. Because the
                        // blockcontainers are autosized the content of these blockcontainers
                        // are not visible.
                        cell.AutoSize =
                            cell.Block is null && cell.EfficiencyBlock is null &&
                            (row == tableLayoutPanel.RowCount - 1 || column == tableLayoutPanel.ColumnCount - 1);
                    }
                }

                // Now that the cells match the diagram again, checks whether the selection still
                // points at something shown and falls back to the diagram otherwise.
                UpdateActiveObjectUI();
                // The grid's size may have changed, so the scroll ranges are recomputed.
                SetScrollBars(tableLayoutPanel);

                #region TabOrder

                // Tab order follows the order of the Controls collection, which is not necessarily
                // the order of the grid.
                UpdateTabOrderUI();

                #endregion

                // Ends the suspension begun above and lays out the grid once.
                ResumeLayout();
            });
        }

        /// <summary>
        /// Collects the distinct Bottom edges of all cells, in Controls-collection order and
        /// unsorted. Cells whose bottoms line up are counted once. The result comes back through
        /// the out parameter, and the list is empty when the grid has no controls.
        /// </summary>
        internal void SplitterVerticalPositions(out IReadOnlyCollection<int> splitterPositions)
        {
            List<int> positions = new();

            foreach (Control control in tableLayoutPanel.Controls)
            {
                if (control is not null)
                {
                    // Bottom is in the panel's client coordinates and does not include the panel's
                    // own location.
                    int bottom = control.Bottom;
                    if (!positions.Contains(bottom))
                    {
                        positions.Add(bottom);
                    }
                }
            }

            // The list is handed out as a read-only collection. No copy is made.
            splitterPositions = positions;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Plain assignment, because this control subscribes to nothing on the sheet.
        /// </summary>
        private void SetPowerWizardSheet(PowerWizardUserControl powerWizardSheet)
        {
            _powerWizardSheet = powerWizardSheet;
        }

        /// <summary>
        /// Unhooks the previous setup before replacing it, so setting the same or a new setup never
        /// leaves duplicate or stale handlers on the collections.
        /// </summary>
        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            UnhookPowerWizardSetup(_powerWizardSetup);
            _powerWizardSetup = powerWizardSetup;
            HookPowerWizardSetup(_powerWizardSetup);
        }

        /// <summary>
        /// Same swap pattern as for the setup: unhook the old manager, store the new one, hook it.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Uses the normal control colour when enabled and the lighter colour when disabled. It is
        /// called both from SetupUI and from OnEnabledChanged.
        /// </summary>
        private void SetBackGroundColorUI(bool enabled)
        {
            this.InvokeOnUI(() =>
            {
                if (enabled)
                {
                    BackColor = SystemColors.Control;
                }
                else
                {
                    BackColor = SystemColors.ControlLight;
                }
            });
        }

        /// <summary>
        /// Resets the control for a setup and manager pair. It clears all cells, sets Enabled,
        /// applies the background, pushes the current acquisition state, and then rebuilds the
        /// grid. The parameters are passed in rather than read from the fields, so the constructor
        /// can call it with nulls.
        /// </summary>
        private void SetupUI(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                SuspendLayout();

                CleanCanvasUI();

                // Both references are needed. If either is null the canvas is disabled, and
                // OnEnabledChanged also updates the background.
                Enabled = powerWizardSetup is not null && powerWizardHardwareManager is not null;

                // The background is set here as well as in OnEnabledChanged, because
                // OnEnabledChanged does not fire when Enabled keeps its value.
                SetBackGroundColorUI(Enabled);

                if (powerWizardHardwareManager is not null)
                {
                    // The acquisition state is applied only when a manager exists. The body of
                    // SetAcquisitionStateUI is empty.
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                }

                // UpdateCanvasUI runs after CleanCanvasUI, so every cell is built from scratch for
                // the new setup.
                UpdateCanvasUI();

                ResumeLayout();
            });
        }

        /// <summary>
        /// Called once from the constructor. Its body is empty.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
            });
        }

        /// <summary>
        /// Receives acquisition state changes from SetupUI and from the manager's PropertyChanged
        /// handler. Its body is empty.
        /// </summary>
        private void SetAcquisitionStateUI(PWAcquisitionState value)
        {
            this.InvokeOnUI(() =>
            {
            });
        }

        /// <summary>
        /// Numbers the panel's controls 0, 1, 2 and so on, in collection order.
        /// </summary>
        private void UpdateTabOrderUI()
        {
            this.InvokeOnUI(() =>
            {
                int tabIndex = 0;
                foreach (Control control in tableLayoutPanel.Controls)
                {
                    // Post-increment gives the first control index 0.
                    control.TabIndex = tabIndex++;
                }
            });
        }

        /// <summary>
        /// Empties the grid and shrinks it back to one row and one column. It is used when there is
        /// no diagram and before every full setup.
        /// </summary>
        internal void CleanCanvasUI()
        {
            this.InvokeOnUI(() =>
            {
                // Calls Dispose on the Controls collection, then Clear, which removes the controls
                // from the panel.
                tableLayoutPanel.Controls.Dispose();
                tableLayoutPanel.Controls.Clear();
                // The grid is reset to a single cell. UpdateCanvasUI sets the real size again on
                // the next rebuild.
                tableLayoutPanel.RowCount = 1;
                tableLayoutPanel.ColumnCount = 1;
            });
        }

        /// <summary>
        /// Linear search over the panel's controls. It returns the first BlockContainer whose Block
        /// equals the argument, or null. With a null argument it can match a cell that has no
        /// block.
        /// </summary>
        internal BlockContainer GetBlockContainerForBlock(IPWBlock block)
        {
            foreach (Control control in tableLayoutPanel.Controls)
            {
                var blockContainer = control as BlockContainer;
                if (blockContainer is not null && blockContainer.Block == block)
                {
                    return blockContainer;
                }
            }
            return null;
        }

        /// <summary>
        /// Same linear search, matching on EfficiencyBlock instead of Block.
        /// </summary>
        internal BlockContainer GetBlockContainerForEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            foreach (Control control in tableLayoutPanel.Controls)
            {
                var blockContainer = control as BlockContainer;
                if (blockContainer is not null && blockContainer.EfficiencyBlock == efficiencyBlock)
                {
                    return blockContainer;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the cell showing a given measurement point and also returns that point's rectangle
        /// in this control's coordinates. Inputs are searched before outputs, and only enabled
        /// measurement points count. When nothing matches, the method returns null and
        /// Rectangle.Empty.
        /// </summary>
        private BlockContainer GetBlockContainerForMeasurementPoint(IPWMeasurementPoint measurementPoint, out Rectangle rectangleMeasurementPoint)
        {
            // The out rectangle starts empty, so every early return leaves a value that callers
            // can check with IsEmpty.
            rectangleMeasurementPoint = Rectangle.Empty;

            if (measurementPoint is null) return null;

            foreach (Control control in tableLayoutPanel.Controls)
            {
                var blockContainer = control as BlockContainer;
                if (blockContainer is not null)
                {
                    if (blockContainer.Block is not null)
                    {
                        // The total connector count is passed on, so the calculator can divide the
                        // block's height among its connectors.
                        int blockConnectors = BlockContainer.GetBlockConnectors(blockContainer.Block);

                        BlockRectangleCalculator.MeasurementPointType measurementPointType = BlockRectangleCalculator.MeasurementPointType.input;
                        for (int i = 0; i < blockContainer.Block.Inputs.Count; i++)
                        {
                            var blockConnector = blockContainer.Block.Inputs[i];
                            // Matches by reference, and only when the measurement point is
                            // enabled; a disabled point is skipped as if it were absent.
                            if (blockConnector?.MeasurementPoint == measurementPoint && blockConnector.MeasurementPoint?.Enabled == true)
                            {
                                bool connectorExpanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);

                                rectangleMeasurementPoint = BlockRectangleCalculator.GetMeasurementPointRectangle(
                                    measurementPointType, BlockRectangleCalculator.GetBlockRectangle(blockContainer), i, blockConnectors, connectorExpanded);
                                // The rectangle is relative to the cell, so the cell's location
                                // and then the panel's location are added to get this control's
                                // coordinates.
                                rectangleMeasurementPoint.Offset(blockContainer.Location);
                                rectangleMeasurementPoint.Offset(tableLayoutPanel.Location);

                                return blockContainer;
                            }
                        }

                        // Outputs are searched only after no input matched, so an input match wins
                        // when a point appears on both sides.
                        measurementPointType = BlockRectangleCalculator.MeasurementPointType.output;
                        for (int i = 0; i < blockContainer.Block.Outputs.Count; i++)
                        {
                            var blockConnector = blockContainer.Block.Outputs[i];
                            if (blockConnector?.MeasurementPoint == measurementPoint && blockConnector.MeasurementPoint?.Enabled == true)
                            {
                                bool connectorExpanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);

                                rectangleMeasurementPoint = BlockRectangleCalculator.GetMeasurementPointRectangle(
                                    measurementPointType, BlockRectangleCalculator.GetBlockRectangle(blockContainer), i, blockConnectors, connectorExpanded);
                                rectangleMeasurementPoint.Offset(blockContainer.Location);
                                rectangleMeasurementPoint.Offset(tableLayoutPanel.Location);

                                return blockContainer;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Like GetBlockContainerForMeasurementPoint, but matches the connector whose enabled
        /// measurement point has the given cycle provider. DrawCycleProviderLink passes a link
        /// object here, so the match is the measurement point that uses that link as its provider.
        /// </summary>
        private BlockContainer GetBlockContainerForCycleProvider(IPWCycleProvider cycleProvider, out Rectangle rectangleMeasurementPoint)
        {
            rectangleMeasurementPoint = Rectangle.Empty;

            if (cycleProvider is null) return null;

            foreach (Control control in tableLayoutPanel.Controls)
            {
                var blockContainer = control as BlockContainer;
                if (blockContainer is not null)
                {
                    if (blockContainer.Block is not null)
                    {
                        int blockConnectors = BlockContainer.GetBlockConnectors(blockContainer.Block);

                        BlockRectangleCalculator.MeasurementPointType measurementPointType = BlockRectangleCalculator.MeasurementPointType.input;
                        for (int i = 0; i < blockContainer.Block.Inputs.Count; i++)
                        {
                            var blockConnector = blockContainer.Block.Inputs[i];
                            // Matches on the measurement point's CycleProvider reference, not on
                            // the measurement point itself.
                            if (blockConnector?.MeasurementPoint?.CycleProvider == cycleProvider && blockConnector.MeasurementPoint?.Enabled == true)
                            {
                                bool connectorExpanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);

                                rectangleMeasurementPoint = BlockRectangleCalculator.GetMeasurementPointRectangle(
                                    measurementPointType, BlockRectangleCalculator.GetBlockRectangle(blockContainer), i, blockConnectors, connectorExpanded);
                                rectangleMeasurementPoint.Offset(blockContainer.Location);
                                rectangleMeasurementPoint.Offset(tableLayoutPanel.Location);

                                return blockContainer;
                            }
                        }

                        measurementPointType = BlockRectangleCalculator.MeasurementPointType.output;
                        for (int i = 0; i < blockContainer.Block.Outputs.Count; i++)
                        {
                            var blockConnector = blockContainer.Block.Outputs[i];
                            if (blockConnector?.MeasurementPoint?.CycleProvider == cycleProvider && blockConnector.MeasurementPoint?.Enabled == true)
                            {
                                bool connectorExpanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);

                                rectangleMeasurementPoint = BlockRectangleCalculator.GetMeasurementPointRectangle(
                                    measurementPointType, BlockRectangleCalculator.GetBlockRectangle(blockContainer), i, blockConnectors, connectorExpanded);
                                rectangleMeasurementPoint.Offset(blockContainer.Location);
                                rectangleMeasurementPoint.Offset(tableLayoutPanel.Location);

                                return blockContainer;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Draws one link in the normal colour once both of its ends exist.
        /// </summary>
        private void DrawBlockConnectorLink(IPWBlockConnectorLink blockConectorLink, PaintEventArgs e)
        {
            if (blockConectorLink is null) return;
            if (blockConectorLink.Source is null || blockConectorLink.Destination is null) return;
            DrawBlockConnectorLink(blockConectorLink, e, false);
        }

        /// <summary>
        /// Draws the link again in the highlight colour, but only when one of its ends belongs to
        /// the selected block. OnPaint calls it after all normal links, so highlighted lines end up
        /// on top.
        /// </summary>
        private void DrawActiveBlockConnectorLink(IPWBlockConnectorLink blockConectorLink, PaintEventArgs e)
        {
            if (blockConectorLink is null) return;
            if (blockConectorLink.Source is null || blockConectorLink.Destination is null) return;

            // AreLinked returns false unless the active object is an IPWBlock at one end of the
            // link.
            bool activeLink = AreLinked(ActiveObject, blockConectorLink);
            if (!activeLink) return;

            DrawBlockConnectorLink(blockConectorLink, e, activeLink);
        }

        /// <summary>
        /// Draws a line from a source output connector to a destination input connector, using the
        /// cell positions to choose the route. Nothing is drawn when either block has no cell or
        /// when either connector rectangle comes back empty.
        /// </summary>
        private void DrawBlockConnectorLink(IPWBlockConnectorLink blockConnectorLink, PaintEventArgs e, bool activeLink)
        {
            BlockContainer sourceBlockContainer = GetBlockContainerForBlock(blockConnectorLink?.Source?.Block);
            BlockContainer destinationBlockContainer = GetBlockContainerForBlock(blockConnectorLink?.Destination?.Block);
            // A block with no Location has no cell, so its links are skipped.
            if (sourceBlockContainer is null || destinationBlockContainer is null) return;

            Rectangle rectangleSourceConnector = GetBlockOutputConnectorRectangle(blockConnectorLink?.Source, sourceBlockContainer);
            Rectangle rectangleDestinationConnector = GetBlockInputConnectorRectangle(blockConnectorLink?.Destination, destinationBlockContainer);
            // The vertical centres of these rectangles give the y coordinates of the line ends.
            if (rectangleSourceConnector.IsEmpty || rectangleDestinationConnector.IsEmpty) return;

            TableLayoutPanelCellPosition positionSource = tableLayoutPanel.GetPositionFromControl(sourceBlockContainer);
            TableLayoutPanelCellPosition positionDestination = tableLayoutPanel.GetPositionFromControl(destinationBlockContainer);

            Color color = BlockContainer.GetBlockConnectorLineColor(activeLink);
            int width = BlockContainer.GetBlockConnectorLineWidth();
            using (Pen pen = new(color, width))
            {
                // When the source's column is not left of the destination's, one straight line
                // joins the source cell's right edge to the destination cell's left edge, from one
                // connector centre to the other.
                if (positionSource.Column >= positionDestination.Column)
                {
                    e.Graphics.DrawLine(pen,
                        sourceBlockContainer.Right, rectangleSourceConnector.Top + rectangleSourceConnector.Height / 2,
                        destinationBlockContainer.Left, rectangleDestinationConnector.Top + rectangleDestinationConnector.Height / 2);
                }
                else
                {
                    int sourcePosY = rectangleSourceConnector.Top + rectangleSourceConnector.Height / 2;
                    int destinationPosY = rectangleDestinationConnector.Top + rectangleDestinationConnector.Height / 2;
                    int top = Math.Min(sourcePosY, destinationPosY);
                    int bottom = Math.Max(sourcePosY, destinationPosY);

                    // Vertical segment inside the source's right margin, running between the two
                    // connector centres. It is extended by half the pen width at each end so that
                    // it meets the horizontal segments. For example, with width 3 it runs from
                    // top-1 to bottom+2.
                    e.Graphics.DrawLine(pen,
                        sourceBlockContainer.Right + sourceBlockContainer.Margin.Right - 1, top - width / 2,
                        sourceBlockContainer.Right + sourceBlockContainer.Margin.Right - 1, bottom + width - width / 2);
                    // Horizontal segment at the destination connector's height, from the source
                    // cell's right edge to the destination cell's left edge.
                    e.Graphics.DrawLine(pen,
                        sourceBlockContainer.Right, destinationPosY,
                        destinationBlockContainer.Left, destinationPosY);
                }
            }
        }

        /// <summary>
        /// Computes an input connector's rectangle in this control's coordinates. Its index in the
        /// block's Inputs list sets its slot, and the block's total connector count sets the slot
        /// size. A null connector gives Rectangle.Empty.
        /// </summary>
        private Rectangle GetBlockInputConnectorRectangle(IPWBlockConnector blockConnector, BlockContainer blockContainer)
        {
            if (blockConnector is null) return Rectangle.Empty;

            int blockConnectors = BlockContainer.GetBlockConnectors(blockConnector.Block);
            // IndexOf searches by the connector itself, so the position in Inputs decides where
            // the line attaches.
            int index = blockConnector.Block.Inputs.IndexOf(blockConnector);
            int type = (int)BlockRectangleCalculator.MeasurementPointType.input;
            bool connectorExpanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);

            Rectangle rectangleConnector = BlockRectangleCalculator.GetMeasurementPointRectangle(
                (BlockRectangleCalculator.MeasurementPointType)type, BlockRectangleCalculator.GetBlockRectangle(blockContainer), index, blockConnectors, connectorExpanded);
            // Moves the rectangle from cell coordinates to control coordinates: the cell's offset
            // within the panel first, then the panel's offset within this control.
            rectangleConnector.Offset(blockContainer.Location);
            rectangleConnector.Offset(tableLayoutPanel.Location);

            return rectangleConnector;
        }

        /// <summary>
        /// Mirror of GetBlockInputConnectorRectangle that uses the Outputs list and the output side
        /// of the block.
        /// </summary>
        private Rectangle GetBlockOutputConnectorRectangle(IPWBlockConnector blockConnector, BlockContainer blockContainer)
        {
            if (blockConnector is null) return Rectangle.Empty;

            int blockConnectors = BlockContainer.GetBlockConnectors(blockConnector.Block);
            int index = blockConnector.Block.Outputs.IndexOf(blockConnector);
            int type = (int)BlockRectangleCalculator.MeasurementPointType.output;
            bool connectorExpanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);

            Rectangle rectangleConnector = BlockRectangleCalculator.GetMeasurementPointRectangle(
                (BlockRectangleCalculator.MeasurementPointType)type, BlockRectangleCalculator.GetBlockRectangle(blockContainer), index, blockConnectors, connectorExpanded);
            rectangleConnector.Offset(blockContainer.Location);
            rectangleConnector.Offset(tableLayoutPanel.Location);

            return rectangleConnector;
        }

        /// <summary>
        /// True only when the active object is an IPWBlock that is the source block or the
        /// destination block of the link. Any other kind of active object, including a measurement
        /// point, highlights no block link.
        /// </summary>
        private bool AreLinked(object activeObject, IPWBlockConnectorLink blockConnectorLink)
        {
            var activeBlock = activeObject as IPWBlock;
            if (activeBlock is null) return false;
            if (blockConnectorLink is null) return false;

            if (blockConnectorLink?.Source?.Block == activeBlock) return true;
            if (blockConnectorLink?.Destination?.Block == activeBlock) return true;

            return false;
        }

        /// <summary>
        /// Draws the dashed line between the measurement point that uses a cycle-provider link and
        /// the measurement point that the link targets. The offset is added to all rectangles, so
        /// callers can draw into other coordinate systems. A provider that is not an
        /// IPWCycleProviderLink is cast to null here and is not drawn.
        /// </summary>
        private void DrawCycleProviderLink(IPWCycleProviderLink cycleProviderLink, PaintEventArgs e, bool activeLink, Point offset)
        {
            if (cycleProviderLink is null) return;

            Rectangle rectangleSourceMeasurementPoint;
            // Source: the enabled measurement point whose CycleProvider is this link object.
            BlockContainer sourceBlockContainer = GetBlockContainerForCycleProvider(cycleProviderLink, out rectangleSourceMeasurementPoint);
            Rectangle rectangleDestinationMeasurementPoint;
            // Destination: the measurement point that the link's Link property names.
            BlockContainer destinationBlockContainer = GetBlockContainerForMeasurementPoint(cycleProviderLink.Link, out rectangleDestinationMeasurementPoint);

            if (sourceBlockContainer is null || destinationBlockContainer is null) return;
            if (rectangleSourceMeasurementPoint.IsEmpty || rectangleDestinationMeasurementPoint.IsEmpty) return;

            Rectangle rectangleSourceBlockContainer = sourceBlockContainer.Bounds;
            Rectangle rectangleDestinationBlockContainer = destinationBlockContainer.Bounds;

            // The same offset is applied to the cell bounds and to the measurement point
            // rectangles, so their positions relative to each other stay the same.
            rectangleSourceBlockContainer.Offset(offset);
            rectangleDestinationBlockContainer.Offset(offset);
            rectangleSourceMeasurementPoint.Offset(offset);
            rectangleDestinationMeasurementPoint.Offset(offset);

            TableLayoutPanelCellPosition positionSource = tableLayoutPanel.GetPositionFromControl(sourceBlockContainer);
            TableLayoutPanelCellPosition positionDestination = tableLayoutPanel.GetPositionFromControl(destinationBlockContainer);

            Color color = BlockContainer.GetCycleConnectorLineColor(activeLink);
            int width = BlockContainer.GetCycleConnectorLineWidth();
            System.Drawing.Drawing2D.DashStyle dashStyle = BlockContainer.GetCycleConnectorLineStyle(activeLink);
            using (Pen pen = new(color, width))
            {
                pen.DashStyle = dashStyle;

                // Passes the two ends so that the first one is always in the leftmost column,
                // which lets the static overload assume a left-to-right route. If the source lies
                // to the right, source and destination are swapped.
                if (positionSource.Column <= positionDestination.Column)
                {
                    // TD

                    DrawCycleProviderLink(e,
                        rectangleSourceBlockContainer, sourceBlockContainer.Margin, rectangleSourceMeasurementPoint,
                        rectangleDestinationBlockContainer, destinationBlockContainer.Margin, rectangleDestinationMeasurementPoint,
                        positionSource, positionDestination, pen);
                }
                else if (positionSource.Column > positionDestination.Column)
                {
                    // BLTR

                    DrawCycleProviderLink(e,
                        rectangleDestinationBlockContainer, destinationBlockContainer.Margin, rectangleDestinationMeasurementPoint,
                        rectangleSourceBlockContainer, sourceBlockContainer.Margin, rectangleSourceMeasurementPoint,
                        positionDestination, positionSource, pen);
                }
            }
        }

        /// <summary>
        /// Keeps the current selection only if it is still shown. That means either a cell contains
        /// the object and allows it, or the object is an efficiency block still in the diagram.
        /// Otherwise the diagram becomes the selection and no cell is selected.
        /// </summary>
        private void UpdateActiveObjectUI()
        {
            this.InvokeOnUI(() =>
            {
                // We need to check the BlockContainers.
                foreach (Control control in tableLayoutPanel.Controls)
                {
                    BlockContainer blockContainer = control as BlockContainer;
                    if (blockContainer is not null)
                    {
                        // The first cell that both contains and allows the active object ends the
                        // check; the selection is kept without raising any events.
                        if (blockContainer.ContainsActiveObject(ActiveObject) && blockContainer.ActiveObjectAllowed(ActiveObject))
                        {
                            // Don't worry this is the right way to do.
                            return;
                        }
                    }
                }

                // The active object is maybe a efficiency block.
                if (ActiveObject is IPWEfficiencyBlock)
                {
                    // An efficiency block can be a valid selection even when no cell reports it as
                    // contained, as long as the diagram still lists it.
                    ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks = _powerWizardSetup?.Diagram?.EfficiencyBlocks;
                    if (efficiencyBlocks is not null && efficiencyBlocks.Contains(ActiveObject as IPWEfficiencyBlock))
                    {
                        // Don't worry this is the right way to do.
                        return;
                    }
                }

                // Fallback selection. It raises the change events if either the object or the cell
                // was different.
                SetActiveObjects(_powerWizardSetup?.Diagram, null);
            });
        }

        /// <summary>
        /// True whenever a setup is assigned, whatever its contents.
        /// </summary>
        private bool BorderNeeded { get { return _powerWizardSetup is not null ? true : false; } }

        #endregion

        #region Event Subscription

        /// <summary>
        /// Subscribes to changes in the block and efficiency-block collections. It also subscribes
        /// to the inputs and outputs of every efficiency block already present. A null setup or
        /// diagram subscribes to nothing.
        /// </summary>
        private void HookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            ObservableCollection<IPWBlock> blocks = powerWizardSetup?.Diagram?.Blocks;
            if (blocks is not null) blocks.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnBlocksCollectionChanged);

            ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks = powerWizardSetup?.Diagram?.EfficiencyBlocks;
            if (efficiencyBlocks is not null)
            {
                efficiencyBlocks.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnEfficiencyBlocksCollectionChanged);
                // Blocks that already exist are hooked here. Blocks added later are hooked by
                // OnEfficiencyBlocksCollectionChanged.
                foreach (IPWEfficiencyBlock efficiencyBlock in efficiencyBlocks)
                {
                    HookEfficiencyBlock(efficiencyBlock);
                }
            }
        }

        /// <summary>
        /// Reverses HookPowerWizardSetup for the same setup, including the handlers on each
        /// efficiency block's inputs and outputs.
        /// </summary>
        private void UnhookPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            ObservableCollection<IPWBlock> blocks = powerWizardSetup?.Diagram?.Blocks;
            if (blocks is not null) blocks.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnBlocksCollectionChanged);

            ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks = powerWizardSetup?.Diagram?.EfficiencyBlocks;
            if (efficiencyBlocks is not null)
            {
                efficiencyBlocks.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnEfficiencyBlocksCollectionChanged);
                foreach (IPWEfficiencyBlock efficiencyBlock in efficiencyBlocks)
                {
                    UnhookEfficiencyBlock(efficiencyBlock);
                }
            }
        }

        /// <summary>
        /// The manager is hooked only for the interfaces it actually implements: PropertyChanged
        /// for the acquisition state and Disposing for cleanup.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyPropertyChanged is not null) notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(OnPowerWizardHardwareManagerPropertyChanged);
            IPWDisposing disposing = powerWizardHardwareManager as IPWDisposing;
            // When the manager is disposed, the handler detaches this control from it.
            if (disposing is not null) disposing.Disposing += new EventHandler(OnPowerWizardHardwareManagerDisposing);
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyPropertyChanged is not null) notifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(OnPowerWizardHardwareManagerPropertyChanged);
            IPWDisposing disposing = powerWizardHardwareManager as IPWDisposing;
            if (disposing is not null) disposing.Disposing -= new EventHandler(OnPowerWizardHardwareManagerDisposing);
        }

        /// <summary>
        /// Inputs or outputs changing on an efficiency block only trigger a repaint, not a grid
        /// rebuild.
        /// </summary>
        private void HookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            ObservableCollection<IPWEfficiencyItem> inputs = efficiencyBlock?.Inputs;
            if (inputs is not null) inputs.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnEfficiencyBlockInputCollectionChanged);
            ObservableCollection<IPWEfficiencyItem> outputs = efficiencyBlock?.Outputs;
            if (outputs is not null) outputs.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnEfficiencyBlockOutputCollectionChanged);
        }

        /// <summary>
        /// Mirror of HookEfficiencyBlock; null blocks and null lists are ignored.
        /// </summary>
        private void UnhookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            ObservableCollection<IPWEfficiencyItem> inputs = efficiencyBlock?.Inputs;
            if (inputs is not null) inputs.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnEfficiencyBlockInputCollectionChanged);
            ObservableCollection<IPWEfficiencyItem> outputs = efficiencyBlock?.Outputs;
            if (outputs is not null) outputs.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnEfficiencyBlockOutputCollectionChanged);
        }

        /// <summary>
        /// Paired with UnHookUIControls; both bodies are empty.
        /// </summary>
        private void HookUIControls()
        {
        }

        private void UnHookUIControls()
        {
        }

        /// <summary>
        /// Reacts only to the AcquisitionState property, matched by its name as a string, and
        /// passes the new state to SetAcquisitionStateUI.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AcquisitionState")
            {
                IPWHardwareManager powerWizardHardwareManager = sender as IPWHardwareManager;
                if (powerWizardHardwareManager is not null)
                {
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                }
            }
        }

        /// <summary>
        /// Detaches both handlers from the manager that is being disposed.
        /// </summary>
        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        /// <summary>
        /// Any add, remove, replace or reset of blocks rebuilds the whole grid. UpdateCanvasUI
        /// works out the differences by itself, so the event arguments are not needed.
        /// </summary>
        private void OnBlocksCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // When a new block is added to the setup then the new block
            // must be added to the canvas. The other way around is the
            // same except the block must be removed from the canvas.
            UpdateCanvasUI();

            // There is also a chance a block is replaced by another block.
        }

        /// <summary>
        /// Moves the input and output subscriptions from removed efficiency blocks to added ones,
        /// then rebuilds the grid. Removed items are unhooked before new ones are hooked.
        /// </summary>
        private void OnEfficiencyBlocksCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // OldItems and NewItems can be null depending on the kind of change, so each is
            // checked before it is used.
            if (e?.OldItems is not null)
            {
                foreach (object oldItem in e.OldItems)
                {
                    UnhookEfficiencyBlock(oldItem as IPWEfficiencyBlock);
                }
            }
            if (e?.NewItems is not null)
            {
                foreach (object newItem in e.NewItems)
                {
                    HookEfficiencyBlock(newItem as IPWEfficiencyBlock);
                }
            }

            UpdateCanvasUI();
        }

        /// <summary>
        /// Only repaints, because the lines drawn for an efficiency block depend on its input list.
        /// </summary>
        private void OnEfficiencyBlockInputCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A measurementpointlink is tied to a efficiencyblock.
            Invalidate();
        }

        /// <summary>
        /// Same repaint for changes to the output list.
        /// </summary>
        private void OnEfficiencyBlockOutputCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A measurementpointlink is tied to a efficiencyblock.
            Invalidate();
        }

        /// <summary>
        /// After a resize, the grid's scroll ranges are adjusted to the new client size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetScrollBars(tableLayoutPanel);
        }

        /// <summary>
        /// Paints the overlay above the grid in four layers: the highlight of an empty selected
        /// cell, the cycle-provider lines, the normal block links, then the highlighted block
        /// links. Drawing is clipped to DisplayRectangle, and the clip is reset at the end.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Keeps the overlay lines inside the display area.
            e.Graphics.SetClip(DisplayRectangle);

            ObservableCollection<IPWBlock> blocks = _powerWizardSetup?.Diagram?.Blocks;

            #region Active BlockContainer

            // Only an empty selected cell is filled here, and only while the canvas is enabled.
            if (Enabled && _activeBlockContainer is not null && _activeBlockContainer.Block is null && _activeBlockContainer.EfficiencyBlock is null)
            {
                using (Brush brush = new SolidBrush(BlockContainer.GetBackGroundColorContainer(true)))
                {
                    Rectangle rectangle = _activeBlockContainer.Bounds;
                    rectangle.Offset(tableLayoutPanel.Location);
                    e.Graphics.FillRectangle(brush, rectangle);
                }
            }

            #endregion

            #region Cycle Provider

            // The rectangles are already in this control's coordinates, so no offset is passed.
            PaintLinkedCycleProviderLines(e, Point.Empty);

            #endregion

            // Links are collected only from the Connections of input connectors.
            if (blocks is not null)
            {
                foreach (IPWBlock block in blocks)
                {
                    foreach (var blockConnector in block.Inputs)
                    {
                        if (blockConnector is not null && blockConnector.Connections is not null)
                        {
                            foreach (IPWBlockConnectorLink blockConnectorLink in blockConnector.Connections)
                            {
                                DrawBlockConnectorLink(blockConnectorLink, e);
                            }
                        }
                    }
                }

                // Second pass over the same links, drawing only the highlighted ones, so they
                // appear above every normal line.
                foreach (IPWBlock block in blocks)
                {
                    foreach (var blockConnector in block.Inputs)
                    {
                        if (blockConnector is not null && blockConnector.Connections is not null)
                        {
                            foreach (IPWBlockConnectorLink blockConnectorLink in blockConnector.Connections)
                            {
                                DrawActiveBlockConnectorLink(blockConnectorLink, e);
                            }
                        }
                    }
                }
            }

            // Removes the clip that was set at the start.
            e.Graphics.ResetClip();
        }

        /// <summary>
        /// Draws every existing cycle-provider link in two passes: inactive ones first, then the
        /// ones related to the selected measurement point, highlighted and on top. The offset is
        /// passed through unchanged to each drawing call.
        /// </summary>
        internal void PaintLinkedCycleProviderLines(PaintEventArgs e, Point offset)
        {
            ObservableCollection<IPWCycleProvider> cycleProviders = _powerWizardSetup?.CycleDetectorManager?.ExistingCycleProviders;
            if (cycleProviders is not null)
            {
                foreach (IPWCycleProvider cycleProvider in cycleProviders)
                {
                    bool activeCycleProvider = IsActiveCycleProvider(ActiveObject, cycleProvider);
                    if (!activeCycleProvider)
                    {
                        DrawCycleProviderLink(cycleProvider as IPWCycleProviderLink, e, false, offset);
                    }
                }
                // The second pass draws the active ones last so they cover any inactive lines that
                // cross them.
                foreach (IPWCycleProvider cycleProvider in cycleProviders)
                {
                    bool activeCycleProvider = IsActiveCycleProvider(ActiveObject, cycleProvider);
                    if (activeCycleProvider)
                    {
                        DrawCycleProviderLink(cycleProvider as IPWCycleProviderLink, e, true, offset);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the background in step with Enabled whenever it changes from any source.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            SetBackGroundColorUI(Enabled);
        }

        /// <summary>
        /// Recomputes the panel's scroll ranges without losing the current scroll position. A range
        /// is zeroed when the content fits beside the other scroll bar, and set to the preferred
        /// size otherwise.
        /// </summary>
        internal static void SetScrollBars(TableLayoutPanel tableLayoutPanel)
        {
            // AutoScrollPosition holds negative offsets. They are saved before AutoScroll is
            // switched off and then restored as positive scroll values.
            Point pos = tableLayoutPanel.AutoScrollPosition;

            // AutoScroll is turned off while the maxima are set by hand, then turned on again at
            // the end.
            tableLayoutPanel.AutoScroll = false;
            // Example: with a 500-pixel panel, a 17-pixel vertical scroll bar and a preferred
            // width of 450, 450 < 483 holds, so the horizontal range becomes 0.
            if (tableLayoutPanel.PreferredSize.Width < (tableLayoutPanel.Width - SystemInformation.VerticalScrollBarWidth))
            {
                tableLayoutPanel.HorizontalScroll.Maximum = 0;
            }
            else
            {
                tableLayoutPanel.HorizontalScroll.Maximum = tableLayoutPanel.PreferredSize.Width;
            }
            if (tableLayoutPanel.PreferredSize.Height < (tableLayoutPanel.Height - SystemInformation.HorizontalScrollBarHeight))
            {
                tableLayoutPanel.VerticalScroll.Maximum = 0;
            }
            else
            {
                tableLayoutPanel.VerticalScroll.Maximum = tableLayoutPanel.PreferredSize.Height;
            }
            // Example: an AutoScrollPosition of (-30, -120) restores a vertical value of 120 and a
            // horizontal value of 30.
            tableLayoutPanel.VerticalScroll.Value = -pos.Y;
            tableLayoutPanel.HorizontalScroll.Value = -pos.X;
            tableLayoutPanel.AutoScroll = true;
        }

        /// <summary>
        /// Draws an orthogonal cycle-provider line from the centre of a source measurement point to
        /// the centre of a destination measurement point. The route runs along the gap below the
        /// points. Callers pass the leftmost end as the source. The route is chosen by whether the
        /// source point lies above, below or level with the destination point, and by whether both
        /// are in the same column.
        /// </summary>
        private static void DrawCycleProviderLink(PaintEventArgs e, Rectangle rectangleSourceBlockContainer,
            Padding sourceBlockContainerMargin, Rectangle rectangleSourceMeasurementPoint, Rectangle rectangleDestinationBlockContainer,
            Padding destinationBlockContainerMargin, Rectangle rectangleDestinationMeasurementPoint,
            TableLayoutPanelCellPosition positionSource, TableLayoutPanelCellPosition positionDestination, Pen pen)
        {
            // Nothing is drawn when either cell rectangle is empty.
            if (rectangleSourceBlockContainer.IsEmpty || rectangleDestinationBlockContainer.IsEmpty) return;

            // The above and below cases use the same three segments; only the level case differs.
            if (rectangleSourceMeasurementPoint.Top < rectangleDestinationMeasurementPoint.Top)
            {
                // Same column: the line leaves the source, runs in the right margin of the column,
                // and comes back to the destination.
                if (positionSource.Column == positionDestination.Column)
                {
                    // Horizontal segment from the source point's centre to the right edge of the
                    // column plus its margin. It sits at the y value of the source point's bottom
                    // plus EmptySpaceBelowBlock plus the bottom margin, minus 1.
                    e.Graphics.DrawLine(pen,
                        rectangleSourceMeasurementPoint.Left + rectangleSourceMeasurementPoint.Width / 2,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleSourceBlockContainer.Right + sourceBlockContainerMargin.Right - 1,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1);

                    // Vertical segment in the right margin, running from the source's gap height
                    // to the destination's gap height.
                    e.Graphics.DrawLine(pen,
                        rectangleDestinationBlockContainer.Right + destinationBlockContainerMargin.Right - 1,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Right + destinationBlockContainerMargin.Right - 1,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);

                    // Horizontal segment back from the right margin to the centre of the
                    // destination point.
                    e.Graphics.DrawLine(pen,
                        rectangleDestinationMeasurementPoint.Left + rectangleDestinationMeasurementPoint.Width / 2,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Right + destinationBlockContainerMargin.Right - 1,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);
                }
                else
                {
                    // Different columns: runs along the source's gap line to just left of the
                    // destination cell's left margin.
                    e.Graphics.DrawLine(pen,
                        rectangleSourceMeasurementPoint.Left + rectangleSourceMeasurementPoint.Width / 2,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1);

                    // Vertical segment shifted left by half the pen width, so its thickness lies
                    // outside the destination cell.
                    e.Graphics.DrawLine(pen,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left - (int)(pen.Width / 2),
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left - (int)(pen.Width / 2),
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);

                    // Final horizontal segment to the destination point's centre. It is extended
                    // by one pen width to cover the end of the dashed line.
                    e.Graphics.DrawLine(pen,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1,
                        rectangleDestinationMeasurementPoint.Left + rectangleDestinationMeasurementPoint.Width / 2 + pen.Width,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);
                }
            }
            else if (rectangleSourceMeasurementPoint.Top > rectangleDestinationMeasurementPoint.Top)
            {
                // The source point lies below the destination. The segments are the same as for
                // the upward case, since the vertical segment simply runs in the other direction.
                if (positionSource.Column == positionDestination.Column)
                {
                    e.Graphics.DrawLine(pen,
                        rectangleSourceMeasurementPoint.Left + rectangleSourceMeasurementPoint.Width / 2,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleSourceBlockContainer.Right + sourceBlockContainerMargin.Right - 1,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1);

                    e.Graphics.DrawLine(pen,
                        rectangleDestinationBlockContainer.Right + destinationBlockContainerMargin.Right - 1,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Right + destinationBlockContainerMargin.Right - 1,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);

                    e.Graphics.DrawLine(pen,
                        rectangleDestinationMeasurementPoint.Left + rectangleDestinationMeasurementPoint.Width / 2,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Right + destinationBlockContainerMargin.Right - 1,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);
                }
                else
                {
                    e.Graphics.DrawLine(pen,
                        rectangleSourceMeasurementPoint.Left + rectangleSourceMeasurementPoint.Width / 2,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left,
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1);

                    e.Graphics.DrawLine(pen,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left - (int)(pen.Width / 2),
                        rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left - (int)(pen.Width / 2),
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);

                    e.Graphics.DrawLine(pen,
                        rectangleDestinationBlockContainer.Left - destinationBlockContainerMargin.Left,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1,
                        rectangleDestinationMeasurementPoint.Left + rectangleDestinationMeasurementPoint.Width / 2 + pen.Width,
                        rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);
                }
            }
            else
            {
                // Both points share the same top, so a single line joins their gap positions.
                e.Graphics.DrawLine(pen, rectangleSourceMeasurementPoint.Left + rectangleSourceMeasurementPoint.Width / 2,
                    rectangleSourceMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + sourceBlockContainerMargin.Bottom - 1,
                    rectangleDestinationMeasurementPoint.Left + rectangleDestinationMeasurementPoint.Width / 2 + pen.Width,
                    rectangleDestinationMeasurementPoint.Bottom + BlockRectangleCalculator.EmptySpaceBelowBlock + destinationBlockContainerMargin.Bottom - 1);
            }
        }

        /// <summary>
        /// Decides whether a provider belongs to the selected measurement point. The active point's
        /// provider is resolved one step through a link. The result is true when it equals the
        /// candidate, or when the candidate is a link whose target point has that same provider.
        /// Example: a point with provider P matches P, and also matches a link L whose Link point
        /// has provider P.
        /// </summary>
        internal static bool IsActiveCycleProvider(object activeObject, IPWCycleProvider cycleProvider)
        {
            IPWMeasurementPoint measurementPoint = activeObject as IPWMeasurementPoint;
            if (measurementPoint is null) return false;
            IPWCycleProvider activeCycleProvider = measurementPoint.CycleProvider;
            if (activeCycleProvider is null) return false;

            // If the active point uses a link as its provider, the provider of the linked point is
            // compared instead. This step can produce null.
            IPWCycleProviderLink activeCycleProviderLink = activeCycleProvider as IPWCycleProviderLink;
            if (activeCycleProviderLink is not null)
            {
                activeCycleProvider = activeCycleProviderLink.Link?.CycleProvider;
            }
            // Reference comparison with the candidate provider.
            if (activeCycleProvider == cycleProvider) return true;

            IPWCycleProviderLink cycleProviderLink = cycleProvider as IPWCycleProviderLink;
            if (cycleProviderLink is null) return false;

            // A link candidate also matches when its target point's provider is the resolved
            // active provider.
            return cycleProviderLink.Link?.CycleProvider == activeCycleProvider;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer setup: one auto-sized row and column, a transparent panel docked to fill the
        /// control, and no automatic scaling.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.AutoScroll = true;
            tableLayoutPanel.BackColor = Color.Transparent;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 1;
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.Size = new Size(1080, 616);
            tableLayoutPanel.TabIndex = 0;
            // 
            // Canvas
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(tableLayoutPanel);
            Name = "Canvas";
            Size = new Size(1080, 616);
            ResumeLayout(false);
        }

        #endregion
    }
}
