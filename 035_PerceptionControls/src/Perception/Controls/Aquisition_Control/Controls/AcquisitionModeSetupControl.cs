/*
 * Lays out caption and field rows in a two-column table and binds them to the one selected
 * IAcquisitionModeSetup. Field edits go through Edit, which changes the mode and calls Apply. The
 * mode's PropertyChanged redraws the fields through ShowMode. m_Updating stops a redraw or a list
 * rebuild from being taken for a user edit and written back.
 */
namespace Perception.Controls.Aquisition_Control.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.ILO.Engine.Interfaces;

    /// <summary>
    /// Chooses the recording mode and its values: the mode list (the setups handed to
    /// SetupControl; the one matching the engine's setup is selected), the recording length,
    /// pre- and post-trigger times, and the cycle settings (use cycles, their number and the cycle
    /// source) where the mode has them. Each edit is written into the mode, which is then applied
    /// to the engine's setup. The control owns the modes it is given and disposes them.
    /// </summary>
    public class AcquisitionModeSetupControl : UserControl
    {
        /// <summary>
        /// The cycle source list; the modes fill it from their available cycle providers.
        /// </summary>
        public readonly ComboBox cmbCycleSource = new ComboBox();

        private readonly ComboBox m_Mode = new ComboBox();
        private readonly NumericUpDown m_Length = NewSecondsBox();
        private readonly NumericUpDown m_PreTrigger = NewSecondsBox();
        private readonly NumericUpDown m_PostTrigger = NewSecondsBox();
        private readonly CheckBox m_UseCycles = new CheckBox();
        private readonly NumericUpDown m_CycleCount = new NumericUpDown();
        private readonly TableLayoutPanel m_Table = new TableLayoutPanel();
        /// <summary>
        /// Maps each field to its caption so ShowRow can hide or show both together.
        /// </summary>
        private readonly Dictionary<Control, Label> m_Labels = new Dictionary<Control, Label>();
        /// <summary>
        /// Holds the modes from the last SetupControl call; the control disposes them when they are
        /// replaced or when it is disposed itself.
        /// </summary>
        private List<IAcquisitionModeSetup> m_Modes = new List<IAcquisitionModeSetup>();
        /// <summary>
        /// The only mode whose PropertyChanged is subscribed; null when no mode is selected.
        /// </summary>
        private IAcquisitionModeSetup m_Current;
        /// <summary>
        /// True while the control itself sets field values or rebuilds the mode list, so the change
        /// handlers skip Edit and Apply.
        /// </summary>
        private bool m_Updating;

        public AcquisitionModeSetupControl()
        {
            m_Mode.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbCycleSource.DropDownStyle = ComboBoxStyle.DropDownList;
            m_UseCycles.Text = "Use cycles";
            m_UseCycles.AutoSize = true;
            m_CycleCount.Minimum = 1;
            m_CycleCount.Maximum = 10000;

            m_Table.Dock = DockStyle.Fill;
            m_Table.ColumnCount = 2;
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow("Mode", m_Mode);
            AddRow("Length [s]", m_Length);
            AddRow("Pre-trigger [s]", m_PreTrigger);
            AddRow("Post-trigger [s]", m_PostTrigger);
            // The checkbox row still gets an empty label, because ShowRow looks up a label for
            // every field.
            AddRow(string.Empty, m_UseCycles);
            AddRow("Cycles", m_CycleCount);
            AddRow("Cycle source", cmbCycleSource);
            Controls.Add(m_Table);

            m_Mode.SelectedIndexChanged += Mode_SelectedIndexChanged;
            // Each field writes only its own property into the current mode and applies it.
            m_Length.ValueChanged += (s, e) => Edit(m => m.Length = (double)m_Length.Value);
            m_PreTrigger.ValueChanged += (s, e) => Edit(m => m.PreTrigger = (double)m_PreTrigger.Value);
            m_PostTrigger.ValueChanged += (s, e) => Edit(m => m.PostTrigger = (double)m_PostTrigger.Value);
            m_UseCycles.CheckedChanged += (s, e) => Edit(m => m.UseCycleSetup = m_UseCycles.Checked);
            m_CycleCount.ValueChanged += (s, e) => Edit(m => m.CycleCount = (int)m_CycleCount.Value);
            // SelectionChangeCommitted fires only on a user choice, not when ShowMode clears or
            // refills the list, so a refresh never rewrites the provider.
            cmbCycleSource.SelectionChangeCommitted += (s, e) => Edit(m => m.CycleProvider = cmbCycleSource.SelectedItem);
            ShowMode();
        }

        /// <summary>
        /// Offers these modes for the engine's setup; the modes handed before are disposed.
        /// </summary>
        public void SetupControl(IAcquisitionSetup acquisitionSetup, List<IAcquisitionModeSetup> availableModes)
        {
            // The current mode is detached before any old mode is disposed.
            SetCurrent(null);
            // Old modes absent from the new list are disposed, while those passed again survive.
            // For example, [A, B] followed by [B, C] disposes only A.
            foreach (IAcquisitionModeSetup old in m_Modes.Except(availableModes ?? new List<IAcquisitionModeSetup>()))
                old.Dispose();
            m_Modes = availableModes?.Where(m => m != null).ToList() ?? new List<IAcquisitionModeSetup>();

            m_Updating = true;
            try
            {
                // Clearing and refilling would change the selected index; m_Updating keeps that
                // from applying a mode.
                m_Mode.Items.Clear();
                foreach (IAcquisitionModeSetup mode in m_Modes)
                    m_Mode.Items.Add(mode);
                // The mode that matches the engine's setup is selected and shown but not applied
                // again; a null acquisitionSetup selects none.
                IAcquisitionModeSetup current = acquisitionSetup == null ? null : m_Modes.FirstOrDefault(m => m.MatchesCurrentSetup());
                m_Mode.SelectedItem = current;
                SetCurrent(current);
            }
            finally
            {
                m_Updating = false;
            }
            ShowMode();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SetCurrent(null);
                foreach (IAcquisitionModeSetup mode in m_Modes)
                    mode.Dispose();
                m_Modes.Clear();
            }
            base.Dispose(disposing);
        }

        private static NumericUpDown NewSecondsBox()
        {
            return new NumericUpDown { DecimalPlaces = 3, Minimum = 0, Maximum = 1000000, Increment = 0.1m };
        }

        private void AddRow(string caption, Control control)
        {
            Label label = new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left };
            control.Dock = DockStyle.Fill;
            // The row count grows first, so the new row index is RowCount - 1, and the first call
            // uses row 0.
            m_Table.RowCount++;
            m_Table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            m_Table.Controls.Add(label, 0, m_Table.RowCount - 1);
            m_Table.Controls.Add(control, 1, m_Table.RowCount - 1);
            m_Labels[control] = label;
        }

        private void SetCurrent(IAcquisitionModeSetup mode)
        {
            if (m_Current != null)
                m_Current.PropertyChanged -= Current_PropertyChanged;
            m_Current = mode;
            if (m_Current != null)
                m_Current.PropertyChanged += Current_PropertyChanged;
        }

        private void Mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_Updating)
                return;
            SetCurrent(m_Mode.SelectedItem as IAcquisitionModeSetup);
            m_Current?.Apply();
            ShowMode();
        }

        private void Current_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The mode may raise PropertyChanged from another thread. Once a handle exists the
            // redraw is queued to the UI thread; before that it runs directly.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new Action(ShowMode));
            else
                ShowMode();
        }

        private void Edit(Action<IAcquisitionModeSetup> change)
        {
            if (m_Updating || m_Current == null)
                return;
            change(m_Current);
            // Apply may raise PropertyChanged. The resulting ShowMode sets m_Updating, so the
            // redraw does not call Edit again.
            m_Current.Apply();
        }

        /// <summary>
        /// Shows the current mode's values and the fields that apply to it.
        /// </summary>
        private void ShowMode()
        {
            m_Updating = true;
            try
            {
                IAcquisitionModeSetup mode = m_Current;
                SetRow(m_Length, mode != null && mode.LengthVisible, mode?.Length);
                SetRow(m_PreTrigger, mode != null && mode.PreTriggerVisible, mode?.PreTrigger);
                SetRow(m_PostTrigger, mode != null && mode.PostTriggerVisible, mode?.PostTrigger);

                bool cycles = mode != null && mode.CycleSettingsVisible;
                ShowRow(m_UseCycles, cycles);
                ShowRow(m_CycleCount, cycles);
                ShowRow(cmbCycleSource, cycles);
                m_UseCycles.Enabled = cycles && mode.CycleSettingsAllowed;
                // Setting Checked raises CheckedChanged, which m_Updating turns into a no-op.
                m_UseCycles.Checked = cycles && mode.UseCycleSetup;
                // Count and source are editable only when cycles are allowed and switched on.
                m_CycleCount.Enabled = cmbCycleSource.Enabled = m_UseCycles.Enabled && m_UseCycles.Checked;
                if (cycles)
                {
                    // A mode count of 0 shows as 1, and 20000 as 10000.
                    m_CycleCount.Value = Math.Max(m_CycleCount.Minimum, Math.Min(m_CycleCount.Maximum, mode.CycleCount));
                    cmbCycleSource.Items.Clear();
                    foreach (object provider in mode.AvailableCycleProviders ?? new object[0])
                        cmbCycleSource.Items.Add(provider);
                    cmbCycleSource.SelectedItem = mode.CycleProvider;
                }
            }
            finally
            {
                m_Updating = false;
            }
        }

        private void SetRow(NumericUpDown box, bool visible, double? value)
        {
            ShowRow(box, visible);
            // A null or NaN value leaves the box's previous value; other values are clamped, so
            // -2.5 shows as 0 and 2000000 as 1000000. Infinity, or a value beyond decimal's range,
            // throws OverflowException at the cast.
            if (visible && value.HasValue && !double.IsNaN(value.Value))
                box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value.Value));
        }

        private void ShowRow(Control control, bool visible)
        {
            control.Visible = visible;
            // The indexer throws KeyNotFoundException for a control not added through AddRow.
            m_Labels[control].Visible = visible;
        }
    }
}
