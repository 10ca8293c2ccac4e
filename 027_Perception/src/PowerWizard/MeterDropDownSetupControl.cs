/*
 * Shows and edits an IPWMeterSetup in a WinForms drop-down panel: meter style, column count, a
 * show-all flag and an optional linked display. The constructor fills the style combo and copies
 * the current setup values into the controls. InitSettings later re-attaches the change handlers,
 * refreshes every control and rebuilds the display list. From then on, each handler writes the
 * user's change straight back into the shared _setup object. The GetAvailableDataProviders
 * override supplies the base class with a de-duplicated provider list drawn from three sources.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Core.Extensions;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static Perception.PowerWizard.Properties.Resources;

namespace Perception.PowerWizard
{
    internal class MeterDropDownSetupControl : DataProviderDropDownSetupControl
    {
        private System.Windows.Forms.Panel pnlTraces;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllMeters;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;
        private Panel pnlStyle;
        private ComboBox cmbMeterStyle;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllStyle;
        private NumericUpDown nudColumns;
        private Label lblColumns;
        private CheckBox cbShowAll;
        private Panel pnlLink;
        private Label lblLink;
        private ComboBox cmbDisplays;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllLink;

        /// <summary>
        /// The setup object every change handler writes into; the control edits it in place rather
        /// than keeping a copy.
        /// </summary>
        private IPWMeterSetup _setup;
        private readonly IPWDataSourceManager _dataSourceManager;

        /// <summary>
        /// showLink only toggles the visibility of the link panel. The display combo is filled
        /// later, in InitSettings, not here.
        /// </summary>
        public MeterDropDownSetupControl(
            IPWMeterSetup powerWizardMeterSetup, IPWDataProvidersSource dataProvidersSource, bool showLink,
            IPWDataSourceManager dataSourceManager)
            : base(powerWizardMeterSetup?.DataProvidersSetup, dataProvidersSource)
        {
            InitializeComponent();
            _setup = powerWizardMeterSetup;
            _dataSourceManager = dataSourceManager;

            toolTip.SetToolTip(tllStyle, IDS_TOOLTIP_METER_STYLE);
            toolTip.SetToolTip(cmbMeterStyle, IDS_TOOLTIP_METER_STYLE);
            toolTip.SetToolTip(tllMeters, IDS_TOOLTIP_METER_TRACES);
            cmbMeterStyle.Items.Add(
                new ComboBoxMeterStyleFormatter(PWMeterStyles.Large, IDS_LARGE_METER));
            cmbMeterStyle.Items.Add(new ComboBoxMeterStyleFormatter(PWMeterStyles.Small, IDS_SMALL_METER));
            // Runs after both style items are added, because selection searches the combo's
            // existing items.
            SetSelectedMeterStyleUI(_setup.MeterStyle);

            toolTip.SetToolTip(lblColumns, IDS_TOOLTIP_METER_COLUMNS);
            toolTip.SetToolTip(nudColumns, IDS_TOOLTIP_METER_COLUMNS);
            SetNumberOfColumnsUI(_setup.NumberOfColumns);

            toolTip.SetToolTip(cbShowAll, IDS_TOOLTIP_METER_SHOW_ALL);
            SetShowAllUI(_setup.ShowAll);

            toolTip.SetToolTip(tllLink, IDS_TOOLTIP_LINK);
            toolTip.SetToolTip(cmbDisplays, IDS_TOOLTIP_LINK);
            pnlLink.Visible = showLink;
        }

        protected override void InitSettings()
        {
            base.InitSettings();
            // Unhooking first keeps the handlers from being attached twice when InitSettings runs
            // more than once; removing a handler that is not attached does nothing.
            UnhookUIControls();
            HookUIControls();
            // These run with the handlers attached. ValueChanged and CheckedChanged fire only if
            // the control's value actually changes, and then write the same value back into
            // _setup. SelectionChangeCommitted does not fire for programmatic selection.
            SetSelectedMeterStyleUI(_setup.MeterStyle);
            SetShowAllUI(_setup.ShowAll);
            SetNumberOfColumnsUI(_setup.NumberOfColumns);
            // The display list must be rebuilt before SetLinkedDisplayUI, which searches its items
            // by text.
            FillTimeDisplaysComboUI();
            SetLinkedDisplayUI(_setup.LinkedDisplayName);
        }

        protected override void HookUIControls()
        {
            base.HookUIControls();
            cmbMeterStyle.SelectionChangeCommitted +=
                cmbMeterStyle_SelectionChangeCommitted;
            nudColumns.ValueChanged += nudColumns_ValueChanged;
            cbShowAll.CheckedChanged += cbShowAll_CheckedChanged;
            cmbDisplays.SelectionChangeCommitted +=
                cmbDisplays_SelectionChangeCommitted;
        }

        protected override void UnhookUIControls()
        {
            base.UnhookUIControls();
            cmbMeterStyle.SelectionChangeCommitted -=
                cmbMeterStyle_SelectionChangeCommitted;
            nudColumns.ValueChanged -= nudColumns_ValueChanged;
            cbShowAll.CheckedChanged -= cbShowAll_CheckedChanged;
            cmbDisplays.SelectionChangeCommitted -=
                cmbDisplays_SelectionChangeCommitted;
        }

        /// <summary>
        /// Merges three sources in order (async providers, selected signal providers,
        /// calculated-async named sources), adding each provider only if no equal one is already
        /// present. A null source yields null rather than an empty list.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource == null)
            {
                return null;
            }

            List<IPWDataProvider> finalDataProviders = new List<IPWDataProvider>();

            IReadOnlyList<IPWDataProvider> asyncDataProviders =
                dataProvidersSource?.AvailableAsyncDataProviders;
            if (asyncDataProviders != null && asyncDataProviders.Count > 0)
            {
                foreach (IPWDataProvider dataProvider in asyncDataProviders)
                {
                    // Enumerable.Contains with a comparer scans the whole list, so each addition
                    // costs one pass over the providers gathered so far.
                    if (!finalDataProviders.Contains(dataProvider, new DataProviderComparor()))
                    {
                        finalDataProviders.Add(dataProvider);
                    }
                }
            }

            // Harmonics Results & Summary, Phasor Result
            IReadOnlyList<IPWDataProvider> dataProviders =
                dataProvidersSource?.AvailableSignalDataProviders;
            if (dataProviders != null)
            {
                foreach (IPWDataProvider dataProvider in dataProviders)
                {
                    if (dataProvider == null)
                    {
                        continue;
                    }

                    // Only voltage or current harmonic analysis and the U-to-I phasor angle
                    // signals are taken from the signal providers; every other signal type is
                    // skipped.
                    if (dataProvider.SignalType == PWSignalType.Voltage_HarmonicAnalysis ||
                        dataProvider.SignalType == PWSignalType.Current_HarmonicAnalysis ||
                        dataProvider.SignalType == PWSignalType.PhasorAngleUtoI)
                    {
                        if (!finalDataProviders.Contains(dataProvider, new DataProviderComparor()))
                        {
                            finalDataProviders.Add(dataProvider);
                        }
                    }
                }
            }

            // Named Data Sources
            IReadOnlyList<IPWDataProvider> namedDataSources = _dataSourceManager?.DataSources;
            if (namedDataSources != null)
            {
                foreach (IPWDataProvider dataProvider in namedDataSources)
                {
                    if (dataProvider == null)
                    {
                        continue;
                    }

                    // Only named sources of type Calculated_async are offered; all others are
                    // skipped.
                    if (dataProvider.DataType != PWDataType.Calculated_async)
                    {
                        continue;
                    }

                    // Unlike the earlier passes, this one uses the comparer constructed with true.
                    if (!finalDataProviders.Contains(dataProvider, new DataProviderComparor(true)))
                    {
                        finalDataProviders.Add(dataProvider);
                    }
                }
            }

            return finalDataProviders;
        }

        private void FillTimeDisplaysComboUI()
        {
            this.InvokeOnUI(() =>
            {
                cmbDisplays.Items.Dispose();
                cmbDisplays.Items.Clear();
                ReadOnlyCollection<IDisplay> sheetDisplays = new ReadOnlyCollection<IDisplay>(new List<IDisplay>());
                // If the program or its component manager is missing, or GetAllOfType throws (the
                // exception is logged), the list stays empty. The combo then holds only the
                // no-link entry.
                if (ProgramProvider.Program != null && ProgramProvider.Program.ComponentManager != null)
                {
                    try
                    {
                        sheetDisplays = ProgramProvider.Program.ComponentManager.GetAllOfType<IDisplay>();
                    }
                    catch (Exception ex)
                    {
                        Core.Diagnostics.DiagnosticsLogger.ReportException(ex);
                    }
                }

                // The entry wrapping null stands for no link. It is always at index 0, which
                // SetLinkedDisplayUI uses as its fallback.
                cmbDisplays.Items.Add(new ComboBoxDisplayFormatter(null));
                foreach (IDisplay sheetDisplay in sheetDisplays)
                {
                    // Displays that implement IPWDisplay are left out of the link choices.
                    if (!(sheetDisplay is IPWDisplay))
                    {
                        cmbDisplays.Items.Add(new ComboBoxDisplayFormatter(sheetDisplay));
                    }
                }
            });
        }

        /// <summary>
        /// Treats Small as a flag bit: the Large item is chosen only when the Small bit is clear,
        /// and any other item is chosen when all its bits are set. For example, a style with the
        /// Small bit set skips Large and matches the Small item, while a style without it selects
        /// Large at once.
        /// </summary>
        private void SetSelectedMeterStyleUI(PWMeterStyles meterStyle)
        {
            this.InvokeOnUI(() =>
            {
                foreach (ComboBoxMeterStyleFormatter formatter in cmbMeterStyle.Items)
                {
                    if (formatter.Value == PWMeterStyles.Large)
                    {
                        if ((meterStyle & PWMeterStyles.Small) == PWMeterStyles.Small)
                        {
                            continue;
                        }

                        cmbMeterStyle.SelectedItem = formatter;
                        break;
                    }

                    if ((meterStyle & formatter.Value) == formatter.Value)
                    {
                        cmbMeterStyle.SelectedItem = formatter;
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// The NumericUpDown Value setter throws ArgumentOutOfRangeException for a value outside
        /// Minimum..Maximum, and the designer sets Minimum to 1.
        /// </summary>
        private void SetNumberOfColumnsUI(int numberOfColumns)
        {
            this.InvokeOnUI(() => { nudColumns.Value = numberOfColumns; });
        }

        private void SetShowAllUI(bool showAll)
        {
            this.InvokeOnUI(() => { cbShowAll.Checked = showAll; });
        }

        /// <summary>
        /// Matches by display text using String.Compare, which is case- and culture-sensitive. If
        /// nothing matches, including when the name is not in the list, index 0 (no link) is
        /// selected.
        /// </summary>
        private void SetLinkedDisplayUI(string linkedDisplayName)
        {
            this.InvokeOnUI(() =>
            {
                int index = 0;
                for (int i = 0; i < cmbDisplays.Items.Count; i++)
                {
                    ComboBoxDisplayFormatter formatter = cmbDisplays.Items[i] as ComboBoxDisplayFormatter;
                    if (formatter != null)
                    {
                        if (String.Compare(formatter.UserFriendlyText, linkedDisplayName) == 0)
                        {
                            index = i;
                            break;
                        }
                    }
                }

                cmbDisplays.SelectedIndex = index;
            });
        }

        /// <summary>
        /// Only the Small bit is changed; every other bit of MeterStyle is kept. Choosing Small ORs
        /// the bit in, and any other choice clears it.
        /// </summary>
        private void cmbMeterStyle_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBoxMeterStyleFormatter formatter = cmbMeterStyle.SelectedItem as ComboBoxMeterStyleFormatter;
            if (formatter == null)
            {
                return;
            }

            if (formatter.Value == PWMeterStyles.Small)
            {
                _setup.MeterStyle |= PWMeterStyles.Small;
            }
            else
            {
                _setup.MeterStyle &= ~PWMeterStyles.Small;
            }
        }

        private void nudColumns_ValueChanged(object sender, EventArgs e)
        {
            // Each step of the spinner is written to the setup immediately.
            _setup.NumberOfColumns = (int)nudColumns.Value;
        }

        private void cbShowAll_CheckedChanged(object sender, EventArgs e)
        {
            _setup.ShowAll = cbShowAll.Checked;
        }

        /// <summary>
        /// The no-link entry (null Value) is stored as String.Empty, and any real display is stored
        /// by its display text. SetLinkedDisplayUI later matches on that same text.
        /// </summary>
        private void cmbDisplays_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBoxDisplayFormatter formatter = cmbDisplays.SelectedItem as ComboBoxDisplayFormatter;
            if (formatter == null)
            {
                return;
            }

            if (formatter.Value != null)
            {
                _setup.LinkedDisplayName = formatter.UserFriendlyText;
            }
            else
            {
                _setup.LinkedDisplayName = String.Empty;
            }
        }

        /// <summary>
        /// Designer layout code. nudColumns starts at 1 with a minimum of 1, and other sizes and
        /// texts come from the resource file. The SetChildIndex calls, each moving a control to
        /// index 0, leave tvDataSources (inherited from the base control) first, then pnlTraces,
        /// pnlLink and pnlStyle.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeterDropDownSetupControl));
            this.pnlTraces = new System.Windows.Forms.Panel();
            this.tllMeters = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlStyle = new System.Windows.Forms.Panel();
            this.cbShowAll = new System.Windows.Forms.CheckBox();
            this.nudColumns = new System.Windows.Forms.NumericUpDown();
            this.lblColumns = new System.Windows.Forms.Label();
            this.cmbMeterStyle = new System.Windows.Forms.ComboBox();
            this.tllStyle = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlLink = new System.Windows.Forms.Panel();
            this.lblLink = new System.Windows.Forms.Label();
            this.cmbDisplays = new System.Windows.Forms.ComboBox();
            this.tllLink = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlTraces.SuspendLayout();
            this.pnlStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumns)).BeginInit();
            this.pnlLink.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvDataSources
            // 
            this.tvDataSources.LineColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.tvDataSources, "tvDataSources");
            // 
            // pnlTraces
            // 
            resources.ApplyResources(this.pnlTraces, "pnlTraces");
            this.pnlTraces.Controls.Add(this.tllMeters);
            this.pnlTraces.Name = "pnlTraces";
            // 
            // tllMeters
            // 
            resources.ApplyResources(this.tllMeters, "tllMeters");
            this.tllMeters.Name = "tllMeters";
            // 
            // pnlStyle
            // 
            resources.ApplyResources(this.pnlStyle, "pnlStyle");
            this.pnlStyle.Controls.Add(this.cbShowAll);
            this.pnlStyle.Controls.Add(this.nudColumns);
            this.pnlStyle.Controls.Add(this.lblColumns);
            this.pnlStyle.Controls.Add(this.cmbMeterStyle);
            this.pnlStyle.Controls.Add(this.tllStyle);

            this.pnlStyle.Name = "pnlStyle";
            // 
            // cbShowAll
            // 
            resources.ApplyResources(this.cbShowAll, "cbShowAll");
            this.cbShowAll.Name = "cbShowAll";
            this.cbShowAll.UseVisualStyleBackColor = true;
            // 
            // nudColumns
            // 
            resources.ApplyResources(this.nudColumns, "nudColumns");
            this.nudColumns.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudColumns.Name = "nudColumns";
            this.nudColumns.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblColumns
            // 
            resources.ApplyResources(this.lblColumns, "lblColumns");
            this.lblColumns.Name = "lblColumns";
            // 
            // cmbMeterStyle
            // 
            resources.ApplyResources(this.cmbMeterStyle, "cmbMeterStyle");
            this.cmbMeterStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeterStyle.FormattingEnabled = true;
            this.cmbMeterStyle.Name = "cmbMeterStyle";
            // 
            // tllStyle
            // 
            resources.ApplyResources(this.tllStyle, "tllStyle");
            this.tllStyle.Name = "tllStyle";
            // 
            // pnlLink
            // 
            resources.ApplyResources(this.pnlLink, "pnlLink");
            this.pnlLink.Controls.Add(this.lblLink);
            this.pnlLink.Controls.Add(this.cmbDisplays);
            this.pnlLink.Controls.Add(this.tllLink);
            this.pnlLink.Name = "pnlLink";
            // 
            // lblLink
            // 
            resources.ApplyResources(this.lblLink, "lblLink");
            this.lblLink.Name = "lblLink";
            // 
            // cmbDisplays
            // 
            resources.ApplyResources(this.cmbDisplays, "cmbDisplays");
            this.cmbDisplays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDisplays.FormattingEnabled = true;
            this.cmbDisplays.Name = "cmbDisplays";
            // 
            // tllLink
            // 
            resources.ApplyResources(this.tllLink, "tllLink");
            this.tllLink.Name = "tllLink";
            // 
            // MeterDropDownSetupControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlTraces);
            this.Controls.Add(this.pnlLink);
            this.Controls.Add(this.pnlStyle);
            this.Name = "MeterDropDownSetupControl";
            this.Controls.SetChildIndex(this.pnlStyle, 0);
            this.Controls.SetChildIndex(this.pnlLink, 0);
            this.Controls.SetChildIndex(this.pnlTraces, 0);
            this.Controls.SetChildIndex(this.tvDataSources, 0);
            this.pnlTraces.ResumeLayout(false);
            this.pnlStyle.ResumeLayout(false);
            this.pnlStyle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumns)).EndInit();
            this.pnlLink.ResumeLayout(false);
            this.pnlLink.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
