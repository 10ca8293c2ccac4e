/*
 * Shows one cell of a diagram on a Canvas, as a tile that draws either an IPWBlock with child
 * Connector controls for its inputs and outputs, or an IPWEfficiencyBlock with an Efficiency
 * control; an empty cell shows two create buttons instead. Each Set method unhooks the old object,
 * stores the new one and hooks its events, so property and collection changes resize the tile,
 * rebuild child controls, rebuild the active-power averager or repaint. Painting, tooltips and
 * clicks all find their hit areas through the same BlockRectangleCalculator rectangles, and
 * selection goes to the Canvas. Dragging one container onto another asks the Canvas to swap the
 * two.
 */
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Controls.UI_Assets.Graphs;

using Perception.Core.Extensions;

using Perception.DXperience;

using Perception.EngineCommon;

using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;

using Perception.PowerWizard.Interfaces;

using Perception.PowerWizard.Properties;

using Perception.Win32;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Perception.Common.Helpers;

namespace Perception.PowerWizard
{

  /// <summary>
  /// A user control that paints its block itself and places child controls for connectors and
  /// efficiency on top of that painting. It is also both the source and the target of drag-and-drop
  /// between cells.
  /// </summary>
  internal class BlockContainer : UserControl
  {
    #region static and private
    /// <summary>
    /// Cursor built from a snapshot of this control while it is being dragged. OnGiveFeedback
    /// destroys the previous one before it makes the next, so at most one is held at a time.
    /// </summary>
    private Cursor _dragImage;
    /// <summary>
    /// True while another container is dragged over this one. While it is set, HandlePaint tints
    /// the whole control through DrawDragDropOverlay.
    /// </summary>
    private bool _dragging = false;
    /// <summary>
    /// Child control for the efficiency block. AddControls creates it only when an efficiency block
    /// is set and none exists yet, and RemoveControls disposes it and sets it back to null.
    /// </summary>
    private Efficiency _efficiency;
    /// <summary>
    /// Small icon read from the block; it is drawn at the start rectangle. It is reloaded when the
    /// block's SmallImage changes and disposed when the block is cleared.
    /// </summary>
    private Image _smallImage;
    /// <summary>
    /// Large picture read from the block and drawn centred in the block rectangle; it has the same
    /// reload and dispose rules as _smallImage.
    /// </summary>
    private Image _largeImage;
    /// <summary>
    /// One averager shared by every DataConsumerNumericalValue in _dictActivePowerAveragedValues.
    /// SetAverager disposes it and builds a new one whenever the block, the setup, the averager
    /// settings or a measurement method's formulas change.
    /// </summary>
    private IPWDataAverager _averager;
    /// <summary>
    /// The public constructors set only one of _block and _efficiencyBlock, but the internal
    /// setters can set both. Paint, tooltip and click code checks the block first.
    /// </summary>
    private IPWBlock _block;
    private IPWEfficiencyBlock _efficiencyBlock;
    /// <summary>
    /// Supplies the diagram, the averager settings and the cycle detector manager. Without it the
    /// control is disabled and the create buttons return at once.
    /// </summary>
    private IPWSetup _powerWizardSetup;
    private IPWFrozen _powerWizardFrozen;
    /// <summary>
    /// Taken from the setup. Its acquisition state decides whether the create buttons can be used.
    /// </summary>
    private IPWHardwareManager _powerWizardHardwareManager;
    /// <summary>
    /// Owning canvas. It supplies the active object and the active container, receives selection
    /// and swap requests, and draws the linked cycle lines.
    /// </summary>
    private Canvas _canvas;
    /// <summary>
    /// Grid cell of this tile. The constructor stores it as given, while BlockLocation also writes
    /// it to the attached model objects.
    /// </summary>
    private Tuple<int, int> _location;
    /// <summary>
    /// Where the left button went down on this control; Point.Empty means no press is pending.
    /// HandleMouseMove starts a drag only while a press is recorded.
    /// </summary>
    private Point _mouseDown = Point.Empty;
    /// <summary>
    /// One Connector control per block connector. AddConnector and RemoveConnector change this list
    /// and Controls together, so both keep the same members.
    /// </summary>
    private List<Connector> _connectors = new List<Connector>();
    /// <summary>
    /// Holds an entry only for connectors whose measurement method exposes ActivePower as an
    /// IPWDataProvider. Membership decides which connectors draw an energy-flow arrow and get an
    /// arrow tooltip.
    /// </summary>
    private Dictionary<IPWBlockConnector, DataConsumerNumericalValue> _dictActivePowerAveragedValues = new Dictionary<IPWBlockConnector, DataConsumerNumericalValue>();
    /// <summary>
    /// Stores, per measurement point, the measurement method object that was hooked. Unhooking then
    /// detaches from that same object even after the point's MeasurementMethod has been replaced.
    /// </summary>
    private Dictionary<IPWMeasurementPoint, INotifyPropertyChanged> _dictHookedMeasurementMethods = new Dictionary<IPWMeasurementPoint, INotifyPropertyChanged>();
    /// <summary>
    /// Mouse position where the tooltip was last shown. HandleMouseMove uses it to avoid showing
    /// the tooltip again on small mouse movements.
    /// </summary>
    private Point _tabTooltipPosition = Point.Empty;
    /// <summary>
    /// The arrow and close images are static, so every container shares them; they are loaded once
    /// from resources.
    /// </summary>
    private static Image _imgEnergyArrowRight = PowerWizard.Properties.Resources.energy_arrow_right;
    private static Image _imgEnergyArrowLeft = PowerWizard.Properties.Resources.energy_arrow_left;
    private static Image _imgEnergyArrowUnknown = PowerWizard.Properties.Resources.energy_arrow_unk;
    private static Image _imgCloseGrey16x16 = PowerWizard.Properties.Resources.std_close_grey_16x16;
    #endregion

    #region ctor
    /// <summary>
    /// Used by the designer. It passes all nulls and cell (0,0), so SetupUI leaves the control
    /// disabled.
    /// </summary>
    public BlockContainer() : this(null, null, null, new Tuple<int, int>(0, 0), null, null)
    {

    }
    public BlockContainer(Canvas owner, IPWBlock block, Tuple<int, int> location, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen) : this(owner, block, null, location, powerWizardSetup, powerWizardFrozen)
    {
    }

    public BlockContainer(Canvas owner, IPWEfficiencyBlock efficiencyBlock, Tuple<int, int> location, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen) : this(owner, null, efficiencyBlock, location, powerWizardSetup, powerWizardFrozen)
    {
    }

    /// <summary>
    /// The order of the steps matters. The canvas, setup and frozen state must be stored before
    /// SetBlock, because AddConnector passes them into each Connector and SetAverager needs the
    /// setup. SetPowerWizardSetup also calls SetAverager, but _block is still null at that point,
    /// so that call only clears the averager.
    /// </summary>
    public BlockContainer(Canvas owner, IPWBlock block, IPWEfficiencyBlock efficiencyBlock, Tuple<int, int> location, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen)
    {
      InitializeComponent();

      // The control paints all of its own content. Double buffering and all-painting-in-WM_PAINT
      // keep repaints from flickering. Turning ResizeRedraw off means a resize does not force a
      // repaint; OnSizeChanged moves the child controls instead.
      SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, false);

      InitUI();

      // Assigned to the field directly rather than through BlockLocation, so the block's stored
      // Location is not overwritten during construction.
      _location = location;

      SetCanvas(owner);

      SetPowerWizardSetup(powerWizardSetup);
      SetPowerWizardFrozen(powerWizardFrozen);
      // A null setup gives a null hardware manager, and SetupUI then disables the control.
      SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

      SetBlock(block);
      SetEfficiencyBlock(efficiencyBlock);

      // Runs last so that it sees the final block, setup and manager when it works out Enabled and
      // the visibility of the child controls.
      SetupUI(_block, _efficiencyBlock, _powerWizardSetup, _powerWizardHardwareManager);

      // OnDisposed undoes every hook made here. It runs when the base Dispose raises Disposed.
      Disposed += OnDisposed;
      HookUIControls();
    }

    /// <summary>
    /// Adds an extended window style bit to the window created for this control. The OR keeps
    /// whatever styles the base class has already set.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x02000000;
        return cp;
      }
    }

    /// <summary>
    /// Each Set call with null runs the unhook half of that setter. So SetBlock(null) removes the
    /// connector controls and disposes the images, and SetPowerWizardSetup(null) disposes the
    /// averager through SetAverager.
    /// </summary>
    private void OnDisposed(object sender, EventArgs e)
    {
      UnhookUIControls();

      SetPowerWizardHardwareManager(null);
      SetPowerWizardSetup(null);
      SetPowerWizardFrozen(null);
      SetCanvas(null);
      SetBlock(null);
      SetEfficiencyBlock(null);
      _connectors?.Dispose();
      _connectors = null;
      _averager = null;
    }
    #endregion

    #region properties
    internal IPWBlock Block
    {
      get { return _block; }
    }

    internal IPWEfficiencyBlock EfficiencyBlock
    {
      get { return _efficiencyBlock; }
    }

    /// <summary>
    /// Writes the new cell to the attached block and efficiency block. Tuple does not overload !=,
    /// so this is a reference comparison, and a new tuple with equal values still triggers the
    /// write.
    /// </summary>
    internal Tuple<int, int> BlockLocation
    {
      get { return _location; }
      set
      {
        if (_location != value)
        {
          _location = value;
          if (_block != null)
          {
            _block.Location = _location;
          }

          if (_efficiencyBlock != null)
          {
            _efficiencyBlock.Location = _location;
          }
        }
      }
    }
    #endregion

    #region methods

    /// <summary>
    /// Returns true when the object is the block, a measurement point of one of its inputs or
    /// outputs, the efficiency block, or one of that block's items. A null object is always false.
    /// </summary>
    internal bool ContainsActiveObject(object activeObject)
    {
      if (activeObject == null)
      { return false; }

      if (_block != null)
      {
        if (activeObject == _block)
        { return true; }

        foreach (IPWBlockConnector connector in _block?.Inputs)
        {
          if (activeObject == connector?.MeasurementPoint)
          { return true; }
        }

        foreach (IPWBlockConnector connector in _block?.Outputs)
        {
          if (activeObject == connector?.MeasurementPoint)
          { return true; }
        }
      }

      if (_efficiencyBlock != null)
      {
        if (activeObject == _efficiencyBlock)
        { return true; }

        foreach (IPWEfficiencyItem connector in _efficiencyBlock?.Inputs)
        {
          if (activeObject == connector)
          { return true; }
        }

        foreach (IPWEfficiencyItem connector in _efficiencyBlock?.Outputs)
        {
          if (activeObject == connector)
          { return true; }
        }
      }
      return false;
    }

    /// <summary>
    /// Unlike ContainsActiveObject, for a measurement point the answer comes from
    /// Connector.IsVisible, so an owned point that is currently hidden gives false. The first
    /// matching connector decides the result.
    /// </summary>
    internal bool ActiveObjectAllowed(object activeObject)
    {
      if (_block != null)
      {
        if (activeObject == _block)
        { return true; }

        foreach (IPWBlockConnector connector in _block.InAndOutputs)
        {
          var measurementPoint = connector?.MeasurementPoint;
          if (activeObject == measurementPoint)
          {
            return Connector.IsVisible(measurementPoint, activeObject);
          }
        }
      }

      if (_efficiencyBlock != null)
      {
        if (activeObject == _efficiencyBlock)
        { return true; }

        foreach (IPWEfficiencyItem connector in _efficiencyBlock?.Inputs)
        {
          // Efficiency items that are not measurement points become null here and so never match a
          // non-null active object.
          var measurementPoint = connector as IPWMeasurementPoint;
          if (activeObject == measurementPoint)
          {
            return Connector.IsVisible(measurementPoint, activeObject);
          }
        }

        foreach (IPWEfficiencyItem connector in _efficiencyBlock?.Outputs)
        {
          var measurementPoint = connector as IPWMeasurementPoint;
          if (activeObject == measurementPoint)
          {
            return Connector.IsVisible(measurementPoint, activeObject);
          }
        }
      }
      return false;
    }

    /// <summary>
    /// RemoveControls must run while the old block is still set, because it finds the controls to
    /// remove by walking the old block's connectors. Then the old block is unhooked, the tile is
    /// resized, the new block is hooked, and its controls and averager are built.
    /// </summary>
    internal virtual void SetBlock(IPWBlock block)
    {
      RemoveControls();

      UnhookBlock(_block);
      _block = block;
      SetNeededSize(_block);
      HookBlock(_block);

      AddControls();

      SetAverager(_block, _powerWizardSetup, _powerWizardFrozen);

      if (_block != null)
      {
        // The images are reloaded only for a non-null block; a null block gets its images disposed
        // instead.
        BlockImageHelper.TryGeSmallImageFromBlock(_block, out _smallImage);
        BlockImageHelper.TryGetLargeImageFromBlock(_block, out _largeImage);
      }
      else
      {
        _smallImage?.Dispose();
        _smallImage = null;

        _largeImage?.Dispose();
        _largeImage = null;
      }
    }

    /// <summary>
    /// Only the Efficiency child control depends on this block. Its events are hooked through the
    /// setup's EfficiencyBlocks collection, not here. A null block keeps the current tile size.
    /// </summary>
    internal virtual void SetEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
    {
      RemoveControls();

      // RemoveControls and AddControls also rebuild the block's connector controls, not only the
      // efficiency control. SetNeededSize here sizes the tile for an efficiency block only.
      _efficiencyBlock = efficiencyBlock;
      if (_efficiencyBlock != null)
      {
        SetNeededSize(_efficiencyBlock);
      }

      AddControls();
    }
    private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
    {
      _powerWizardFrozen = powerWizardFrozen;
    }

    /// <summary>
    /// The averager is rebuilt because it reads the setup's AveragerSettings.
    /// </summary>
    private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      UnhookPowerWizardSetup(_powerWizardSetup);
      _powerWizardSetup = powerWizardSetup;
      HookPowerWizardSetup(_powerWizardSetup);

      SetAverager(_block, _powerWizardSetup, _powerWizardFrozen);
    }
    private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

      _powerWizardHardwareManager = powerWizardHardwareManager;

      HookPowerWizardHardwareManager(_powerWizardHardwareManager);
    }

    /// <summary>
    /// Moves the canvas event subscriptions from the old canvas to the new one; null on either side
    /// is skipped.
    /// </summary>
    private void SetCanvas(Canvas canvas)
    {
      UnhookCanvas(_canvas);

      _canvas = canvas;

      HookCanvas(_canvas);
    }

    /// <summary>
    /// The tile is usable only when both a setup and a hardware manager are present. Setting
    /// Enabled raises OnEnabledChanged only when the value changes, so visibility is also refreshed
    /// here directly.
    /// </summary>
    private void SetupUI(IPWBlock block, IPWEfficiencyBlock efficiencyBlock, IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager)
    {
      this.InvokeOnUI(() =>
      {
        bool enabled = powerWizardSetup != null && powerWizardHardwareManager != null;

        Enabled = enabled;

        SetControlsVisibilityUI(enabled, _canvas?.ActiveObject, _canvas?.ActiveBlockContainer);

        if (powerWizardHardwareManager != null)
        {
          SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
        }
      });
    }

    private void InitUI()
    {
      this.InvokeOnUI(() =>
      {
      });
    }
    /// <summary>
    /// The create buttons can be used only while acquisition is Idle; every other state disables
    /// the panel.
    /// </summary>
    private void SetAcquisitionStateUI(PWAcquisitionState value)
    {
      this.InvokeOnUI(() =>
      {
        bool enabled = value == PWAcquisitionState.Idle;
        tlpEmptyControls.Enabled = enabled;
      });
    }

    /// <summary>
    /// MinimumSize is set to the same size, so the tile cannot be laid out smaller than its content
    /// needs.
    /// </summary>
    private void SetNeededSize(IPWBlock block)
    {
      int width = GetNeededBlockContainerWidth(block);
      int height = GetNeededBlockContainerHeight(block);

      Width = width;
      Height = height;
      MinimumSize = new Size(width, height);
    }
    /// <summary>
    /// The tile gets one row height per connector row. For example, 3 inputs and 1 output give
    /// max(3,1)=3 rows, so the height is 3 × BlockContainerHeight.
    /// </summary>
    private int GetNeededBlockContainerHeight(IPWBlock block)
    {
      int blockConnectors = GetBlockConnectors(block);
      return blockConnectors * BlockRectangleCalculator.BlockContainerHeight;
    }
    /// <summary>
    /// Adds 184 pixels only when both the inputs and the outputs have at least one enabled
    /// measurement point. Otherwise, and for a null block, the width is the base width.
    /// </summary>
    private int GetNeededBlockContainerWidth(IPWBlock block)
    {
      int neededWidth = BlockRectangleCalculator.BlockContainerWidth;

      if (block != null)
      {
        var btnBlockIn = AreConnectorsEnabled(block?.Inputs);
        var btnBlockOut = AreConnectorsEnabled(block?.Outputs);

        if (btnBlockIn && btnBlockOut)
        {
          neededWidth += 184;
        }
      }
      return neededWidth;
    }
    private void SetNeededSize(IPWEfficiencyBlock efficiencyBlock)
    {
      int width = GetNeededBlockContainerWidth(efficiencyBlock);
      int height = GetNeededBlockContainerHeight(efficiencyBlock);

      Width = width;
      Height = height;
      MinimumSize = new Size(width, height);
    }
    private int GetNeededBlockContainerHeight(IPWEfficiencyBlock efficiencyBlock)
    {
      return BlockRectangleCalculator.BlockContainerHeight;
    }
    private int GetNeededBlockContainerWidth(IPWEfficiencyBlock efficiencyBlock)
    {
      return BlockRectangleCalculator.BlockContainerWidth;
    }
    /// <summary>
    /// Every old averaged value is unhooked before the shared averager is disposed and the
    /// dictionary cleared, so stale values cannot trigger repaints. An averager is built only when
    /// there is both a block and a setup; with either missing the dictionary stays empty and no
    /// arrows are drawn.
    /// </summary>
    private void SetAverager(IPWBlock block, IPWSetup powerWizardSetup, IPWFrozen powerWizardFrozen)
    {
      foreach (var value in _dictActivePowerAveragedValues.Values)
      {
        UnhookActivePowerAveragedValue(value);
      }

      _averager?.Dispose();
      _dictActivePowerAveragedValues.Clear();

      if (block != null && powerWizardSetup != null)
      {
        // Uses the block's data slicer with the setup's averager settings. All averaged values
        // created below share this one averager.
        _averager = new DataAverager(block.DataSlicer, powerWizardSetup.AveragerSettings);

        foreach (var connector in block.InAndOutputs)
        {
          var existing = connector?.MeasurementPoint?.MeasurementMethod?.ActivePower as IPWDataProvider;
          if (existing != null)
          {
            var averagedValue = new DataConsumerNumericalValue(_averager, existing, powerWizardFrozen);
            // A connector that appears twice in InAndOutputs overwrites its earlier entry, so it
            // holds one averaged value.
            _dictActivePowerAveragedValues[connector] = averagedValue;

            HookActivePowerAveragedValue(averagedValue);
          }
        }
      }
    }
    /// <summary>
    /// Counts only links that have both a source and a destination; a null collection counts 0. The
    /// count is how many arrows DrawBlockConnectorLines draws.
    /// </summary>
    private int GetValidBlockConnectorLinks(ObservableCollection<IPWBlockConnectorLink> blockConnectorLinks)
    {
      int retval = 0;

      if (blockConnectorLinks == null)
      {
        return retval;
      }

      foreach (var link in blockConnectorLinks)
      {
        if (link != null && link.Source != null && link.Destination != null)
        {
          retval++;
        }
      }

      return retval;
    }
    /// <summary>
    /// Input and output versions do the same thing, because GetRectangleForMeasurementPoint works
    /// out the side from the block's own collections.
    /// </summary>
    private void AddBlockConnectorControlsInput(IPWBlockConnector blockConnector)
    {
      if (blockConnector == null)
      { return; }

      Rectangle measurementPointRectangle = GetRectangleForMeasurementPoint(blockConnector.MeasurementPoint);
      AddConnector(blockConnector, measurementPointRectangle);
    }

    private void AddBlockConnectorControlsOutput(IPWBlockConnector blockConnector)
    {
      if (blockConnector == null)
      { return; }

      Rectangle measurementPointRectangle = GetRectangleForMeasurementPoint(blockConnector.MeasurementPoint);
      AddConnector(blockConnector, measurementPointRectangle);
    }

    /// <summary>
    /// When the point is not found the rectangle is Empty, and PositionConnector then leaves the
    /// new control at its default place until a later reposition. BringToFront puts the control
    /// above the painted block.
    /// </summary>
    private void AddConnector(IPWBlockConnector blockConnector, Rectangle connectorRectangle)
    {
      if (blockConnector == null)
      {
        return;
      }

      Connector newConnector = new Connector();

      newConnector.SetupControl(blockConnector, _powerWizardSetup, _powerWizardFrozen, _canvas);
      PositionConnector(connectorRectangle, newConnector);

      _connectors.Add(newConnector);
      Controls.Add(newConnector);
      newConnector.BringToFront();
    }

    /// <summary>
    /// The loop must break straight after Remove, because changing a List during foreach throws on
    /// the next step. Only the first control bound to the connector is removed.
    /// </summary>
    private void RemoveConnector(IPWBlockConnector blockConnector)
    {
      if (blockConnector == null)
      {
        return;
      }

      foreach (Connector control in _connectors)
      {
        if (control?.GetBlockConnector() == blockConnector)
        {
          Controls.Remove(control);
          _connectors.Remove(control);
          control?.Dispose();
          break;
        }
      }
    }

    /// <summary>
    /// Linear search over the connector controls; returns null when there is no control for the
    /// connector or the connector is null.
    /// </summary>
    private Connector GetConnector(IPWBlockConnector blockConnector)
    {
      if (blockConnector == null)
      {
        return null;
      }

      foreach (Connector control in _connectors)
      {
        if (control?.GetBlockConnector() == blockConnector)
        {
          return control;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns true with linkSource false when the point's own cycle provider is a link, meaning it
    /// takes its cycle from elsewhere. Returns true with linkSource true when another link provider
    /// in the manager points at this point, meaning it is the source. A null manager skips the
    /// second check.
    /// </summary>
    private bool IsLinkedCycleProvider(IPWMeasurementPoint measurementPoint, IPWCycleProviderManager cycleDetectorManager, out bool linkSource)
    {
      linkSource = false;

      if (measurementPoint == null)
      { return false; }

      if (measurementPoint?.CycleProvider is IPWCycleProviderLink)
      { return true; }

      ObservableCollection<IPWCycleProvider> existingCycles = cycleDetectorManager?.ExistingCycleProviders;
      if (existingCycles == null)
      { return false; }

      foreach (IPWCycleProvider cycleProvider in existingCycles)
      {
        var cycleDetector = cycleProvider as IPWCycleProviderLink;

        if (cycleDetector != null)
        {
          if (cycleDetector != measurementPoint?.CycleProvider && cycleDetector.Link == measurementPoint)
          {
            linkSource = true;
            return true;
          }
        }
      }

      return false;
    }


    /// <summary>
    /// Only a block as the active object can match. The result is true when any link starts or ends
    /// on that block.
    /// </summary>
    private bool AreLinked(object activeObject, ObservableCollection<IPWBlockConnectorLink> blockConnectorLinks)
    {
      if (blockConnectorLinks == null)
      { return false; }

      IPWBlock block = activeObject as IPWBlock;
      if (block == null)
      { return false; }

      foreach (IPWBlockConnectorLink link in blockConnectorLinks)
      {
        if (link?.Source?.Block == block)
        {
          return true;
        }
        if (link?.Destination?.Block == block)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks in a fixed order and the first hit wins: the close icon of the active block, then the
    /// energy-flow arrows and load indicators of inputs and then outputs, then the block body hint,
    /// and after that the same steps for the efficiency block. An empty string tells
    /// HandleMouseMove to hide the tooltip.
    /// </summary>
    private string GetTooltipText(Point location)
    {
      if (_block != null)
      {
        Rectangle blockRectangle = BlockRectangleCalculator.GetBlockRectangle(this);
        if (blockRectangle.Contains(location))
        {
          object activeObject = _canvas?.ActiveObject;

          if (_block == activeObject)
          {
            Rectangle closeRectangle = BlockRectangleCalculator.GetCloseRectangle(blockRectangle, _imgCloseGrey16x16.Size);
            if (closeRectangle.Contains(location))
            {
              return PowerWizard.Properties.Resources.IDS_TOOLTIP_BLOCKPROPS_DELETE;
            }
          }
        }

        // Must use the same row count as HandlePaint, so the hit rectangles match what was drawn.
        int blockConnectors = GetBlockConnectors(_block);

        var inputs = _block.Inputs;
        for (int index = 0; index < inputs.Count; index++)
        {
          var measurementPoint = inputs[index];
          // Only enabled and valid points are hit-tested, although HandlePaint draws arrows and
          // indicators for every connector.
          if (measurementPoint?.MeasurementPoint != null &&
              measurementPoint.MeasurementPoint.Enabled &&
              measurementPoint.MeasurementPoint.Valid)
          {
            bool expanded = Connector.IsExpanded(measurementPoint?.MeasurementPoint);

            var type = BlockRectangleCalculator.MeasurementPointType.input;
            var connectorRectangle = BlockRectangleCalculator.GetMeasurementPointRectangle(type, blockRectangle, index, blockConnectors, expanded);

            // The arrow hit area is sized from the unknown-direction image whichever arrow is
            // drawn.
            if (_dictActivePowerAveragedValues.ContainsKey(measurementPoint))
            {
              var imgArrow = _imgEnergyArrowUnknown;
              var irecEnergyFlow = BlockRectangleCalculator.GetEnergyFlowRectangle(type, this.DisplayRectangle, connectorRectangle, imgArrow.Size);

              if (irecEnergyFlow.Contains(location))
              {
                return GetEnergyFlowDirectionToolTipText(measurementPoint);
              }
            }

            var loadIndication = GetConnector(measurementPoint)?.LoadIndication;
            if (loadIndication != null)
            {
              var items = loadIndication.Indicators;
              int indexLoadIndication = 0;
              foreach (var item in items)
              {
                // Indicators are placed by their position in the list, using the same index as
                // DrawLoadIndication, so the tooltip matches the indicator drawn at that place.
                var irecLoadIndication = BlockRectangleCalculator.GetLoadIndicationRectangle(type, this.DisplayRectangle, connectorRectangle, indexLoadIndication, item.img.Size);
                if (irecLoadIndication.Contains(location))
                {
                  return string.Format(Resources.IDS_TOOLTIP_LOAD_INDICATION, item.lbl);
                }
                indexLoadIndication++;
              }
            }
          }
        }

        var outputs = _block.Outputs;
        for (int index = 0; index < outputs.Count; index++)
        {
          var measurementPoint = outputs[index];
          if (measurementPoint?.MeasurementPoint != null &&
              measurementPoint.MeasurementPoint.Enabled &&
              measurementPoint.MeasurementPoint.Valid)
          {
            bool expanded = Connector.IsExpanded(measurementPoint?.MeasurementPoint);

            var type = BlockRectangleCalculator.MeasurementPointType.output;
            var connectorRectangle = BlockRectangleCalculator.GetMeasurementPointRectangle(type, blockRectangle, index, blockConnectors, expanded);


            if (_dictActivePowerAveragedValues.ContainsKey(measurementPoint))
            {
              var irecEnergyFlow = BlockRectangleCalculator.GetEnergyFlowRectangle(type, this.DisplayRectangle, connectorRectangle, _imgEnergyArrowUnknown.Size);

              if (irecEnergyFlow.Contains(location))
              {
                return GetEnergyFlowDirectionToolTipText(measurementPoint);
              }
            }

            var loadIndication = GetConnector(measurementPoint)?.LoadIndication;

            if (loadIndication != null)
            {
              var items = loadIndication.Indicators;
              int indexLoadIndication = 0;
              foreach (var item in items)
              {
                var irecLoadIndication = BlockRectangleCalculator.GetLoadIndicationRectangle(type, this.DisplayRectangle, connectorRectangle, indexLoadIndication, item.img.Size);
                if (irecLoadIndication.Contains(location))
                {
                  return string.Format(Resources.IDS_TOOLTIP_LOAD_INDICATION, item.lbl);
                }
                indexLoadIndication++;
              }
            }
          }
        }

        // Reached only when no connector adornment was hit. The hint tells the user whether a
        // single click or a double click opens the setup, following the preference.
        if (blockRectangle.Contains(location))
        {
          if (Preferences.Instance.ShowSetupOnDoubleClick)
          {
            return PowerWizard.Properties.Resources.IDS_DOUBLE_CLICK_TO_OPEN_SETUP;
          }
          else
          {
            return PowerWizard.Properties.Resources.IDS_CLICK_TO_OPEN_SETUP;
          }
        }
      }

      if (_efficiencyBlock != null)
      {
        Rectangle efficiencyBlockRectangle = BlockRectangleCalculator.GetEfficiencyRectangle(this);
        if (efficiencyBlockRectangle.Contains(location))
        {
          object activeObject = _canvas?.ActiveObject;

          if (_efficiencyBlock == activeObject)
          {
            Rectangle closeRectangle = BlockRectangleCalculator.GetCloseRectangle(efficiencyBlockRectangle, _imgCloseGrey16x16.Size);
            if (closeRectangle.Contains(location))
            {
              return PowerWizard.Properties.Resources.IDS_TOOLTIP_EFFICIENCYBLOCK_DELETE;
            }
          }

          if (Preferences.Instance.ShowSetupOnDoubleClick)
          {
            return PowerWizard.Properties.Resources.IDS_DOUBLE_CLICK_TO_OPEN_SETUP;
          }
          else
          {
            return PowerWizard.Properties.Resources.IDS_CLICK_TO_OPEN_SETUP;
          }
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Names the connector as "Block.Connector" inside the resource format string; a null block or
    /// connector leaves that part empty.
    /// </summary>
    private string GetEnergyFlowDirectionToolTipText(IPWBlockConnector blockConnector)
    {
      return string.Format(Resources.IDS_TOOLTIP_ENERGY_FLOW_DIRECTION, _block?.Name + "." + blockConnector?.Name);
    }

    /// <summary>
    /// Whether the block was already active is read before SetActiveObjects. So the first click on
    /// the close icon only selects the block, and a second click on it deletes the block.
    /// </summary>
    private void HandleClick(Point location)
    {
      if (_block != null)
      {
        Rectangle blockRectangle = BlockRectangleCalculator.GetBlockRectangle(this);
        if (blockRectangle.Contains(location))
        {
          object activeObject = _canvas?.ActiveObject;
          bool bActive = (_block == activeObject);

          _canvas?.SetActiveObjects(_block, this);

          if (bActive)
          {
            Rectangle closeRectangle = BlockRectangleCalculator.GetCloseRectangle(blockRectangle, _imgCloseGrey16x16.Size);

            if (closeRectangle.Contains(location))
            {
              BlockHelper.DeleteBlock(this, _block, _powerWizardSetup, _canvas);
            }
          }

          // Returns after a block-body click so the efficiency block is not tested as well.
          return;
        }
      }

      if (_efficiencyBlock != null)
      {
        Rectangle efficiencyBlockRectangle = BlockRectangleCalculator.GetEfficiencyRectangle(this);
        if (efficiencyBlockRectangle.Contains(location))
        {
          object activeObject = _canvas?.ActiveObject;
          bool bActive = (_efficiencyBlock == activeObject);

          _canvas?.SetActiveObjects(_efficiencyBlock, this);

          if (bActive)
          {
            Rectangle closeRectangle = BlockRectangleCalculator.GetCloseRectangle(efficiencyBlockRectangle, _imgCloseGrey16x16.Size);
            if (closeRectangle.Contains(location))
            {
              BlockHelper.DeleteEfficiencyBlock(this, _efficiencyBlock, _powerWizardSetup);
            }
          }

          return;
        }
      }

      // A click outside both rectangles selects the whole diagram.
      _canvas?.SetActiveObjects(_powerWizardSetup?.Diagram, this);
    }

    /// <summary>
    /// A double click on a body reports it to the canvas; a double click elsewhere does nothing.
    /// </summary>
    private void HandleDoubleClick(Point location)
    {
      if (_block != null)
      {
        Rectangle rectangle = BlockRectangleCalculator.GetBlockRectangle(this);
        if (rectangle.Contains(location))
        {
          _canvas?.SetActiveObjectsDoubleClicked(_block, this);
          return;
        }
      }

      if (_efficiencyBlock != null)
      {
        Rectangle rectangle = BlockRectangleCalculator.GetEfficiencyRectangle(this);
        if (rectangle.Contains(location))
        {
          _canvas?.SetActiveObjectsDoubleClicked(_efficiencyBlock, this);
          return;
        }
      }
    }

    /// <summary>
    /// Without the left button the mouse move only updates the tooltip and the cursor. With it
    /// held, the move may start a drag of this container.
    /// </summary>
    private void HandleMouseMove(MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
      {
        var tooltip = GetTooltipText(e.Location);
        if (!string.IsNullOrEmpty(tooltip))
        {
          var oldtooltip = tabToolTip.GetToolTip(this);
          // The tooltip is shown again when it is inactive, when its text changed, or when the
          // mouse moved more than 6 pixels on an axis. For example, a move from (10,10) to (15,12)
          // keeps it, but a move to (17,10) shows it again.
          const int tolerance = 6;
          if ((!tabToolTip.Active || string.Compare(oldtooltip, tooltip) != 0)
            ||
            (Math.Abs(_tabTooltipPosition.X - e.X) > tolerance || Math.Abs(_tabTooltipPosition.Y - e.Y) > tolerance))
          {
            _tabTooltipPosition = e.Location;
            // The 16-pixel offset places the tooltip below and to the right of the pointer.
            tabToolTip.Show(tooltip, this, e.Location + new Size(16, 16));
          }
        }
        else
        {
          tabToolTip.Hide(this);
        }

        Cursor cursor = Cursors.Default;

        // The hand cursor marks both body rectangles as clickable; the efficiency test runs
        // second, so it wins if the two overlap.
        if (_block != null)
        {
          Rectangle blockRectangle = BlockRectangleCalculator.GetBlockRectangle(this);
          if (blockRectangle.Contains(e.Location))
          {
            cursor = Cursors.Hand;
          }
        }

        if (_efficiencyBlock != null)
        {
          Rectangle efficiencyBlockRectangle = BlockRectangleCalculator.GetEfficiencyRectangle(this);
          if (efficiencyBlockRectangle.Contains(e.Location))
          {
            cursor = Cursors.Hand;
          }
        }

        Cursor = cursor;
      }
      else
      {
        tabToolTip.SetToolTip(this, string.Empty);
        Cursor = Cursors.Default;

        // No press was recorded on this control, for example when the button was pressed elsewhere
        // and dragged in.
        if (_mouseDown == Point.Empty)
        {
          return;
        }

        int dragTresholdX = _mouseDown.X - e.X;
        int dragTresholdY = _mouseDown.Y - e.Y;

        // The drag starts once the pointer leaves the system drag rectangle on either axis. With a
        // 4-pixel threshold, a press at x=100 and a move to x=105 gives |−5| > 4, so the drag
        // starts.
        const int SM_CXDRAG = 68;
        const int SM_CYDRAG = 69;
        int minTreshholdX = User32.GetSystemMetrics(SM_CXDRAG);
        int minTreshholdY = User32.GetSystemMetrics(SM_CYDRAG);

        if (Math.Abs(dragTresholdX) > minTreshholdX || Math.Abs(dragTresholdY) > minTreshholdY)
        {
          // DoDragDrop blocks until the drop ends. Passing this as the data lets other containers
          // recognise it in OnDragEnter and OnDragDrop.
          DoDragDrop(this, DragDropEffects.Move);
        }
      }
    }
    private void HandlePaint(PaintEventArgs e)
    {
      // The overlay is drawn first, so the block and its lines are painted over the tint.
      DrawDragDropOverlay(e);

      if (_block != null)
      {
        int blockConnectors = GetBlockConnectors(_block);

        object activeObject = _canvas?.ActiveObject;

        Rectangle blockRectangle = BlockRectangleCalculator.GetBlockRectangle(this);
        Rectangle boundingRectangle = blockRectangle;

        // The 14-pixel font is created and disposed on each paint; DrawBlock derives a bold or
        // regular copy from it.
        using (var font = new Font(this.Font.FontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel))
        {
          DrawBlock(e, blockRectangle, _block, activeObject, font, _smallImage, _largeImage);

          var inputs = _block.Inputs;
          for (int index = 0; index < inputs.Count; index++)
          {
            var measurementPoint = inputs[index];

            bool expanded = Connector.IsExpanded(measurementPoint?.MeasurementPoint);

            var type = BlockRectangleCalculator.MeasurementPointType.input;
            var measurementPointRectangle = BlockRectangleCalculator.GetMeasurementPointRectangle(type, blockRectangle, index, blockConnectors, expanded);

            // When the Connector control is visible, the line runs from the left edge up to the
            // connector. When it is hidden, the line runs to the block edge, so an incoming link
            // still meets the block.
            if (Connector.IsVisible(measurementPoint?.MeasurementPoint, activeObject))
            {
              boundingRectangle = Rectangle.Union(boundingRectangle, measurementPointRectangle);

              int x1 = 0;
              int y1 = measurementPointRectangle.Top + measurementPointRectangle.Height / 2;

              int x2 = measurementPointRectangle.Left;
              int y2 = y1;

              DrawBlockConnectorLines(measurementPoint, x1, y1, x2, y2, e.Graphics);
            }
            else
            {
              int x1 = 0;
              int y1 = measurementPointRectangle.Top + measurementPointRectangle.Height / 2;

              int x2 = blockRectangle.Left;
              int y2 = y1;

              DrawBlockConnectorLines(measurementPoint, x1, y1, x2, y2, e.Graphics);
            }

            // Cycle lines, energy-flow arrows and load indicators are drawn for every input,
            // visible or not.
            DrawLinkedCycleSourceVerticalLinesAndArrows(e, measurementPoint, measurementPointRectangle);
            DrawEnergyFlowDirection(e, measurementPoint, type, measurementPointRectangle);
            DrawLoadIndication(e, measurementPoint, type, measurementPointRectangle);
          }

          var outputs = _block.Outputs;
          for (int index = 0; index < outputs.Count; index++)
          {
            var measurementPoint = outputs[index];

            bool expanded = Connector.IsExpanded(measurementPoint?.MeasurementPoint);

            var type = BlockRectangleCalculator.MeasurementPointType.output;
            var measurementPointRectangle = BlockRectangleCalculator.GetMeasurementPointRectangle(type, blockRectangle, index, blockConnectors, expanded);

            // For outputs the line runs the other way: from the connector, or from the block's
            // right edge, to the control's right edge.
            if (Connector.IsVisible(measurementPoint?.MeasurementPoint, activeObject))
            {
              boundingRectangle = Rectangle.Union(boundingRectangle, measurementPointRectangle);

              int x1 = measurementPointRectangle.Right;
              int y1 = measurementPointRectangle.Top + measurementPointRectangle.Height / 2;

              int x2 = this.Width;
              int y2 = y1;

              DrawBlockConnectorLines(measurementPoint, x1, y1, x2, y2, e.Graphics);
            }
            else
            {
              int x1 = blockRectangle.Right;
              int y1 = measurementPointRectangle.Top + measurementPointRectangle.Height / 2;

              int x2 = this.Width;
              int y2 = y1;

              DrawBlockConnectorLines(measurementPoint, x1, y1, x2, y2, e.Graphics);
            }

            DrawLinkedCycleSourceVerticalLinesAndArrows(e, measurementPoint, measurementPointRectangle);
            DrawEnergyFlowDirection(e, measurementPoint, type, measurementPointRectangle);
            DrawLoadIndication(e, measurementPoint, type, measurementPointRectangle);
          }

          // The canvas draws in its own coordinates, so the negative location moves its origin
          // into this control's space.
          _canvas?.PaintLinkedCycleProviderLines(e, new Point(-this.Location.X, -this.Location.Y));
        }
      }

      if (_efficiencyBlock != null)
      {
        object activeObject = _canvas?.ActiveObject;

        Rectangle blockRectangle = BlockRectangleCalculator.GetEfficiencyRectangle(this);

        using (var font = new Font(this.Font.FontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel))
        {
          DrawBlock(e, blockRectangle, _efficiencyBlock, activeObject, font);
        }
      }
    }

    /// <summary>
    /// Used by the collection-changed handlers, which must both hook a new connector's events and
    /// create its control.
    /// </summary>
    private void AddOutputConnector(IPWBlockConnector blockConnector)
    {
      HookBlockConnector(blockConnector);
      AddBlockConnectorControlsOutput(blockConnector);
    }

    /// <summary>
    /// Unhooks before removing the control, so the departing connector raises no more events into
    /// this container.
    /// </summary>
    private void RemoveOutputConnector(IPWBlockConnector blockConnector)
    {
      UnhookBlockConnector(blockConnector);
      RemoveConnector(blockConnector);
    }

    private void AddInputConnector(IPWBlockConnector blockConnector)
    {
      HookBlockConnector(blockConnector);
      AddBlockConnectorControlsInput(blockConnector);
    }

    private void RemoveInputConnector(IPWBlockConnector blockConnector)
    {
      UnhookBlockConnector(blockConnector);
      RemoveConnector(blockConnector);
    }

    /// <summary>
    /// Connector controls are added for every connector on each call, so callers run RemoveControls
    /// first to avoid duplicates. The Efficiency control is created only when none exists.
    /// </summary>
    private void AddControls()
    {
      var inputs = _block?.Inputs;
      if (inputs != null)
      {
        foreach (var item in inputs)
        {
          AddBlockConnectorControlsInput(item);
        }
      }

      var outputs = _block?.Outputs;
      if (outputs != null)
      {
        foreach (var item in outputs)
        {
          AddBlockConnectorControlsOutput(item);
        }
      }

      if (_efficiencyBlock != null && _efficiency == null)
      {
        _efficiency = new Efficiency();

        _efficiency.SetupControl(_efficiencyBlock, _powerWizardSetup, _powerWizardFrozen, _canvas);
        PositionEfficiency(BlockRectangleCalculator.GetEfficiencyRectangle(this), _efficiency);

        Controls.Add(_efficiency);
        _efficiency.BringToFront();
      }
    }

    /// <summary>
    /// Walks the current block's connectors. It must run before _block is replaced, or the old
    /// controls stay in place.
    /// </summary>
    private void RemoveControls()
    {
      var inputs = _block?.Inputs;
      if (inputs != null)
      {
        foreach (var item in inputs)
        {
          RemoveConnector(item);
        }
      }

      var outputs = _block?.Outputs;
      if (outputs != null)
      {
        foreach (var item in outputs)
        {
          RemoveConnector(item);
        }
      }

      if (_efficiency != null)
      {
        Controls.Remove(_efficiency);
        _efficiency?.Dispose();
        _efficiency = null;
      }
    }

    /// <summary>
    /// Moves each connector control to the rectangle of its measurement point; the efficiency
    /// control is skipped when null.
    /// </summary>
    private void PositionControls()
    {
      foreach (Connector connector in _connectors)
      {
        var measurementPoint = connector.GetMeasurementPoint();
        PositionConnector(GetRectangleForMeasurementPoint(measurementPoint), connector);
      }

      PositionEfficiency(BlockRectangleCalculator.GetEfficiencyRectangle(this), _efficiency);
    }

    /// <summary>
    /// The create panel shows only on an empty cell that is the canvas's active container. Each
    /// connector control is moved again and shown or hidden by Connector.IsVisible for the current
    /// active object, and a repaint follows.
    /// </summary>
    private void SetControlsVisibilityUI(bool enabled, object activeObject, object activeBlockContainer)
    {
      this.InvokeOnUI(() =>
      {
        tlpEmptyControls.Visible = _block == null && _efficiencyBlock == null && activeBlockContainer == this;

        foreach (Connector connector in _connectors)
        {
          if (connector != null)
          {
            var measurementPoint = connector?.GetMeasurementPoint();
            PositionConnector(GetRectangleForMeasurementPoint(measurementPoint), connector);

            connector.Visible = Connector.IsVisible(measurementPoint, activeObject);

            connector.BringToFront();
          }
        }

        if (_efficiency != null)
        {
          PositionEfficiency(BlockRectangleCalculator.GetEfficiencyRectangle(this), _efficiency);
          // The efficiency control's visibility depends only on the efficiency block, not on which
          // object is active.
          _efficiency.Visible = Efficiency.IsVisible(_efficiencyBlock);

          _efficiency.BringToFront();
        }

        Invalidate();
      });
    }

    private void UpdateCanvas()
    {
      _canvas?.UpdateCanvasUI();
    }

    private void InvalidateCanvas(bool invalidateChildren = false)
    {
      _canvas?.Invalidate(invalidateChildren);
    }

    /// <summary>
    /// ResizeRedraw is off, so the child controls are moved here instead.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      PositionControls();
    }

    /// <summary>
    /// Keeps child visibility in step with the enabled state set by SetupUI.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      SetControlsVisibilityUI(Enabled, _canvas?.ActiveObject, _canvas?.ActiveBlockContainer);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      base.OnMouseClick(e);
      HandleClick(e.Location);
    }
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      HandleDoubleClick(e.Location);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      HandlePaint(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      HandleMouseMove(e);
    }

    /// <summary>
    /// Capture keeps mouse moves arriving after the pointer leaves the tile, so the drag threshold
    /// can still be crossed.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      if (e.Button == MouseButtons.Left)
      {
        _mouseDown = e.Location;
        Capture = true;
      }
    }

    /// <summary>
    /// Any button release clears the pending press, so a later mouse move cannot start a drag.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      _mouseDown = Point.Empty;
      Capture = false;
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);

      tabToolTip.Hide(this);
    }

    /// <summary>
    /// For None and Move effects the default cursor is replaced by a custom one. The cursor glyph
    /// goes at the top left, with a 94% opaque snapshot of this control offset by the cursor size,
    /// and the hotspot is at (6,9). Any other effect uses the system cursors.
    /// </summary>
    protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
    {
      base.OnGiveFeedback(gfbevent);

      Cursor cursor = null;

      switch (gfbevent.Effect)
      {
        case DragDropEffects.None:
          cursor = SharedCursors.GetCursor(PerceptionCursor.DragNone);
          break;
        case DragDropEffects.Move:
          cursor = SharedCursors.GetCursor(PerceptionCursor.DragMove);
          break;
      }

      if (cursor != null)
      {
        gfbevent.UseDefaultCursors = false;

        if (_dragImage != null)
        {
          User32.DestroyIcon(_dragImage.Handle);
          _dragImage.Dispose();
          _dragImage = null;
        }

        // For example, a 200×100 control and a 32×32 cursor give a 232×132 bitmap, with the
        // snapshot placed at (32,32).
        Bitmap imageCursor = new Bitmap(Width + cursor.Size.Width, Height + cursor.Size.Height);
        using (Graphics graphics = Graphics.FromImage(imageCursor))
        {
          cursor.DrawStretched(graphics, new Rectangle(0, 0, cursor.Size.Width, cursor.Size.Height));

          Bitmap picture = new Bitmap(Width, Height);
          DrawToBitmap(picture, new Rectangle(0, 0, Width, Height));

          var transparentBitmap = BitmapHelper.SetBitmapOpacity(picture, 0.94f);

          graphics.DrawImage(transparentBitmap, new Rectangle(cursor.Size.Width, cursor.Size.Height, transparentBitmap.Width, transparentBitmap.Height));

          transparentBitmap.Dispose();
          picture.Dispose();
        }

        _dragImage = CursorHelper.CreateCursor(imageCursor, 6, 9);
        Cursor.Current = _dragImage;
        imageCursor.Dispose();
      }
      else
      {
        gfbevent.UseDefaultCursors = true;
      }
    }

    /// <summary>
    /// The source gets a synthetic mouse-up, which clears its pending press and its capture; after
    /// that the canvas swaps the two containers. A drop of the container onto itself is ignored.
    /// </summary>
    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      base.OnDragDrop(drgevent);

      _dragging = false;
      if (drgevent.Data.GetDataPresent(typeof(BlockContainer)))
      {
        object control = drgevent.Data.GetData(typeof(BlockContainer));
        if (control is BlockContainer source && source != this)
        {
          source.OnMouseUp(new MouseEventArgs(MouseButtons.None, 1, 0, 0, 0));

          _canvas?.SwitchControls(source, this);
        }
      }
    }

    protected override void OnDragEnter(DragEventArgs drgevent)
    {
      // The effect starts as None, so only another BlockContainer can be dropped here; a drag back
      // onto itself shows no highlight.
      drgevent.Effect = DragDropEffects.None;
      if (drgevent.Data.GetDataPresent(typeof(BlockContainer)))
      {
        object control = drgevent.Data.GetData(typeof(BlockContainer));
        if (control is BlockContainer control2 && control2 != this)
        {
          drgevent.Effect = DragDropEffects.Move;
          _dragging = true;
        }
      }
      base.OnDragEnter(drgevent);
      Invalidate();
    }

    /// <summary>
    /// Clears the highlight when the drag leaves without dropping.
    /// </summary>
    protected override void OnDragLeave(EventArgs e)
    {
      base.OnDragLeave(e);

      _dragging = false;
      Invalidate();
    }

    /// <summary>
    /// Hooks the block's properties, each connector's point, links and method, and both connector
    /// collections. A null block hooks nothing.
    /// </summary>
    private void HookBlock(IPWBlock block)
    {
      if (block is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged += OnBlockPropertyChanged;
      }

      var inputs = block?.Inputs;
      if (inputs != null)
      {
        foreach (var item in inputs)
        {
          HookBlockConnector(item);
        }
      }

      var outputs = block?.Outputs;
      if (outputs != null)
      {
        foreach (var item in outputs)
        {
          HookBlockConnector(item);
        }
      }

      if (block != null)
      {
        block.Inputs.CollectionChanged += OnBlockInputsCollectionChanged;
        block.Outputs.CollectionChanged += OnBlockOutputsCollectionChanged;
      }
    }

    /// <summary>
    /// Mirrors HookBlock exactly, so each subscription added there is removed here.
    /// </summary>
    private void UnhookBlock(IPWBlock block)
    {
      if (block is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged -= OnBlockPropertyChanged;
      }

      var inputs = block?.Inputs;
      if (inputs != null)
      {
        foreach (var item in inputs)
        {
          UnhookBlockConnector(item);
        }
      }

      var outputs = block?.Outputs;
      if (outputs != null)
      {
        foreach (var item in outputs)
        {
          UnhookBlockConnector(item);
        }
      }

      if (block != null)
      {
        block.Inputs.CollectionChanged -= OnBlockInputsCollectionChanged;
        block.Outputs.CollectionChanged -= OnBlockOutputsCollectionChanged;
      }
    }

    /// <summary>
    /// Unhooks first, and because -= removes one subscription, repeated hooks of the same block do
    /// not stack handlers.
    /// </summary>
    private void HookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
    {
      UnhookEfficiencyBlock(efficiencyBlock);

      if (efficiencyBlock is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged += OnEfficiencyBlockPropertyChanged;
      }

      if (efficiencyBlock is IPWDisposing disposing)
      {
        disposing.Disposing += OnEfficiencyBlockDisposing;
      }
    }

    private void UnhookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
    {
      if (efficiencyBlock is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged -= OnEfficiencyBlockPropertyChanged;
      }

      if (efficiencyBlock is IPWDisposing disposing)
      {
        disposing.Disposing -= OnEfficiencyBlockDisposing;
      }
    }

    /// <summary>
    /// The links collection is hooked only when it is an ObservableCollection; it triggers a
    /// repaint of the canvas and its children.
    /// </summary>
    private void HookBlockConnector(IPWBlockConnector blockConnector)
    {
      if (blockConnector?.MeasurementPoint is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged += OnMeasurementPointPropertyChanged;
      }

      if (blockConnector?.Connections is ObservableCollection<IPWBlockConnectorLink> connections)
      {
        connections.CollectionChanged += OnBlockConnectorConnectionsCollectionChanged;
      }

      HookMeasurementMethod(blockConnector?.MeasurementPoint);
    }

    /// <summary>
    /// Detaches the measurement method through the stored dictionary entry, not through the point's
    /// current method.
    /// </summary>
    private void UnhookBlockConnector(IPWBlockConnector blockConnector)
    {
      if (blockConnector?.MeasurementPoint is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged -= OnMeasurementPointPropertyChanged;
      }

      if (blockConnector?.Connections is ObservableCollection<IPWBlockConnectorLink> connections)
      {
        connections.CollectionChanged -= OnBlockConnectorConnectionsCollectionChanged;
      }

      UnhookMeasurementMethod(blockConnector?.MeasurementPoint);
    }

    /// <summary>
    /// Hooks setup property changes and the diagram's efficiency blocks, including each block
    /// already present.
    /// </summary>
    private void HookPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      if (powerWizardSetup is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged += OnPowerWizardSetupPropertyChanged;
      }

      if (powerWizardSetup?.Diagram?.EfficiencyBlocks is ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
      {
        efficiencyBlocks.CollectionChanged += OnEfficiencyBlocksCollectionChanged;

        foreach (var item in efficiencyBlocks)
        {
          HookEfficiencyBlock(item);
        }
      }
    }

    private void UnhookPowerWizardSetup(IPWSetup powerWizardSetup)
    {
      if (powerWizardSetup is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged -= OnPowerWizardSetupPropertyChanged;
      }

      if (powerWizardSetup?.Diagram?.EfficiencyBlocks is ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
      {
        efficiencyBlocks.CollectionChanged -= OnEfficiencyBlocksCollectionChanged;

        foreach (var item in efficiencyBlocks)
        {
          UnhookEfficiencyBlock(item);
        }
      }
    }

    /// <summary>
    /// Hooks state changes and disposal; disposal of the manager unhooks only that manager.
    /// </summary>
    private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
      }

      if (powerWizardHardwareManager is IPWDisposing disposing)
      {
        disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
      }
    }

    private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
    {
      if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
      {
        notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
      }

      if (powerWizardHardwareManager is IPWDisposing disposing)
      {
        disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
      }
    }

    /// <summary>
    /// Changes to the active object and the active container both refresh child visibility.
    /// </summary>
    private void HookCanvas(Canvas canvas)
    {
      if (canvas != null)
      {
        canvas.ActiveObjectChanged += OnCanvasActiveObjectChanged;
        canvas.ActiveBlockContainerChanged += OnCanvasActiveBlockContainerChanged;
      }
    }

    private void UnhookCanvas(Canvas canvas)
    {
      if (canvas != null)
      {
        canvas.ActiveObjectChanged -= OnCanvasActiveObjectChanged;
        canvas.ActiveBlockContainerChanged -= OnCanvasActiveBlockContainerChanged;
      }
    }

    /// <summary>
    /// Only methods that raise PropertyChanged are hooked and recorded. The recorded object is what
    /// UnhookMeasurementMethod detaches from later.
    /// </summary>
    private void HookMeasurementMethod(IPWMeasurementPoint measurementPoint)
    {
      var methodMeasurementPoints = measurementPoint?.MeasurementMethod as INotifyPropertyChanged;
      if (methodMeasurementPoints != null)
      {
        methodMeasurementPoints.PropertyChanged += OnMeasurementMethodPropertyChanged;
        _dictHookedMeasurementMethods[measurementPoint] = methodMeasurementPoints;
      }
    }

    private void UnhookMeasurementMethod(IPWMeasurementPoint measurementPoint)
    {
      if (measurementPoint != null && _dictHookedMeasurementMethods.ContainsKey(measurementPoint))
      {
        _dictHookedMeasurementMethods[measurementPoint].PropertyChanged -= OnMeasurementMethodPropertyChanged;
        _dictHookedMeasurementMethods.Remove(measurementPoint);
      }
    }

    /// <summary>
    /// Each change of an averaged value repaints the tile so the energy-flow arrow follows its
    /// sign.
    /// </summary>
    private void HookActivePowerAveragedValue(DataConsumerNumericalValue averagedValue)
    {
      if (averagedValue is INotifyPropertyChanged npc)
      {
        npc.PropertyChanged += OnActivePowerAveragedValueChanged;
      }
    }

    private void UnhookActivePowerAveragedValue(DataConsumerNumericalValue averagedValue)
    {
      if (averagedValue is INotifyPropertyChanged npc)
      {
        npc.PropertyChanged -= OnActivePowerAveragedValueChanged;
      }
    }

    /// <summary>
    /// Connected after everything else has been set up, and disconnected in OnDisposed.
    /// </summary>
    private void HookUIControls()
    {
      btnCreateComponent.Click += btnCreateComponent_Click;
      btnCreateEfficiency.Click += btnCreateEfficiency_Click;
    }

    private void UnhookUIControls()
    {
      btnCreateComponent.Click -= btnCreateComponent_Click;
      btnCreateEfficiency.Click -= btnCreateEfficiency_Click;
    }

    /// <summary>
    /// Works on a local copy of _block and ignores events once no block is attached. A change of
    /// Location asks the canvas to lay out again; an image change disposes the old image and loads
    /// the new one.
    /// </summary>
    private void OnBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var block = _block;
      if (block == null)
      { return; }

      switch (e.PropertyName)
      {
        case nameof(IPWBlock.Location):
          {
            UpdateCanvas();
          }
          break;
        case nameof(IPWBlock.SmallImage):
          {
            _smallImage?.Dispose();
            BlockImageHelper.TryGeSmallImageFromBlock(block, out _smallImage);
            break;
          }
        case nameof(IPWBlock.LargeImage):
          {
            _largeImage?.Dispose();
            BlockImageHelper.TryGetLargeImageFromBlock(block, out _largeImage);
            break;
          }
        default:
          break;
      }
    }

    /// <summary>
    /// Only a change of location matters; the canvas then lays the cells out again.
    /// </summary>
    private void OnEfficiencyBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWBlock.Location):
          {
            UpdateCanvas();
          }
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// The disposing block is unhooked so no further events reach this container.
    /// </summary>
    private void OnEfficiencyBlockDisposing(object sender, EventArgs e)
    {
      UnhookEfficiencyBlock(sender as IPWEfficiencyBlock);
    }


    /// <summary>
    /// A new measurement method is hooked in place of the old one. A change of Enabled can change
    /// the tile width (see GetNeededBlockContainerWidth), so the tile is resized and its controls
    /// moved; Valid affects only painting. Every change ends in a repaint.
    /// </summary>
    private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      IPWMeasurementPoint measurementPoint = sender as IPWMeasurementPoint;

      switch (e.PropertyName)
      {
        case nameof(IPWMeasurementPoint.MeasurementMethod):
          {
            UnhookMeasurementMethod(measurementPoint);
            HookMeasurementMethod(measurementPoint);
          }
          break;
        case nameof(IPWMeasurementPoint.Enabled):
          {
            SetNeededSize(_block);
            PositionControls();

            InvalidateCanvas(false);
          }
          break;
        case nameof(IPWMeasurementPoint.Valid):
          {
            InvalidateCanvas(false);
          }
          break;
      }
      Invalidate();
    }

    /// <summary>
    /// New formulas may give a different ActivePower provider, so the averager and its values are
    /// built again.
    /// </summary>
    private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWMeasurementMethod.Formulas):
          SetAverager(_block, _powerWizardSetup, _powerWizardFrozen);
          break;
      }
    }

    /// <summary>
    /// The tile is resized and existing controls moved before the changed connectors are handled;
    /// new controls are placed as they are added. A Reset notification carries no item lists, so
    /// neither loop runs for it.
    /// </summary>
    private void OnBlockOutputsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      SetNeededSize(_block);
      UpdateCanvas();
      PositionControls();

      if (e?.OldItems != null)
      {
        foreach (object item in e.OldItems)
        {
          RemoveOutputConnector(item as IPWBlockConnector);
        }
      }

      if (e?.NewItems != null)
      {
        foreach (object item in e.NewItems)
        {
          AddOutputConnector(item as IPWBlockConnector);
        }
      }
    }

    /// <summary>
    /// Same steps as for outputs, applied to the input side.
    /// </summary>
    private void OnBlockInputsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      SetNeededSize(_block);
      UpdateCanvas();
      PositionControls();

      if (e?.OldItems != null)
      {
        foreach (object item in e.OldItems)
        {
          RemoveInputConnector(item as IPWBlockConnector);
        }
      }

      if (e?.NewItems != null)
      {
        foreach (object item in e.NewItems)
        {
          AddInputConnector(item as IPWBlockConnector);
        }
      }

    }

    /// <summary>
    /// A link change affects lines drawn by other containers as well, so the canvas repaints its
    /// children too.
    /// </summary>
    private void OnBlockConnectorConnectionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      InvalidateCanvas(true);
    }


    private void OnPowerWizardSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWSetup.AveragerSettings):
          SetAverager(_block, _powerWizardSetup, _powerWizardFrozen);
          break;
      }
    }

    private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWHardwareManager.AcquisitionState):
          {
            if (sender is IPWHardwareManager hardwareManager)
            {
              SetAcquisitionStateUI(hardwareManager.AcquisitionState);
            }
          }
          break;
      }
    }

    private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
    {
      UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
    }

    /// <summary>
    /// Keeps the hooks in step with the diagram's efficiency blocks, then refreshes child
    /// visibility.
    /// </summary>
    private void OnEfficiencyBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      Invalidate();

      if (e?.OldItems != null)
      {
        foreach (object item in e.OldItems)
        {
          UnhookEfficiencyBlock(item as IPWEfficiencyBlock);
        }
      }

      if (e?.NewItems != null)
      {
        foreach (object item in e.NewItems)
        {
          HookEfficiencyBlock(item as IPWEfficiencyBlock);
        }
      }

      SetControlsVisibilityUI(Enabled, _canvas?.ActiveObject, _canvas?.ActiveBlockContainer);
    }

    /// <summary>
    /// Does nothing when there is no setup or diagram. Deployment is deferred while the block is
    /// created, placed in this cell and added, and the new block is then selected.
    /// </summary>
    private void btnCreateEfficiency_Click(object sender, EventArgs e)
    {
      var setup = _powerWizardSetup;
      if (setup == null)
      { return; }

      var pwDiagram = setup.Diagram;
      if (pwDiagram == null)
      { return; }

      Deployer.Instance.BeginDeferDeploy();

      var efficiencyBlock = pwDiagram.CreateEfficiencyBlock();
      efficiencyBlock.Location = this.BlockLocation;

      pwDiagram.EfficiencyBlocks.Add(efficiencyBlock);

      // necessary to force deployment of the new effiency block configuration
      Deployer.Instance.EndDeferDeploy(false);

      _canvas?.SetActiveObjects(efficiencyBlock, this);
    }

    /// <summary>
    /// Same steps as btnCreateEfficiency_Click, but it creates a normal block and adds it to
    /// Blocks.
    /// </summary>
    private void btnCreateComponent_Click(object sender, EventArgs e)
    {
      var setup = _powerWizardSetup;
      if (setup == null)
      { return; }

      var pwDiagram = setup.Diagram;
      if (pwDiagram == null)
      { return; }

      Deployer.Instance.BeginDeferDeploy();

      var block = pwDiagram.CreateBlock();
      block.Location = this.BlockLocation;

      pwDiagram.Blocks.Add(block);

      // necessary to force deployment of the new block configuration
      Deployer.Instance.EndDeferDeploy(false);

      _canvas?.SetActiveObjects(block, this);
    }


    /// <summary>
    /// Redraws the energy-flow arrows when an averaged value changes.
    /// </summary>
    private void OnActivePowerAveragedValueChanged(object sender, PropertyChangedEventArgs e)
    {
      Invalidate();
    }

    private void OnCanvasActiveObjectChanged(object oldActiveObject, object newActiveObject)
    {
      SetControlsVisibilityUI(Enabled, _canvas?.ActiveObject, _canvas?.ActiveBlockContainer);
    }

    private void OnCanvasActiveBlockContainerChanged(object oldActiveObject, object newActiveObject)
    {
      SetControlsVisibilityUI(Enabled, _canvas?.ActiveObject, _canvas?.ActiveBlockContainer);
    }


    /// <summary>
    /// Draws a dotted vertical line from the bottom of the connector for a linked cycle provider.
    /// The arrows point down at a source and up at a consumer. It draws only when
    /// MeasuringPointEnabled is true, which also requires the point to be an IPWEfficiencyItem.
    /// </summary>
    private void DrawLinkedCycleSourceVerticalLinesAndArrows(PaintEventArgs e, IPWBlockConnector blockConnector, Rectangle measurementPointRectangle)
    {
      var measurementPoint = blockConnector?.MeasurementPoint;
      bool isSource = false;

      var linked = IsLinkedCycleProvider(measurementPoint, _powerWizardSetup?.CycleDetectorManager, out isSource);
      if (linked)
      {
        var enabled = MeasuringPointEnabled(blockConnector?.MeasurementPoint);
        if (enabled)
        {
          bool active = Canvas.IsActiveCycleProvider(_canvas?.ActiveObject, measurementPoint?.CycleProvider);

          var color = GetCycleConnectorLineColor(active);
          var lineWidth = GetCycleConnectorLineWidth();
          var lineStyle = GetCycleConnectorLineStyle(active);
          using (var pen = new Pen(color, lineWidth))
          {
            pen.DashStyle = lineStyle;

            // Adds half the pen width; with width 1, (int)1/2 is 0, so the line sits on the centre
            // column.
            var x1 = measurementPointRectangle.Left + measurementPointRectangle.Width / 2 + (int)pen.Width / 2;
            var y1 = measurementPointRectangle.Bottom;

            var x2 = x1;
            // The line is 24 pixels long plus the bottom margin.
            var y2 = measurementPointRectangle.Bottom + 4 + 20 + Margin.Bottom;

            e.Graphics.DrawLine(pen, x1, y1, x2, y2);

            if (isSource)
            {
              DrawArrowsDown(e.Graphics, color, 1, x1, y1, x2, y2);
            }
            else
            {
              DrawArrowsUp(e.Graphics, color, 1, x1, y1, x2, y2);
            }
          }
        }
      }
    }

    /// <summary>
    /// The sign of the averaged active power picks the arrow: a positive value points right, a
    /// negative value points left, and zero points nowhere. NaN fails both tests and also gets the
    /// unknown arrow.
    /// </summary>
    private void DrawEnergyFlowDirection(PaintEventArgs e, IPWBlockConnector blockConnector, BlockRectangleCalculator.MeasurementPointType measurementPointType, Rectangle measurementPointRectangle)
    {
      if (blockConnector == null)
      {
        return;
      }

      if (_dictActivePowerAveragedValues.ContainsKey(blockConnector))
      {
        var value = _dictActivePowerAveragedValues[blockConnector].Value;

        Image img = null;
        if (value > 0.0d)
        {
          img = _imgEnergyArrowRight;
        }
        else if (value < 0.0d)
        {
          img = _imgEnergyArrowLeft;
        }
        else
        {
          img = _imgEnergyArrowUnknown;
        }

        Rectangle rectangle = BlockRectangleCalculator.GetEnergyFlowRectangle(measurementPointType, this.DisplayRectangle, measurementPointRectangle, img.Size);

        e.Graphics.DrawImage(img, rectangle);
      }
    }

    /// <summary>
    /// Draws each indicator image of the connector's Connector control, in order, at the rectangle
    /// for its position.
    /// </summary>
    private void DrawLoadIndication(PaintEventArgs e, IPWBlockConnector blockConnector, BlockRectangleCalculator.MeasurementPointType measurementPointType, Rectangle measurementPointRectangle)
    {
      if (blockConnector == null)
      {
        return;
      }

      var connector = GetConnector(blockConnector);
      var loadIndication = connector?.LoadIndication;
      if (loadIndication != null)
      {
        var items = loadIndication.Indicators;
        int counter = 0;
        foreach (var item in items)
        {
          Rectangle rectLoadIndication = BlockRectangleCalculator.GetLoadIndicationRectangle(measurementPointType, this.DisplayRectangle, measurementPointRectangle, counter, item.img.Size);
          e.Graphics.DrawImage(item.img, rectLoadIndication);
          counter++;
        }
      }
    }

    /// <summary>
    /// Nothing is drawn unless at least one complete link exists. The number of arrows equals the
    /// number of complete links, so two links give two arrows along the line.
    /// </summary>
    private void DrawBlockConnectorLines(IPWBlockConnector blockConnector, int x1, int y1, int x2, int y2, Graphics graphics)
    {
      if (blockConnector == null)
      {
        return;
      }

      int numberOfArrows = GetValidBlockConnectorLinks(blockConnector?.Connections);

      if (numberOfArrows > 0)
      {
        var connectorLineColor = GetBlockConnectorLineColor(AreLinked(_canvas?.ActiveObject, blockConnector?.Connections));
        var connectorLineWidth = GetBlockConnectorLineWidth();

        using (Pen pen = new Pen(connectorLineColor, connectorLineWidth))
        {
          graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        DrawArrowsRight(graphics, connectorLineColor, numberOfArrows, x1, y1, x2, y2);
      }
    }

    /// <summary>
    /// Drawn in layers: body, header, centred large image, name in the header (bold when active),
    /// small image, and the close icon only when the block is active. The header takes the
    /// active-item background while the block is active.
    /// </summary>
    private void DrawBlock(PaintEventArgs e, Rectangle blockRectangle, IPWBlock block, object activeObject, Font font, Image smallImage, Image largeImage)
    {
      if (block == null)
      {
        return;
      }

      bool active = (block == activeObject);

      Color backgroundColor = GetBackGroundColorBlock(active);
      Color foregroundColor = GetForeGroundColorBlock(active);
      DashStyle borderStyle = GetBorderStyle(active);
      int borderWidth = GetBorderWidth(active);
      DrawRoundedRect(blockRectangle, backgroundColor, foregroundColor, borderStyle, e.Graphics, borderWidth);

      Rectangle headerRectangle = BlockRectangleCalculator.GetBlockHeaderRectangle(blockRectangle);

      backgroundColor = active ? BELROFENSkin.ActiveItemBackground : backgroundColor;

      DrawRoundedRect(headerRectangle, backgroundColor, foregroundColor, borderStyle, e.Graphics, borderWidth);


      if (largeImage != null)
      {
        Rectangle rectBlock = BlockRectangleCalculator.GetCenterRectangle(blockRectangle, largeImage.Size);
        e.Graphics.DrawImage(largeImage, rectBlock);
      }

      using (var stringFormat = new StringFormat())
      {
        stringFormat.Alignment = StringAlignment.Center;
        stringFormat.LineAlignment = StringAlignment.Center;

        using (var brush = new SolidBrush(foregroundColor))
        {
          using (var fontActive = new Font(font, active ? FontStyle.Bold : FontStyle.Regular))
          {
            var rc = headerRectangle;
            e.Graphics.DrawString(block.Name, fontActive, brush, rc, stringFormat);
          }
        }
      }

      if (smallImage != null)
      {
        Rectangle rectStart = BlockRectangleCalculator.GetStartRectangle(blockRectangle, smallImage.Size);
        e.Graphics.DrawImage(smallImage, rectStart);
      }

      if (active)
      {
        Rectangle closeRectangle = BlockRectangleCalculator.GetCloseRectangle(blockRectangle, _imgCloseGrey16x16.Size);
        e.Graphics.DrawImage(_imgCloseGrey16x16, closeRectangle);
      }
    }

    /// <summary>
    /// Same layers as the block version, but without the two images.
    /// </summary>
    private void DrawBlock(PaintEventArgs e, Rectangle blockRectangle, IPWEfficiencyBlock efficiencyBlock, object activeObject, Font font)
    {
      if (efficiencyBlock == null)
      {
        return;
      }

      bool active = (efficiencyBlock == activeObject);

      Color backgroundColor = GetBackGroundColorBlock(active);
      Color foregroundColor = GetForeGroundColorBlock(active);
      DashStyle borderStyle = GetBorderStyle(active);
      int borderWidth = GetBorderWidth(active);
      DrawRoundedRect(blockRectangle, backgroundColor, foregroundColor, borderStyle, e.Graphics, borderWidth);

      Rectangle headerRectangle = BlockRectangleCalculator.GetBlockHeaderRectangle(blockRectangle);

      backgroundColor = active ? BELROFENSkin.ActiveItemBackground : backgroundColor;

      DrawRoundedRect(headerRectangle, backgroundColor, foregroundColor, borderStyle, e.Graphics, borderWidth);

      using (var stringFormat = new StringFormat())
      {
        stringFormat.Alignment = StringAlignment.Center;
        stringFormat.LineAlignment = StringAlignment.Center;

        using (var brush = new SolidBrush(foregroundColor))
        {
          using (var fontActive = new Font(font, active ? FontStyle.Bold : FontStyle.Regular))
          {
            var rc = headerRectangle;
            e.Graphics.DrawString(efficiencyBlock.Name, fontActive, brush, rc, stringFormat);
          }
        }
      }

      if (active)
      {
        Rectangle closeRectangle = BlockRectangleCalculator.GetCloseRectangle(blockRectangle, _imgCloseGrey16x16.Size);
        e.Graphics.DrawImage(_imgCloseGrey16x16, closeRectangle);
      }
    }

    /// <summary>
    /// An alpha of 200 out of 255 leaves the background faintly visible through the tint.
    /// </summary>
    private void DrawDragDropOverlay(PaintEventArgs e)
    {
      if (!_dragging)
      { return; }

      using (Brush brush = new SolidBrush(Color.FromArgb(200, Color.Gold)))
      {
        e.Graphics.FillRectangle(brush, this.ClientRectangle);
      }
    }

    #endregion

    /// <summary>
    /// Spaces the arrows 4 to 10 pixels apart around the midpoint of the segment and skips any
    /// arrow that would stick out of it. For example, with x1=0, x2=100 and 2 arrows:
    /// delta=100/3=33, capped to 10; arrowX=0+50−5−5=40, so arrows start at x=40 and x=50.
    /// </summary>
    private void DrawArrowsRight(Graphics graphics, Color color, int numberOfArrows, int x1, int y1, int x2, int y2)
    {
      int arrowHeight = 16;
      int arrowWidth = 10;

      int delta = (x2 - x1) / (numberOfArrows + 1);
      if (delta > 10) delta = 10;
      if (delta < 4) delta = 4;

      int arrowX = x1 + ((x2 - x1) / 2) - (((numberOfArrows - 1) * delta) / 2) - (arrowWidth / 2);
      int arrowY = y1 + ((y2 - y1) / 2);

      var smoothingMode = graphics.SmoothingMode;
      graphics.SmoothingMode = SmoothingMode.AntiAlias;

      using (var brush = new SolidBrush(color))
      {
        for (int i = 0; i < numberOfArrows; i++)
        {
          if (arrowX >= x1 && (arrowX + arrowWidth) <= x2)
          {
            Point[] points = new Point[4];
            points[0] = new Point(arrowX, arrowY - arrowHeight / 2);     // P1 (top left)
            points[1] = new Point(arrowX + arrowWidth, arrowY);          // P2 (right)
            points[2] = new Point(arrowX, arrowY + arrowHeight / 2);     // P3 (buttom left)
            points[3] = points[0];

            graphics.FillPolygon(brush, points);
          }

          arrowX += delta;
        }
      }

      graphics.SmoothingMode = smoothingMode;
    }
    /// <summary>
    /// The vertical version of DrawArrowsRight, with arrowheads 8 pixels tall. For example, a
    /// 27-pixel segment with one arrow gives delta=13, capped to 10, and arrowY=y1+13−0−4=y1+9.
    /// </summary>
    private void DrawArrowsDown(Graphics graphics, Color color, int numberOfArrows, int x1, int y1, int x2, int y2)
    {
      int arrowHeight = 8;
      int arrowWidth = 10;

      int delta = (y2 - y1) / (numberOfArrows + 1);
      if (delta > 10) delta = 10;
      if (delta < 4) delta = 4;

      int arrowX = x1 + ((x2 - x1) / 2);
      int arrowY = y1 + ((y2 - y1) / 2) - (((numberOfArrows - 1) * delta) / 2) - (arrowHeight / 2);

      var smoothingMode = graphics.SmoothingMode;
      graphics.SmoothingMode = SmoothingMode.AntiAlias;

      using (var brush = new SolidBrush(color))
      {
        for (int i = 0; i < numberOfArrows; i++)
        {
          if (arrowY >= y1 && (arrowY + arrowHeight) <= y2)
          {
            Point[] points = new Point[4];
            points[0] = new Point(arrowX - arrowWidth / 2, arrowY);      // P1 (top left)
            points[1] = new Point(arrowX + arrowWidth / 2, arrowY);      // P2 (top right)
            points[2] = new Point(arrowX, arrowY + arrowHeight);         // P3 (buttom)
            points[3] = points[0];

            graphics.FillPolygon(brush, points);
          }

          arrowY += delta;
        }
      }

      graphics.SmoothingMode = smoothingMode;
    }

    /// <summary>
    /// Same layout as DrawArrowsDown, but the minimum spacing is 1 and the triangle points up.
    /// </summary>
    private void DrawArrowsUp(Graphics graphics, Color color, int numberOfArrows, int x1, int y1, int x2, int y2)
    {
      int arrowHeight = 8;
      int arrowWidth = 10;

      int delta = (y2 - y1) / (numberOfArrows + 1);
      if (delta > 10) delta = 10;
      if (delta < 1) delta = 1;

      int arrowX = x1 + ((x2 - x1) / 2);
      int arrowY = y1 + ((y2 - y1) / 2) - (((numberOfArrows - 1) * delta) / 2) - (arrowHeight / 2);

      var smoothingMode = graphics.SmoothingMode;
      graphics.SmoothingMode = SmoothingMode.AntiAlias;

      using (var brush = new SolidBrush(color))
      {
        for (int i = 0; i < numberOfArrows; i++)
        {
          if (arrowY >= y1 && (arrowY + arrowHeight) <= y2)
          {
            Point[] points = new Point[4];
            points[0] = new Point(arrowX - arrowWidth / 2, arrowY + arrowHeight);    // P1 (bottom left)
            points[1] = new Point(arrowX + arrowWidth / 2, arrowY + arrowHeight);    // P2 (bottom right)
            points[2] = new Point(arrowX, arrowY);                                   // P3 (top)
            points[3] = points[0];

            graphics.FillPolygon(brush, points);
          }

          arrowY += delta;
        }
      }

      graphics.SmoothingMode = smoothingMode;
    }

    /// <summary>
    /// The number of connector rows is the larger of the input and output counts, and at least 1. A
    /// null block also gives 1, so the tile never gets zero height.
    /// </summary>
    internal static int GetBlockConnectors(IPWBlock block)
    {
      if (block == null)
      {
        return 1;
      }

      int connectors = Math.Max(block.Inputs.Count, block.Outputs.Count);

      return Math.Max(1, connectors);
    }

    /// <summary>
    /// Inputs are searched first, so a point present on both sides gets its input rectangle.
    /// Returns Rectangle.Empty when no connector has this point, which makes PositionConnector
    /// leave the control where it is.
    /// </summary>
    internal Rectangle GetRectangleForMeasurementPoint(IPWMeasurementPoint measurementPoint)
    {
      int blockConnectors = GetBlockConnectors(_block);

      var inputs = _block?.Inputs;
      for (int index = 0; index < inputs?.Count; index++)
      {
        var blockConnector = inputs[index];

        if (blockConnector?.MeasurementPoint == measurementPoint)
        {
          bool expanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);
          return BlockRectangleCalculator.GetMeasurementPointRectangle(BlockRectangleCalculator.MeasurementPointType.input, BlockRectangleCalculator.GetBlockRectangle(this), index, blockConnectors, expanded);
        }
      }

      var outputs = _block?.Outputs;
      for (int index = 0; index < outputs?.Count; index++)
      {
        var blockConnector = outputs[index];

        if (blockConnector?.MeasurementPoint == measurementPoint)
        {
          bool expanded = Connector.IsExpanded(blockConnector?.MeasurementPoint);
          return BlockRectangleCalculator.GetMeasurementPointRectangle(BlockRectangleCalculator.MeasurementPointType.output, BlockRectangleCalculator.GetBlockRectangle(this), index, blockConnectors, expanded);
        }
      }

      return Rectangle.Empty;
    }

    /// <summary>
    /// The border style and width do not change with the selection state.
    /// </summary>
    internal static DashStyle GetBorderStyle(bool activeObject)
    {
      return System.Drawing.Drawing2D.DashStyle.Solid;
    }

    internal static int GetBorderWidth(bool activeObject)
    {
      return 1;
    }

    /// <summary>
    /// The container background is white when active and the system light control colour otherwise.
    /// </summary>
    internal static Color GetBackGroundColorContainer(bool activeObject)
    {
      if (activeObject)
      {
        return Color.White;
      }

      return SystemColors.ControlLight;
    }
    internal static Color GetBackGroundColorBlock(bool activeObject)
    {
      if (activeObject)
      {
        return ColorHelper.SELDAVIK_PASTEL_BLUE;
      }

      return SystemColors.ControlLight;
    }

    /// <summary>
    /// Active wins over active-efficiency, which gets the lighter blue; all other connectors use
    /// the system light colour.
    /// </summary>
    internal static Color GetBackGroundColorConnector(bool activeObject, bool activeEfficiencyObject)
    {
      if (activeObject)
      {
        return ColorHelper.SELDAVIK_PASTEL_BLUE;
      }
      else if (activeEfficiencyObject)
      {
        return ColorHelper.SELDAVIK_LIGHT_BLUE;
      }

      return SystemColors.ControlLight;
    }

    internal static Color GetBackGroundColorEfficiencyBlock(bool activeObject)
    {
      if (activeObject)
      {
        return ColorHelper.SELDAVIK_PASTEL_BLUE;
      }

      return SystemColors.ControlLight;
    }

    internal static Color GetForeGroundColorConnector(bool activeObject)
    {
      return ColorHelper.SELDAVIK_DARK_GRAY;
    }

    internal static Color GetForeGroundColorBlock(bool activeObject)
    {
      return ColorHelper.SELDAVIK_DARK_GRAY;
    }

    internal static Color GetForeGroundColorEfficiencyBlock(bool activeObject)
    {
      return ColorHelper.SELDAVIK_DARK_GRAY;
    }

    /// <summary>
    /// The link line and cycle line colours are the same dark grey whatever the flag.
    /// </summary>
    internal static Color GetBlockConnectorLineColor(bool areLinked)
    {
      return ColorHelper.SELDAVIK_DARK_GRAY;
    }

    internal static int GetBlockConnectorLineWidth()
    {
      return 3;
    }

    internal static Color GetCycleConnectorLineColor(bool areLinked)
    {
      return ColorHelper.SELDAVIK_DARK_GRAY;
    }

    internal static int GetCycleConnectorLineWidth()
    {
      return 1;
    }

    internal static DashStyle GetCycleConnectorLineStyle(bool activeObject)
    {
      return System.Drawing.Drawing2D.DashStyle.Dot;
    }

    /// <summary>
    /// Fills the rounded path and then strokes it with antialiasing on, and restores the caller's
    /// smoothing mode. With bActive set, a 25-pixel header strip is painted again in the active
    /// colour. The callers here pass a border width of 1.
    /// </summary>
    internal static void DrawRoundedRect(Rectangle rectangle, Color fillColor, Color borderColor, DashStyle borderStyle, Graphics graphics, int borderWidth = 2, bool bActive = false)
    {
      using (GraphicsPath path = UIHelpers.GetRoundedRectangle(rectangle))
      {
        var smoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;

        using (Brush brush = new SolidBrush(fillColor))
        {
          graphics.FillPath(brush, path);
        }

        using (Pen pen = new Pen(borderColor, borderWidth))
        {
          pen.DashStyle = borderStyle;
          graphics.DrawPath(pen, path);
        }

        graphics.SmoothingMode = smoothingMode;
      }

      if (bActive)
      {
        Rectangle myheaderRectangle = rectangle;
        myheaderRectangle.Height = 25;
        using (GraphicsPath path = UIHelpers.GetRoundedRectangle(myheaderRectangle))
        {
          var smoothingMode = graphics.SmoothingMode;
          graphics.SmoothingMode = SmoothingMode.AntiAlias;

          using (Brush brush = new SolidBrush(BELROFENSkin.ActiveItemBackground))
          {
            graphics.FillPath(brush, path);
          }

          using (Pen pen = new Pen(borderColor, borderWidth))
          {
            pen.DashStyle = borderStyle;
            graphics.DrawPath(pen, path);
          }

          graphics.SmoothingMode = smoothingMode;
        }
      }
    }

    /// <summary>
    /// Requires the point to also be an IPWEfficiencyItem, so plain measurement points never count
    /// as enabled here.
    /// </summary>
    private static bool MeasuringPointEnabled(IPWMeasurementPoint measurementPoint)
    {
      if (measurementPoint == null)
      {
        return false;
      }

      if (!(measurementPoint is IPWEfficiencyItem))
      {
        return false;
      }

      return measurementPoint.Enabled;
    }


    /// <summary>
    /// Runs the full check but throws away the efficiency label text.
    /// </summary>
    internal static bool IsActiveMeasurementPoint(IPWMeasurementPoint measurementPoint, object activeObject)
    {
      string efficiencyText = string.Empty;
      return IsActiveMeasurementPoint(measurementPoint, activeObject, ref efficiencyText);
    }

    /// <summary>
    /// True when the active object is the point itself, or an efficiency block that lists the point
    /// as an input (checked first) or an output. In the second case efficiencyText is set to the
    /// matching label with a line break inserted.
    /// </summary>
    private static bool IsActiveMeasurementPoint(IPWMeasurementPoint measurementPoint, object activeObject, ref string efficiencyText)
    {
      if (activeObject != null)
      {
        if (activeObject == measurementPoint)
        {
          return true;
        }

        if (activeObject is IPWEfficiencyBlock efficiencyBlock)
        {
          if (EfficiencyItemPointBelongsToCollection(measurementPoint as IPWEfficiencyItem, efficiencyBlock?.Inputs))
          {
            efficiencyText = string.Format(Resources.IDS_EFFICIENCY_IN, Environment.NewLine);
            return true;
          }

          if (EfficiencyItemPointBelongsToCollection(measurementPoint as IPWEfficiencyItem, efficiencyBlock?.Outputs))
          {
            efficiencyText = string.Format(Resources.IDS_EFFICIENCY_OUT, Environment.NewLine);
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Copies the collection into a list and then runs Contains on it; either argument being null
    /// gives false.
    /// </summary>
    private static bool EfficiencyItemPointBelongsToCollection(IPWEfficiencyItem efficiencyItem, ObservableCollection<IPWEfficiencyItem> collection)
    {
      if (efficiencyItem == null)
      { return false; }

      if (collection == null)
      { return false; }

      List<IPWEfficiencyItem> list = new List<IPWEfficiencyItem>(collection);
      return list.Contains(efficiencyItem);
    }

    /// <summary>
    /// The extra pixel makes the control cover the right and bottom edges of the rectangle. For
    /// example, (10,20,100,30) gives location (10,20) and size 101×31.
    /// </summary>
    internal static void PositionConnector(Rectangle connectorRectangle, Control connector)
    {
      if (connectorRectangle.IsEmpty)
      { return; }

      connector.Location = new Point(connectorRectangle.Left, connectorRectangle.Top);
      connector.Size = new Size(connectorRectangle.Width + 1, connectorRectangle.Height + 1);
    }

    /// <summary>
    /// Does nothing when there is no control or the rectangle is empty. Otherwise it applies the
    /// same +1 sizing to the rectangle derived by GetEfficiencyRectangle.
    /// </summary>
    internal static void PositionEfficiency(Rectangle blockRectangle, Control connector)
    {
      if (connector == null)
      { return; }

      if (blockRectangle.IsEmpty)
      { return; }

      Rectangle efficiencyRectangle = BlockRectangleCalculator.GetEfficiencyRectangle(blockRectangle);

      connector.Location = new Point(efficiencyRectangle.Left, efficiencyRectangle.Top);
      connector.Size = new Size(efficiencyRectangle.Width + 1, efficiencyRectangle.Height + 1);
    }

    /// <summary>
    /// True as soon as one connector has an enabled measurement point; a null or empty collection
    /// gives false.
    /// </summary>
    private static bool AreConnectorsEnabled(ObservableCollection<IPWBlockConnector> connectors)
    {
      if (connectors == null)
      { return false; }

      foreach (var item in connectors)
      {
        if (item?.MeasurementPoint?.Enabled == true)
        { return true; }
      }

      return false;
    }
    /// <summary>
    /// The base call raises Disposed, which runs OnDisposed and releases all event subscriptions.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      { components.Dispose(); }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the tooltips and the empty-cell panel, with the two create buttons in row 1, columns
    /// 0 and 1. AllowDrop must stay true for the drag-and-drop overrides to receive events.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockContainer));
      this.tabToolTip = new Perception.Controls.Extended_Controls.TabToolTip();
      this.tlpEmptyControls = new System.Windows.Forms.TableLayoutPanel();
      this.btnCreateComponent = new System.Windows.Forms.Button();
      this.btnCreateEfficiency = new System.Windows.Forms.Button();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tlpEmptyControls.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabToolTip 
      // 
      this.tabToolTip.OwnerDraw = true;
      // 
      // tlpEmptyControls
      // 
      this.tlpEmptyControls.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.tlpEmptyControls, "tlpEmptyControls");
      this.tlpEmptyControls.Controls.Add(this.btnCreateComponent, 0, 1);
      this.tlpEmptyControls.Controls.Add(this.btnCreateEfficiency, 1, 1);
      this.tlpEmptyControls.Name = "tlpEmptyControls";
      // 
      // btnCreateComponent
      // 
      resources.ApplyResources(this.btnCreateComponent, "btnCreateComponent");
      this.btnCreateComponent.Name = "btnCreateComponent";
      this.toolTip.SetToolTip(this.btnCreateComponent, resources.GetString("btnCreateComponent.ToolTip"));
      this.btnCreateComponent.UseVisualStyleBackColor = true;
      // 
      // btnCreateEfficiency
      // 
      resources.ApplyResources(this.btnCreateEfficiency, "btnCreateEfficiency");
      this.btnCreateEfficiency.Name = "btnCreateEfficiency";
      this.toolTip.SetToolTip(this.btnCreateEfficiency, resources.GetString("btnCreateEfficiency.ToolTip"));
      this.btnCreateEfficiency.UseVisualStyleBackColor = true;
      // 
      // BlockContainer
      // 
      this.AllowDrop = true;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.tlpEmptyControls);
      resources.ApplyResources(this, "$this");
      this.Name = "BlockContainer";
      this.tlpEmptyControls.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Shows the hover text worked out by GetTooltipText; HandleMouseMove and OnMouseLeave show and
    /// hide it.
    /// </summary>
    protected global::Perception.Controls.Extended_Controls.TabToolTip tabToolTip;
    /// <summary>
    /// Panel holding the two create buttons. It is visible only for an empty active cell and
    /// enabled only while acquisition is Idle.
    /// </summary>
    protected System.Windows.Forms.TableLayoutPanel tlpEmptyControls;
    private System.Windows.Forms.Button btnCreateComponent;
    private System.Windows.Forms.Button btnCreateEfficiency;
    private System.Windows.Forms.ToolTip toolTip;
  }
}
