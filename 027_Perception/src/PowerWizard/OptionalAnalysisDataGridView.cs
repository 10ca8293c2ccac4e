/*
 * Shows a grid of optional-analysis check boxes whose rows form a three-level tree: a diagram row,
 * block rows under it, and one row per measurement method under its block. SetDiagram builds the
 * rows, HandleCheckBoxClick copies a parent's check state down to the rows below it, and
 * UpdateGrid then works the parent rows back out from their children. Each change stays in the
 * cells and in the harmonics cache until Apply writes it to the measurement methods. Every cell is
 * drawn by hand into a bitmap the size of the cell, and mouse handlers use the same geometry to
 * hit-test the expand icons and the harmonics setup button.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
  public partial class OptionalAnalysisDataGridView : UserControl
  {
    /// <summary>
    /// Created on first use from the grid colour at that moment; a later change to GridColor does
    /// not reach it.
    /// </summary>
    private Pen _borderPen;
    /// <summary>
    /// Harmonics settings edited through the setup dialog, keyed by measurement method, held until
    /// Apply copies them back. SetDiagram does not clear it, so edits made under an earlier diagram
    /// are still applied.
    /// </summary>
    private Dictionary<IPWMeasurementMethod, CachedChanges> _cache = new Dictionary<IPWMeasurementMethod, CachedChanges>();
    /// <summary>
    /// Diagram and block rows the user collapsed. Expanding the diagram reads this list so those
    /// blocks can keep their method rows hidden.
    /// </summary>
    private List<DataGridViewRow> _collapsedClicked = new List<DataGridViewRow>();

    /// <summary>
    /// Each check-box column carries its PWOptionalFormulas value in Tag. FillRow and Apply cast
    /// Tag back to that enum, so every check-box column added to the grid needs such a Tag.
    /// </summary>
    public OptionalAnalysisDataGridView()
    {
      InitializeComponent();

      ColorHelper.SetupDataGridView(dataGridView);

      // The column order in the grid is fixed by the designer; the mapping to formulas is set only
      // here.
      colFundamentalRMS.Tag = PWOptionalFormulas.FundamentalRMS;
      colPhiAndCosPhi.Tag = PWOptionalFormulas.PhiAndCosPhi;
      colAnglesToFirstVoltage.Tag = PWOptionalFormulas.AnglesToFirstVoltage;
      colSpaceVectors.Tag = PWOptionalFormulas.SpaceVectors;
      colHarmonicAnlysis.Tag = PWOptionalFormulas.HarmonicAnlysis;

      // Column headers use the enum descriptions, replacing the designer placeholder texts.
      EnumDescriptionTypeConverter<PWOptionalFormulas> typeConverter = new EnumDescriptionTypeConverter<PWOptionalFormulas>();
      colFundamentalRMS.HeaderText = typeConverter.Convert(PWOptionalFormulas.FundamentalRMS);
      colPhiAndCosPhi.HeaderText = typeConverter.Convert(PWOptionalFormulas.PhiAndCosPhi);
      colAnglesToFirstVoltage.HeaderText = typeConverter.Convert(PWOptionalFormulas.AnglesToFirstVoltage);
      colSpaceVectors.HeaderText = typeConverter.Convert(PWOptionalFormulas.SpaceVectors);
      colHarmonicAnlysis.HeaderText = typeConverter.Convert(PWOptionalFormulas.HarmonicAnlysis);

      // Only the fundamental RMS and phi/cos phi tooltips have the latency note appended.
      string toolTipText = Resources.IDS_TOOLTIP_FORMULA_FUNDAMENTALRMS;
      toolTipText += Environment.NewLine;
      toolTipText += Resources.IDS_TOOLTIP_LATENCY;
      colFundamentalRMS.ToolTipText = toolTipText;

      // These resource strings are used as format strings, with Environment.NewLine passed as
      // their first argument.
      toolTipText = string.Format(Resources.IDS_TOOLTIP_FORMULA_PHIANDCOSPHI, Environment.NewLine);
      toolTipText += Environment.NewLine;
      toolTipText += Resources.IDS_TOOLTIP_LATENCY;
      colPhiAndCosPhi.ToolTipText = toolTipText;

      toolTipText = string.Format(Resources.IDS_TOOLTIP_FORMULA_PHASORS, Environment.NewLine);
      colAnglesToFirstVoltage.ToolTipText = toolTipText;

      toolTipText = string.Format(Resources.IDS_TOOLTIP_FORMULA_SPACEVECTORS, Environment.NewLine);
      colSpaceVectors.ToolTipText = toolTipText;

      toolTipText = string.Format(Resources.IDS_TOOLTIP_FORMULA_HARMONICS, Environment.NewLine);
      colHarmonicAnlysis.ToolTipText = toolTipText;

      // Handlers are attached here and removed again in OnDisposed, so the pair must stay in step.
      HookUIControls();
      Disposed += OnDisposed;
    }

    /// <summary>
    /// SetDiagram(null) runs first so the rows are emptied while the handlers are still attached;
    /// the cache is then dropped, so Apply must not be called after disposal.
    /// </summary>
    private void OnDisposed(object sender, EventArgs e)
    {
      SetDiagram(null);
      UnhookUIControls();
      _cache?.Dispose();
      _cache = null;
    }

    /// <summary>
    /// Adds the row for one measurement point's method and, through the overloads, makes sure its
    /// block row and diagram row exist above it. The parent rows are added before the method row,
    /// which gives the order diagram, block, methods. Points without a method are ignored.
    /// </summary>
    private void AddRow(IPWMeasurementPoint measurementPoint)
    {
      IPWMeasurementMethod measurementMethod = measurementPoint?.MeasurementMethod;
      if (measurementPoint == null || measurementMethod == null) { return; }

      // Tag is typed as object, so == compares references. A method that already has a row is not
      // added a second time.
      foreach (DataGridViewRow dataGridViewRow1 in dataGridView.Rows)
      {
        if (dataGridViewRow1.Tag == measurementMethod) { return; }
      }

      // Recursing first means a new block row, and the diagram row if needed, are appended before
      // this method row.
      AddRow(measurementPoint.Parent?.Block, measurementMethod);

      // A method row is the only kind that gets its check boxes filled from the model; parent rows
      // get theirs in FillLevelRows.
      int index = dataGridView.Rows.Add();
      DataGridViewRow dataGridViewRow = dataGridView.Rows[index];
      dataGridViewRow.Tag = measurementMethod;
      dataGridViewRow.HeaderCell.Value = measurementPoint.Name;
      FillRow(dataGridViewRow, measurementMethod);
    }

    /// <summary>
    /// Adds a block row once per block, after its diagram row. The span-finding code later takes a
    /// block's children to be the rows up to the next block row, so a block's methods have to
    /// follow it directly. That depends on the order of SortedMeasurementPoints.
    /// </summary>
    private void AddRow(IPWBlock block, IPWMeasurementMethod measurementMethod)
    {
      if (block == null) { return; }

      foreach (DataGridViewRow dataGridViewRow1 in dataGridView.Rows)
      {
        if (dataGridViewRow1.Tag == block) { return; }
      }

      AddRow(block.Diagram, measurementMethod);

      int index = dataGridView.Rows.Add();
      DataGridViewRow dataGridViewRow = dataGridView.Rows[index];
      dataGridViewRow.Tag = block;
      dataGridViewRow.HeaderCell.Value = block.Name;
    }

    /// <summary>
    /// Adds the single diagram row, which always ends up first because every other row recurses to
    /// it before being appended.
    /// </summary>
    private void AddRow(IPWDiagram diagram, IPWMeasurementMethod measurementMethod)
    {
      if (diagram == null) { return; }

      foreach (DataGridViewRow dataGridViewRow1 in dataGridView.Rows)
      {
        if (dataGridViewRow1.Tag == diagram) { return; }
      }

      int index = dataGridView.Rows.Add();
      DataGridViewRow dataGridViewRow = dataGridView.Rows[index];
      dataGridViewRow.Tag = diagram;
      dataGridViewRow.HeaderCell.Value = Resources.IDS_OPTIONAL_ANALYSIS_GRID_DIAGRAM;
    }

    /// <summary>
    /// Sets one method row's check boxes from the model. A formula missing from
    /// PossibleOptionalFormulas makes its cell read-only. A null possible list leaves every cell
    /// editable. A null selection leaves every box unchecked.
    /// </summary>
    private void FillRow(DataGridViewRow dataGridViewRow, IPWMeasurementMethod measurementMethod)
    {
      if (measurementMethod == null) { return; }

      RangeObservableCollection<PWOptionalFormulas> currentSelected = measurementMethod.OptionalFormulas;
      IReadOnlyList<PWOptionalFormulas> possible = measurementMethod.PossibleOptionalFormulas;

      foreach (DataGridViewColumn dataGridViewColumn1 in dataGridView.Columns)
      {
        // Non-check-box columns are skipped, so the Tag cast below only applies to formula
        // columns.
        if (!(dataGridViewColumn1 is DataGridViewCheckBoxColumn optionalAnalysisColumn)) { continue; }

        DataGridViewCheckBoxCell dataGridViewCell = dataGridViewRow.Cells[optionalAnalysisColumn.Index] as DataGridViewCheckBoxCell;
        if (dataGridViewCell == null) { continue; }

        PWOptionalFormulas optionalForumla = (PWOptionalFormulas)optionalAnalysisColumn.Tag;

        if (possible != null &&
            !possible.Contains(optionalForumla))
        {
          dataGridViewCell.ReadOnly = true;
        }
        else
        {
          dataGridViewCell.ReadOnly = false;
        }

        // The cell is checked only when the formula is in the current selection, even if the cell
        // has just been made read-only.
        dataGridViewCell.Value = currentSelected?.Contains(optionalForumla) ?? false;
      }// end_foreach
    }// end_method

    /// <summary>
    /// Runs when a check box is clicked. The cell is still in edit mode at this point, so the new
    /// state is read from EditedFormattedValue rather than Value. A diagram-row click is copied to
    /// every row below it. A block-row click is copied down to the next block row. A method-row
    /// click only triggers UpdateGrid.
    /// </summary>
    private void HandleCheckBoxClick(DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0) { return; }
      if (e.ColumnIndex < 0) { return; }

      DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
      if (dataGridViewRow == null) { return; }

      DataGridViewCheckBoxCell dataGridViewCheckBoxCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
      if (dataGridViewCheckBoxCell == null) { return; }

      // EditedFormattedValue holds the state after the click, which Value does not yet have.
      bool value = (bool)dataGridViewCheckBoxCell.EditedFormattedValue;

      // Turning harmonic analysis on must be confirmed first. If the user cancels, the edit is
      // undone and false is passed down, so no child row gets harmonics switched on.
      if (value == true &&
          e.ColumnIndex == colHarmonicAnlysis.Index)
      {
        string additionalMessage = string.Format(Resources.IDS_HARMONICS_ENABLED_MESSAGE, Environment.NewLine);
        string title = Application.ProductName;
        if (DialogResult.Cancel == PerceptionMessageBox.Show(this, additionalMessage, title, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
        {
          value = false;
          dataGridView.CancelEdit();
        }
      }

      // For a block at row 1 with the next block at row 4, the loop below sets rows 2 and 3. For
      // the diagram row the loop runs to the end of the grid.
      int rowBegin = e.RowIndex + 1;
      int rowEnd = dataGridView.Rows.Count;

      // A diagram row keeps rowEnd at the row count. A block row stops at the next block. Any
      // other row, a method row, skips the propagation.
      if (dataGridViewRow.Tag is IPWDiagram) { /* nothing */ }
      else if (dataGridViewRow.Tag is IPWBlock)
      {
        for (int i = rowBegin; i < rowEnd; i++)
        {
          if (dataGridView.Rows[i].Tag is IPWBlock)
          {
            rowEnd = i;
            break;
          }
        }
      }
      else { UpdateGrid(); return; }

      // Block rows below a diagram row also get the value here, but FillLevelRows overwrites them
      // straight after.
      for (int i = rowBegin; i < rowEnd; i++)
      {
        DataGridViewCheckBoxCell checkBoxCell = dataGridView.Rows[i].Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
        if (checkBoxCell == null) { continue; }
        // Read-only children keep their value. A parent click does not switch on a formula a
        // method cannot use, or one blocked by SetLinkedIrrelevancy.
        if (checkBoxCell.ReadOnly == true) { continue; }

        checkBoxCell.Value = value;
      }

      UpdateGrid();
    }

    /// <summary>
    /// The order matters: SetLinkedIrrelevancy changes read-only flags, and FillLevelRows reads
    /// those flags to derive the parent rows. Invalidate then repaints the icons that depend on the
    /// new state.
    /// </summary>
    private void UpdateGrid()
    {
      SetLinkedIrrelevancy();
      FillLevelRows();
      dataGridView.Invalidate();
    }

    /// <summary>
    /// Opens the harmonic analysis settings dialog for one method, listing its voltage channels
    /// followed by its current channels. The first time a method is opened, its values are copied
    /// into a new cache entry. After that the cached values are shown, so repeated edits build on
    /// each other without touching the model.
    /// </summary>
    private void SetupHarmonics(IPWMeasurementMethod measurementMethod)
    {
      if (measurementMethod == null) { return; }

      List<IPWChannel> channels = new List<IPWChannel>();
      channels.AddRange(measurementMethod.ConfigSetup.GetChannels(PWChannelType.Voltage));
      channels.AddRange(measurementMethod.ConfigSetup.GetChannels(PWChannelType.Current));

      CachedChanges cachedChanges = null;
      // The entry is added even if the dialog is then cancelled. Apply will then write back the
      // unchanged values for that method.
      if (!_cache.ContainsKey(measurementMethod))
      {
        cachedChanges = new CachedChanges();
        // Do the initial load
        cachedChanges.HarmonicsRatedFundamentalFrequency = measurementMethod.HarmonicsRatedFundamentalFrequency;
        cachedChanges.SelectedHarmonicsChannels = new List<IPWChannel>(measurementMethod.SelectedHarmonicsChannels);
        _cache.Add(measurementMethod, cachedChanges);
      }
      else
      {
        cachedChanges = _cache[measurementMethod];
      }

      // The dialog works on this copy, so cancelling leaves the cached channel list untouched.
      RangeObservableCollection<IPWChannel> newSelectedHarmonicsChannels = new RangeObservableCollection<IPWChannel>();
      newSelectedHarmonicsChannels.AddRange(cachedChanges.SelectedHarmonicsChannels);

      HarmonicAnalysisSettings harmonicAnalysisSetting = new HarmonicAnalysisSettings(channels,
                                                                                      newSelectedHarmonicsChannels,
                                                                                      cachedChanges.HarmonicsRatedFundamentalFrequency,
                                                                                      measurementMethod?.MeasurementPoint?.Identifier);
      // Only OK stores the dialog's frequency and a fresh copy of the channel selection.
      if (harmonicAnalysisSetting.ShowDialog(this) == DialogResult.OK)
      {
        cachedChanges.HarmonicsRatedFundamentalFrequency = harmonicAnalysisSetting.HarmonicsRatedFundamentalFrequency;
        cachedChanges.SelectedHarmonicsChannels = new List<IPWChannel>(newSelectedHarmonicsChannels);
      }
    }

    /// <summary>
    /// On method rows, makes the angles-to-first-voltage cell editable only while the phi/cos phi
    /// cell is checked. The state is read from EditedFormattedValue so that a box still being
    /// edited counts.
    /// </summary>
    private void SetLinkedIrrelevancy()
    {
      for (int i = 0; i < dataGridView.RowCount; ++i)
      {
        DataGridViewRow dataGridViewRow = dataGridView.Rows[i];
        if (dataGridViewRow.Tag is IPWMeasurementMethod) /* Check for IPWMeasurementMethod removes unnecessary results for previous IPWBlock */
        {
          DataGridViewCheckBoxCell cosphiCell = dataGridViewRow.Cells[colPhiAndCosPhi.Index] as DataGridViewCheckBoxCell;
          if (cosphiCell != null)
          {
            DataGridViewCheckBoxCell angleToFirstVoltageCell = dataGridViewRow.Cells[colAnglesToFirstVoltage.Index] as DataGridViewCheckBoxCell;
            if (angleToFirstVoltageCell != null)
            {
              // This assignment sets ReadOnly outright on every pass, whatever FillRow set
              // earlier.
              angleToFirstVoltageCell.ReadOnly = !(bool)cosphiCell.EditedFormattedValue;
            }
          }// end_if
        }// end_if
      }// end_for
    }// end_method

    /// <summary>
    /// Recomputes every diagram and block row from the method rows inside its span, and refreshes
    /// method row headers with the slow-rate marker. Example: rows diagram(0), block A(1), m1(2),
    /// m2(3), block B(4), m3(5). Block A covers rows 1 to 3, block B covers rows 4 to 5, and the
    /// diagram covers all six rows.
    /// </summary>
    private void FillLevelRows()
    {
      // Collected once before the loop, because the harmonics state of every method row decides
      // which groups count as slow.
      List<IPWChannelGroup> channelGroups = GetSlowSampleRateChannelGroups();

      for (int rowBegin = 0; rowBegin < dataGridView.RowCount; ++rowBegin)
      {
        DataGridViewRow dataGridViewRow = dataGridView.Rows[rowBegin];
        // The diagram row keeps this default span, which reaches to the end of the grid.
        int rowEnd = dataGridView.RowCount;

        if (dataGridViewRow.Tag is IPWDiagram) { /* nothing */ }
        else if (dataGridViewRow.Tag is IPWBlock)
        {
          for (int i = rowBegin + 1; i < dataGridView.RowCount; ++i)
          {
            if (dataGridView.Rows[i].Tag is IPWBlock)
            {
              rowEnd = i; break;
            }
          }
        }
        else if (dataGridViewRow.Tag is IPWMeasurementMethod)
        {
          IPWMeasurementMethod measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
          IPWMeasurementPoint measurementPoint = measurementMethod?.MeasurementPoint;
          // A method without a measurement point keeps its old header text.
          if (measurementPoint == null) { continue; }

          // The header is rebuilt from the point name each time, so the suffix does not stack up
          // over repeated updates.
          string slowRateString = PartOfSlowSampleRateChannelGroups(channelGroups, measurementMethod) ? " (" + Resources.IDS_SLOWRATE + ")" : string.Empty;
          dataGridViewRow.HeaderCell.Value = measurementPoint.Name + slowRateString;
          continue;
        }

        // Only diagram and block rows get here. The span includes the row itself, but the helpers
        // only look at method rows.
        foreach (DataGridViewCell cell in dataGridViewRow.Cells)
        {
          if (!(cell is DataGridViewCheckBoxCell cellAsCheckBox)) { continue; }

          // A parent box takes the state of the first editable method row in its span. It is
          // read-only when no method row in the span can edit that formula.
          cellAsCheckBox.Value = ContainsCheckedItem(cellAsCheckBox.OwningColumn, rowBegin, rowEnd);
          cellAsCheckBox.ReadOnly = !ContainsValidItem(cellAsCheckBox.OwningColumn, rowBegin, rowEnd);
        }// end_foreach
      }// end_for
    }// end_method

    /// <summary>
    /// Collects the distinct channel groups used by method rows that have harmonic analysis checked
    /// and editable. Rows whose setup has no channel list add nothing.
    /// </summary>
    private List<IPWChannelGroup> GetSlowSampleRateChannelGroups()
    {
      List<IPWChannelGroup> result = new List<IPWChannelGroup>();
      for (int rowBegin = 0; rowBegin < dataGridView.RowCount; ++rowBegin)
      {
        DataGridViewRow dataGridViewRow = dataGridView.Rows[rowBegin];
        if (dataGridViewRow.Tag is IPWMeasurementMethod)
        {
          DataGridViewCheckBoxCell cell = dataGridViewRow.Cells[colHarmonicAnlysis.Index] as DataGridViewCheckBoxCell;
          if (cell != null && (bool)cell.EditedFormattedValue && cell.ReadOnly == false)
          {
            IReadOnlyList<IPWChannel> channels = (dataGridViewRow.Tag as IPWMeasurementMethod)?.ConfigSetup?.ConfigSetupInfo?.Channels;
            if (channels != null)
            {
              foreach (IPWChannel ipwChannel in channels)
              {
                IPWChannelGroup channelGroup = ipwChannel?.ChannelGroup;
                if (channelGroup != null && !result.Contains(channelGroup))
                  result.Add(channelGroup);
              }
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// True when any channel of the method belongs to one of the given groups. A method without a
    /// channel list is never marked.
    /// </summary>
    private bool PartOfSlowSampleRateChannelGroups(List<IPWChannelGroup> slowSampleRateGroups, IPWMeasurementMethod measurementMethod)
    {
      IReadOnlyList<IPWChannel> channels = measurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
      if (channels == null)
        return false;

      foreach (IPWChannel ipwChannel in channels)
      {
        IPWChannelGroup channelGroup = ipwChannel?.ChannelGroup;
        if (channelGroup != null && slowSampleRateGroups.Contains(channelGroup))
          return true;
      }

      return false;
    }

    /// <summary>
    /// True if any method row in [startIndex, endIndex) has an editable cell in the column;
    /// non-method rows are ignored.
    /// </summary>
    private bool ContainsValidItem(DataGridViewColumn column, int startIndex, int endIndex)
    {
      for (int i = startIndex; i < endIndex; ++i)
      {
        DataGridViewRow row = dataGridView.Rows[i];
        if (row.Tag is IPWMeasurementMethod)
        {
          DataGridViewCheckBoxCell cell = row.Cells[column.Index] as DataGridViewCheckBoxCell;
          if (cell != null && cell.ReadOnly == false)
            return true;
        }
      }// end_foreach
      return false;
    }

    /// <summary>
    /// Gives the checked state of the first editable method cell in [startIndex, endIndex), not an
    /// any-or-all combination. Example: m1 read-only and m2 editable and unchecked gives false,
    /// even if a later row is checked.
    /// </summary>
    private bool ContainsCheckedItem(DataGridViewColumn column, int startIndex, int endIndex)
    {
      for (int i = startIndex; i < endIndex; ++i)
      {
        DataGridViewRow row = dataGridView.Rows[i];
        if (row.Tag is IPWMeasurementMethod)
        {
          DataGridViewCheckBoxCell cell = row.Cells[column.Index] as DataGridViewCheckBoxCell;
          if (cell != null && cell.ReadOnly == false)
            return (bool)cell.EditedFormattedValue;
        }
      }// end_foreach
      return false;
    }

    /// <summary>
    /// Draws each cell into a bitmap the size of the cell, working at cell-local coordinates from
    /// (0,0). It copies that bitmap onto the grid only if a paint method set Handled. Otherwise the
    /// grid paints the cell itself.
    /// </summary>
    private void OnCellPainting(DataGridViewCellPaintingEventArgs e)
    {
      try
      {
        using (Bitmap memoryImage = new Bitmap(e.CellBounds.Width, e.CellBounds.Height))
        using (Graphics memoryGraphics = Graphics.FromImage(memoryImage))
        {
          if (e.RowIndex == -1) // Column Header
          {
            if (e.ColumnIndex == -1) // Source cell
            {
              PaintSourceCell(e, memoryGraphics);
            }
            else
            {
              PaintColumnHeader(e, memoryGraphics);
            }
          }
          else
          {
            if (e.ColumnIndex == -1) // Row Header
            {
              PaintRowHeader(e, memoryGraphics);
            }
            else
            {
              PaintCell(e, memoryGraphics);
            }// end_if
          }// end_if

          // Every branch currently sets Handled, either directly or through PaintImageInCell, so
          // the default painting is replaced.
          if (e.Handled == true)
          {
            e.Graphics.DrawImage(memoryImage, e.CellBounds, 0, 0, e.CellBounds.Width, e.CellBounds.Height, GraphicsUnit.Pixel);
          }
        }
      }
      catch (Exception ex)
      {
        // A drawing error is reported through percLib32 and the whole control is invalidated so it
        // gets redrawn, instead of the error leaving the paint handler.
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        Invalidate(true);
      }
    }

    /// <summary>
    /// A left click can do two things: toggle the expand icon in a row header, and open the
    /// harmonics setup for a method row's harmonics button. The two hit tests are checked
    /// independently.
    /// </summary>
    private void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left) { return; }

      // The wait cursor covers the row visibility changes, which can touch many rows in a large
      // diagram.
      if (MouseInRowHeaderExpand(e))
      {
        Cursor = Cursors.WaitCursor;
        DataGridViewRow row = dataGridView.Rows[e.RowIndex];
        bool isExpanded = IsRowExpanded(row);
        SetRowExpanded(row, !isExpanded);
        Cursor = Cursors.Default;
      }

      if (MouseInHASetupRectangle(e, out IPWMeasurementMethod measurementMethod))
        SetupHarmonics(measurementMethod);
    }

    /// <summary>
    /// Hit-tests the setup button drawn in a checked harmonics cell of a method row. e.Location is
    /// relative to the cell, so the button rectangle is built at origin (0,0) from the cell size.
    /// Example: a 100x20 cell and a 24x16 image give a rectangle at x 74, y 2, size 24x16.
    /// </summary>
    private bool MouseInHASetupRectangle(DataGridViewCellMouseEventArgs e, out IPWMeasurementMethod measurementMethod)
    {
      measurementMethod = null;
      if (e.ColumnIndex != colHarmonicAnlysis.Index || e.RowIndex < 0)
        return false;

      DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
      if (dataGridViewRow == null)
        return false;

      measurementMethod = dataGridViewRow.Tag as IPWMeasurementMethod;
      if (measurementMethod == null)
        return false;

      DataGridViewCheckBoxCell dataGridViewCellCheckBox = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
      if (dataGridViewCellCheckBox == null)
        return false;

      if (!(bool)dataGridViewCellCheckBox.EditedFormattedValue)
        return false;

      Image image = Resources.Button_Nor_24x16;
      // This must use the same geometry as PaintHASetupImageInCell, or clicks will miss the button
      // that is drawn.
      Rectangle rectangle = GetHASetupRectangle(new Rectangle(Point.Empty, dataGridViewCellCheckBox.Size), image);
      return rectangle.Contains(e.Location);
    }

    /// <summary>
    /// A diagram row spans all rows below it, a block row spans the rows up to the next block, and
    /// a method row is never expanded. A span with no rows counts as expanded. Otherwise the
    /// visibility of the first row in the span decides.
    /// </summary>
    private bool IsRowExpanded(DataGridViewRow dataGridViewRow)
    {
      int beginRow = dataGridViewRow.Index + 1;
      int endRow = dataGridView.RowCount;

      if (dataGridViewRow.Tag is IPWDiagram) { /* nothing */ }
      else if (dataGridViewRow.Tag is IPWBlock)
      {
        for (int i = beginRow; i < endRow; ++i)
        {
          if (dataGridView.Rows[i].Tag is IPWBlock) { endRow = i; break; }
        }
      }
      else { return false; }

      return beginRow >= endRow || dataGridView.Rows[beginRow].Visible == true;
    }

    /// <summary>
    /// Shows or hides the rows in a parent's span and records the choice in _collapsedClicked.
    /// Collapsing the diagram hides every row, block rows included. Expanding it shows the block
    /// rows again, and uses the flag below to leave some blocks' method rows hidden.
    /// </summary>
    private void SetRowExpanded(DataGridViewRow dataGridViewRow, bool expand)
    {
      // The collapse record is updated before the method-row early return, but only parent rows
      // reach here from the click handler.
      if (expand) { _collapsedClicked.Remove(dataGridViewRow); }
      else { _collapsedClicked.Add(dataGridViewRow); }

      int beginRow = dataGridViewRow.Index + 1;
      int endRow = dataGridView.RowCount;
      bool dontExpandMeasurementMethods;

      if (dataGridViewRow.Tag is IPWDiagram) { /* nothing */ }
      else if (dataGridViewRow.Tag is IPWBlock)
      {
        for (int i = beginRow; i < endRow; ++i)
        {
          if (dataGridView.Rows[i].Tag is IPWBlock) { endRow = i; break; }
        }
      }
      else { return; }

      dontExpandMeasurementMethods = false;

      // While a diagram is expanding, the flag is recomputed at each block row. If it was clear,
      // it becomes whether that block is in _collapsedClicked. If it was set, it is cleared. It
      // then skips the method rows that follow.
      for (int i = beginRow; i < endRow; ++i)
      {
        DataGridViewRow row = dataGridView.Rows[i];
        if (expand && dataGridViewRow.Tag is IPWDiagram)
        {
          if (row.Tag is IPWBlock)
          {
            if (dontExpandMeasurementMethods)
            {
              dontExpandMeasurementMethods = false;
            }
            else
            {
              dontExpandMeasurementMethods = _collapsedClicked.Contains(row);
            }
          }

          if (dontExpandMeasurementMethods && row.Tag is IPWMeasurementMethod)
            continue;
        }

        // Method rows skipped above keep whatever visibility they had.
        row.Visible = expand;
      }// end_for
    }

    /// <summary>
    /// True for a row header cell, which has column index -1.
    /// </summary>
    private bool MouseInRowHeader(DataGridViewCellMouseEventArgs e)
    {
      return e.ColumnIndex == -1 && e.RowIndex >= 0;
    }

    /// <summary>
    /// True only at the top-left corner cell, where both indices are -1.
    /// </summary>
    private bool MouseInCell(DataGridViewCellMouseEventArgs e)
    {
      return e.ColumnIndex == -1 && e.RowIndex == -1;
    }

    private bool MouseInColumnHeader(DataGridViewCellMouseEventArgs e)
    {
      return e.ColumnIndex >= 0 && e.RowIndex == -1;
    }

    /// <summary>
    /// Hit-tests the expand/collapse icon using the same layout as PaintRowHeader. Method rows have
    /// no icon, so they never match.
    /// </summary>
    private bool MouseInRowHeaderExpand(DataGridViewCellMouseEventArgs e)
    {
      if (!MouseInRowHeader(e)) { return false; }

      Bitmap icon = GetLevelIcon(e.RowIndex);
      if (icon == null) { return false; }

      using (icon)
      {
        int iconSize = 13;
        Rectangle dataGridViewRowHeaderBounds = dataGridView.Rows[e.RowIndex].HeaderCell.ContentBounds;
        // The indent is level * 13 + 3 and the icon starts 10 px before it. Example: a block
        // (level 1) gives indent 16, so the icon starts at x 6. The diagram (level 0) starts at x
        // -7.
        int indent = GetRowIndent(e.RowIndex) * iconSize + 3;
        Rectangle iconBounds = new Rectangle(indent - 10, (dataGridViewRowHeaderBounds.Height - icon.Height) / 2, icon.Width, icon.Height);
        if (iconBounds.Contains(e.Location)) { return true; }
      }
      return false;
    }

    /// <summary>
    /// Repaints the harmonics cell of a method row only when its setup button is showing: editable
    /// and checked. This keeps mouse move, enter and leave from repainting unrelated cells while
    /// the button switches between its normal and hot images.
    /// </summary>
    private void CheckInvalidateCell(int rowIndex, int columnIndex)
    {
      if (rowIndex < 0) { return; }
      if (columnIndex != colHarmonicAnlysis.Index) { return; }

      DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];
      if (dataGridViewRow == null) { return; }
      if (!(dataGridViewRow.Tag is IPWMeasurementMethod)) { return; }

      DataGridViewCheckBoxCell dataGridViewCellCheckBox = dataGridViewRow.Cells[columnIndex] as DataGridViewCheckBoxCell;
      if (dataGridViewCellCheckBox == null) { return; }
      if (dataGridViewCellCheckBox.ReadOnly) { return; }
      if (!(bool)dataGridViewCellCheckBox.EditedFormattedValue) { return; }

      dataGridView.InvalidateCell(columnIndex, rowIndex);
    }

    /// <summary>
    /// Double clicks on cell content go through the same check-box handler as single clicks.
    /// </summary>
    private void HookUIControls()
    {
      dataGridView.CellContentClick += DataGridView_CellContentClick;
      dataGridView.CellContentDoubleClick += DataGridView_CellContentClick;
      dataGridView.CellPainting += DataGridView_CellPainting;
      dataGridView.CellMouseClick += DataGridView_CellMouseClick;
      dataGridView.CellMouseMove += DataGridView_CellMouseMove;
      dataGridView.CellMouseEnter += DataGridView_CellMouseEnterLeave;
      dataGridView.CellMouseLeave += DataGridView_CellMouseEnterLeave;
      dataGridView.CellMouseDown += DataGridView_CellMouseDown;
    }

    private void UnhookUIControls()
    {
      dataGridView.CellContentClick -= DataGridView_CellContentClick;
      dataGridView.CellContentDoubleClick -= DataGridView_CellContentClick;
      dataGridView.CellPainting -= DataGridView_CellPainting;
      dataGridView.CellMouseClick -= DataGridView_CellMouseClick;
      dataGridView.CellMouseMove -= DataGridView_CellMouseMove;
      dataGridView.CellMouseEnter -= DataGridView_CellMouseEnterLeave;
      dataGridView.CellMouseLeave -= DataGridView_CellMouseEnterLeave;
      dataGridView.CellMouseDown -= DataGridView_CellMouseDown;
    }

    private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      HandleCheckBoxClick(e);
    }

    private void DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      OnCellPainting(e);
    }

    private void DataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      OnCellMouseClick(e);
    }

    private void DataGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
    {
      CheckInvalidateCell(e.RowIndex, e.ColumnIndex);
    }

    private void DataGridView_CellMouseEnterLeave(object sender, DataGridViewCellEventArgs e)
    {
      CheckInvalidateCell(e.RowIndex, e.ColumnIndex);
    }

    /// <summary>
    /// Switches the grid's selection mode on left mouse down, before the grid handles the press. A
    /// row header press selects rows, a column header press selects columns, and the top-left
    /// corner press selects cells.
    /// </summary>
    private void DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left) { return; }

      if (MouseInRowHeader(e))
      {
        dataGridView.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
      }
      else if (MouseInColumnHeader(e))
      {
        dataGridView.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
      }
      else if (MouseInCell(e))
      {
        dataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
      }
    }

    /// <summary>
    /// Rebuilds the grid for a diagram. Setting RowCount to 0 clears every row, a null diagram
    /// leaves the grid empty, and UpdateGrid fills in the parent rows and headers.
    /// </summary>
    internal void SetDiagram(IPWDiagram diagram)
    {
      dataGridView.RowCount = 0;

      IReadOnlyList<IPWMeasurementPoint> measurementPoints = diagram?.SortedMeasurementPoints;
      if (measurementPoints != null)
      {
        foreach (IPWMeasurementPoint measurementPoint in measurementPoints) { AddRow(measurementPoint); }
      }

      UpdateGrid();
    }

    /// <summary>
    /// Writes the grid back to the model. Each method row's checked formulas replace its
    /// OptionalFormulas, then every cached harmonics entry is copied to its method. All of these
    /// writes are made between BeginDeferDeploy and EndDeferDeploy.
    /// </summary>
    internal void Apply()
    {
      Deployer.Instance.BeginDeferDeploy();

      foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
      {
        if (!(dataGridViewRow.Tag is IPWMeasurementMethod measurementMethod)) { continue; }

        List<PWOptionalFormulas> selectedFormulas = new List<PWOptionalFormulas>();
        foreach (DataGridViewColumn dataGridViewColumn in dataGridView.Columns)
        {
          if (!(dataGridViewColumn is DataGridViewCheckBoxColumn optionalAnalysisColumn)) { continue; }
          if (!(dataGridViewRow.Cells[optionalAnalysisColumn.Index] is DataGridViewCheckBoxCell dataGridViewCell)) { continue; }
          // A cell whose Value has never been set to a bool is skipped. That includes cells in
          // rows that FillRow never filled.
          if (!(dataGridViewCell.Value is bool)) { continue; }
          if ((bool)dataGridViewCell.EditedFormattedValue == false) { continue; }

          selectedFormulas.Add((PWOptionalFormulas)optionalAnalysisColumn.Tag);
        }// end_foreach
        // SyncRange is given the full list of checked formulas for the row, so an empty list is
        // passed when nothing is checked.
        measurementMethod.OptionalFormulas.SyncRange(selectedFormulas);
      }// end_foreach

      // The cache covers every method whose setup dialog was opened, including cancelled ones, and
      // it is not emptied afterwards.
      foreach (KeyValuePair<IPWMeasurementMethod, CachedChanges> kvp in _cache)
      {
        IPWMeasurementMethod measurementMethod = kvp.Key;
        CachedChanges cachedChanges = kvp.Value;

        measurementMethod.HarmonicsRatedFundamentalFrequency = cachedChanges.HarmonicsRatedFundamentalFrequency;
        measurementMethod.SelectedHarmonicsChannels.SyncRange(cachedChanges.SelectedHarmonicsChannels);
      }

      Deployer.Instance.EndDeferDeploy(true);
    }

    /// <summary>
    /// The lazily created pen is used for the outline of every custom-painted cell.
    /// </summary>
    private Pen BorderPen
    {
      get
      {
        if (_borderPen == null)
        {
          _borderPen = new Pen(dataGridView.GridColor);
        }
        return _borderPen ?? Pens.Gray;
      }
    }

    /// <summary>
    /// The caller disposes the returned brush, which is why every use is wrapped in a using block.
    /// </summary>
    private Brush GetColumnHeaderBackBrush(DataGridViewCellPaintingEventArgs e)
    {
      return new SolidBrush(GetColumnHeaderBackColor(e));
    }

    private Color GetColumnHeaderBackColor(DataGridViewCellPaintingEventArgs e)
    {
      if ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
        return e.CellStyle.BackColor;

      return e.CellStyle.SelectionBackColor;
    }

    private Color GetColumnHeaderForeColor(DataGridViewCellPaintingEventArgs e)
    {
      if ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
        return e.CellStyle.ForeColor;

      return e.CellStyle.SelectionForeColor;
    }

    private Brush GetRowHeaderBackBrush(DataGridViewCellPaintingEventArgs e)
    {
      return new SolidBrush(GetRowHeaderBackColor(e));
    }

    private Color GetRowHeaderBackColor(DataGridViewCellPaintingEventArgs e)
    {
      if ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
        return e.CellStyle.BackColor;

      return e.CellStyle.SelectionBackColor;
    }

    private Color GetRowHeaderForeColor(DataGridViewCellPaintingEventArgs e)
    {
      if ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
        return e.CellStyle.ForeColor;

      return e.CellStyle.SelectionForeColor;
    }

    private Brush GetCellBackBrush(DataGridViewCellPaintingEventArgs e)
    {
      return new SolidBrush(GetCellBackColor(e));
    }

    private Color GetCellBackColor(DataGridViewCellPaintingEventArgs e)
    {
      if ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
        return e.CellStyle.BackColor;

      return e.CellStyle.SelectionBackColor;
    }

    /// <summary>
    /// Read-only cells get the system gray text colour. Editable cells use their own fore colour,
    /// or the row's default when it is empty.
    /// </summary>
    private Color GetCellForeColor(DataGridViewCell cell)
    {
      if (cell.ReadOnly == false)
      {
        if (cell.Style.ForeColor.IsEmpty == true)
        {
          return cell.DataGridView.Rows[cell.RowIndex].DefaultCellStyle.ForeColor;
        }
        return cell.Style.ForeColor;
      }
      return SystemColors.GrayText;
    }

    /// <summary>
    /// Fills the top-left corner cell with a vertical navy-to-blue gradient and a border. It then
    /// draws the corner caption in white on a separate transparent bitmap and lays that over the
    /// cell.
    /// </summary>
    private void PaintSourceCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
    {
      e.Handled = true;

      Rectangle paintingRectangle = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
      // One pixel is taken off each size so the right and bottom border lines fall inside the
      // bitmap.
      Rectangle outlineRectangle = new Rectangle(0, 0, e.CellBounds.Width - 1, e.CellBounds.Height - 1);

      using (Brush headerBackGroundColorBrush = new LinearGradientBrush(e.CellBounds, ColorHelper.SELDAVIK_NAVY_BLUE, ColorHelper.SELDAVIK_MACHINE_BLUE, LinearGradientMode.Vertical))
      {
        memGraphics.FillRectangle(headerBackGroundColorBrush, paintingRectangle);
      }
      memGraphics.DrawRectangle(BorderPen, outlineRectangle);

      using (Bitmap offScreenBitmap = new Bitmap(e.CellBounds.Width, e.CellBounds.Height))
      using (Graphics offScreenGraphics = Graphics.FromImage(offScreenBitmap))
      {
        offScreenGraphics.SmoothingMode = SmoothingMode.AntiAlias;
        TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
        TextRenderer.DrawText(offScreenGraphics, Resources.IDS_OPTIONAL_ANALYSIS_GRID_TOPLEFT, e.CellStyle.Font, paintingRectangle, Color.White, Color.Transparent, flags);
        memGraphics.DrawImage(offScreenBitmap, paintingRectangle);
      }
    }

    /// <summary>
    /// Paints a column header with its background, selection colours and wrapped, centred text. The
    /// header text is trimmed and inset by 2 px on each side.
    /// </summary>
    private void PaintColumnHeader(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
    {
      e.Handled = true;

      Rectangle paintingRectangle = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
      // Starting at x -1 puts the left border line outside the bitmap, so only the top, right and
      // bottom edges are drawn. The neighbouring header supplies the left line.
      Rectangle outlineRectangle = new Rectangle(-1, 0, e.CellBounds.Width, e.CellBounds.Height - 1);

      // An index past the last column gets a plain control-coloured box with no text.
      if (e.ColumnIndex >= dataGridView.ColumnCount)
      {
        memGraphics.FillRectangle(SystemBrushes.Control, paintingRectangle);
        memGraphics.DrawRectangle(BorderPen, outlineRectangle);
        return;
      }

      using (Brush headerBackGroundColorBrush = GetColumnHeaderBackBrush(e))
      {
        memGraphics.FillRectangle(headerBackGroundColorBrush, paintingRectangle);
      }
      memGraphics.DrawRectangle(BorderPen, outlineRectangle);

      if (e.FormattedValue == null) { return; }

      paintingRectangle.Inflate(-2, 0);
      TextFormatFlags textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix |
                                        TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
      string formattedValue = e.FormattedValue.ToString().Trim();
      TextRenderer.DrawText(memGraphics, formattedValue, e.CellStyle.Font, paintingRectangle,
                            GetColumnHeaderForeColor(e), GetColumnHeaderBackColor(e), textFormatFlags);
    }

    /// <summary>
    /// Paints a row header with its expand icon and name, indented by tree level. The top edge sits
    /// at y -1 and is clipped, so the row above supplies that line.
    /// </summary>
    private void PaintRowHeader(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
    {
      e.Handled = true;

      Rectangle paintingRectangle = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
      Rectangle outlineRectangle = new Rectangle(0, -1, e.CellBounds.Width - 1, e.CellBounds.Height);

      using (Brush backGroundBrush = GetRowHeaderBackBrush(e))
      {
        memGraphics.FillRectangle(backGroundBrush, paintingRectangle);
      }
      memGraphics.DrawRectangle(BorderPen, outlineRectangle);

      int iconSize = 13;
      if (e.RowIndex >= dataGridView.RowCount) { return; }

      // The text starts half an icon width after the indent. Example: a block row with a 32 px
      // wide icon starts its text at 16 + 16 = 32.
      int indent = GetRowIndent(e.RowIndex) * iconSize + 3;
      Bitmap icon = GetLevelIcon(e.RowIndex);
      if (icon != null)
      {
        using (Bitmap iconToPaint = icon)
        {
          Rectangle iconRect = new Rectangle(indent - 10, (e.CellBounds.Height - iconToPaint.Height) / 2, iconToPaint.Width, iconToPaint.Height);
          memGraphics.DrawImage(iconToPaint, iconRect);
          indent += iconToPaint.Width / 2;
        }
      }

      if (e.FormattedValue == null) { return; }

      var left = indent;
      var paintingRect = new Rectangle(left, paintingRectangle.Top, paintingRectangle.Width - left, paintingRectangle.Height);
      TextFormatFlags textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
      string text = e.FormattedValue.ToString().Trim();
      TextRenderer.DrawText(memGraphics, text, e.CellStyle.Font, paintingRect, GetRowHeaderForeColor(e), GetRowHeaderBackColor(e), textFormatFlags);
    }

    /// <summary>
    /// Gives the collapsed or expanded icon for diagram and block rows, and null for method rows.
    /// The result is disposed by its callers after use.
    /// </summary>
    private Bitmap GetLevelIcon(int rowIndex)
    {
      if (rowIndex < 0) { return null; }
      if (rowIndex > dataGridView.RowCount) { return null; }

      DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];
      if (dataGridViewRow.Tag is IPWMeasurementMethod) { return null; }

      if (!IsRowExpanded(dataGridViewRow))
      {
        return Resources.Collapsed_32x32;
      }

      return Resources.Expanded_32x32;
    }

    /// <summary>
    /// Gives the tree depth used for indenting: 2 for method rows, 1 for block rows, and 0 for the
    /// diagram row or an index outside the grid.
    /// </summary>
    private int GetRowIndent(int rowIndex)
    {
      if (rowIndex >= 0 && rowIndex < dataGridView.RowCount)
      {
        DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];

        if (dataGridViewRow.Tag is IPWMeasurementMethod) { return 2; }
        if (dataGridViewRow.Tag is IPWBlock) { return 1; }
      }

      return 0;
    }

    /// <summary>
    /// Chooses a cell's image: the gray not-available image for read-only cells, the set image for
    /// checked cells and the not-set image otherwise. A checked harmonics cell of a method row also
    /// gets the setup button.
    /// </summary>
    private void PaintCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
    {
      if (e.ColumnIndex >= dataGridView.ColumnCount) { PaintImageInCell(e, memGraphics, Resources.SPREADSHEET_MISC_NA_GRAY); return; }

      DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
      DataGridViewCheckBoxCell dataGridViewCell = dataGridViewRow.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
      if (dataGridViewCell == null || dataGridViewRow.Tag == null)
      {
        if (dataGridViewCell.ReadOnly != true)
          dataGridViewCell.ReadOnly = true;

        PaintImageInCell(e, memGraphics, Resources.SPREADSHEET_MISC_NA_GRAY);
        return;
      }

      bool readOnly = dataGridViewCell.ReadOnly;
      // FormattedValue reflects the edited state, so a box that is still being edited is drawn
      // with its new value.
      bool cellEditedValue = (bool)e.FormattedValue;

      if (readOnly) { PaintImageInCell(e, memGraphics, Resources.SPREADSHEET_MISC_NA_GRAY); }
      else if (cellEditedValue)
      {
        PaintImageInCell(e, memGraphics, Resources.SPREADSHEET_MISC_SET);

        if (e.ColumnIndex == colHarmonicAnlysis.Index && dataGridViewRow.Tag is IPWMeasurementMethod)
          PaintHASetupImageInCell(e, memGraphics);
      }
      else { PaintImageInCell(e, memGraphics, Resources.SPREADSHEET_MISC_NOTSET); }
    }

    /// <summary>
    /// Draws an image in the top-right corner, inset by 3 px.
    /// </summary>
    private void PaintInfoImageInCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics, Image image)
    {
      memGraphics.DrawImage(image, new Rectangle(e.CellBounds.Width - image.Width - 3, 3, image.Width, image.Height));
    }

    /// <summary>
    /// Draws the harmonics setup button and switches to the hot image while the cursor is over it.
    /// CheckInvalidateCell causes the repaint on mouse move, enter and leave.
    /// </summary>
    private void PaintHASetupImageInCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics)
    {
      Image image = Resources.Button_Nor_24x16;
      Rectangle rectangle = GetHASetupRectangle(e.CellBounds, image);

      Rectangle screenRectangle = rectangle;
      // The cell-local rectangle is shifted by the clip bounds' location and converted to screen
      // coordinates, so it can be compared with Cursor.Position.
      screenRectangle.Offset(e.ClipBounds.Location);
      // Correct mouse Location
      if (RectangleToScreen(screenRectangle).Contains(Cursor.Position))
        image = Resources.Button_Hot_24x16;

      memGraphics.DrawImage(image, rectangle);
    }

    /// <summary>
    /// Places the image 2 px from the right edge and centres it vertically. Only the width and
    /// height of cellBounds are used, so the result is relative to the cell.
    /// </summary>
    private Rectangle GetHASetupRectangle(Rectangle cellBounds, Image image)
    {
      return new Rectangle(cellBounds.Width - image.Width - 2, (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
    }

    /// <summary>
    /// Fills the cell background, draws the border and centres the image. It also sets Handled, so
    /// the bitmap is copied onto the grid.
    /// </summary>
    private void PaintImageInCell(DataGridViewCellPaintingEventArgs e, Graphics memGraphics, Image image)
    {
      e.Handled = true;
      Rectangle paintingRectangle = new Rectangle(0, 0, e.CellBounds.Width, e.CellBounds.Height);
      Rectangle outlineRectangle = paintingRectangle;
      // Moving the full-size outline up and left by 1 px clips its left and top edges. Each cell
      // therefore draws only its right and bottom lines, and its neighbours supply the rest.
      outlineRectangle.Offset(-1, -1);

      var dataGridViewCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

      using (Brush backGroundBrush = GetCellBackBrush(e))
      {
        memGraphics.FillRectangle(backGroundBrush, paintingRectangle);
      }
      memGraphics.DrawRectangle(BorderPen, outlineRectangle);

      memGraphics.DrawImage(image, new Rectangle((e.CellBounds.Width - image.Width) / 2, (e.CellBounds.Height - image.Height) / 2, image.Width, image.Height));
    }

    /// <summary>
    /// Pending harmonics settings for one method, edited by the setup dialog and written back only
    /// in Apply.
    /// </summary>
    private class CachedChanges
    {
      public List<IPWChannel> SelectedHarmonicsChannels { get; set; }

      public double HarmonicsRatedFundamentalFrequency { get; set; }
    }
  }
}
