/*
 * Extends the data-provider tree with layout (overlapped or separated) radio buttons and a
 * show-grid check box bound to a display setup, and limits the tree to signal providers of chosen
 * types. The base tree is built from the display setup's DataProvidersSetup. InitSettings lets the
 * base rebuild the tree, then loads the radio and check box states with handlers detached. The
 * handlers write each user change straight back to the display setup.
 */
using Perception.Controls.Extended_Controls;
using Perception.Controls.Interfaces;
using Perception.Controls.UserControls;
using Perception.Controls.UserControls.ChannelsInfo;
using Perception.Core.Extensions;
using Perception.Interfaces.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    class DisplayDropDownSetupControl : DataProviderDropDownSetupControl
    {
        #region Control Members

        private Panel pnlLayout;
        private Panel pnlOverlappedSeperated;
        private RadioButton rbOverlapped;
        private RadioButton rbSeparated;
        private Panel pnlAppearance;
        private TransparentLinedLabel tllAppearance;
        private CheckBox cbShowGrid;
        private TransparentLinedLabel tllLayout;
        private Panel pnlTraces;
        private TransparentLinedLabel tllTraces;
        private ToolTip toolTip;
        private IContainer components;

        /// <summary>
        /// Holds the Overlapped and ShowGrid values that the controls show and update; may be null.
        /// </summary>
        private IPWDisplaySetup _powerWizardDisplaySetup;

        #endregion
        #region Construction, Destruction, and Initialization

        public DisplayDropDownSetupControl() :
            this(null, null)
        {
        }

        /// <summary>
        /// A null display setup passes null to the base as well, so the tree stays empty and the
        /// controls write nothing.
        /// </summary>
        public DisplayDropDownSetupControl(IPWDisplaySetup powerWizardDisplaySetup, IPWDataProvidersSource dataProvidersSource) :
            base(powerWizardDisplaySetup?.DataProvidersSetup, dataProvidersSource)
        {
            InitializeComponent();

            _powerWizardDisplaySetup = powerWizardDisplaySetup;

            toolTip.SetToolTip(tllLayout, Resources.IDS_TOOLTIP_SCOPE_OVERLAPPED_SEPERATED);
            toolTip.SetToolTip(rbOverlapped, Resources.IDS_TOOLTIP_SCOPE_OVERLAPPED);
            toolTip.SetToolTip(rbSeparated, Resources.IDS_TOOLTIP_SCOPE_SEPARATED);

            toolTip.SetToolTip(tllAppearance, Resources.IDS_TOOLTIP_SCOPE_APPEARANCE);
            toolTip.SetToolTip(cbShowGrid, Resources.IDS_TOOLTIP_SCOPE_GRID);

            toolTip.SetToolTip(tllTraces, Resources.IDS_TOOLTIP_SCOPE_TRACES);
        }

        protected override void InitSettings()
        {
            // The base call already runs this class's UnhookUIControls and HookUIControls
            // overrides; the second detach below makes sure assigning the control states doesn't
            // fire the setters.
            base.InitSettings();

            if (_powerWizardDisplaySetup == null)
            {
                return;
            }

            // When the setup is null, the return above leaves the handlers attached by the base
            // and the controls in their designer state.
            UnhookUIControls();

            rbOverlapped.Checked = _powerWizardDisplaySetup.Overlapped;
            rbSeparated.Checked = !_powerWizardDisplaySetup.Overlapped;

            cbShowGrid.Checked = _powerWizardDisplaySetup.ShowGrid;

            HookUIControls();
        }

        /// <summary>
        /// Both overrides chain to the base, so a single call attaches or detaches the tree handler
        /// and these control handlers together.
        /// </summary>
        protected override void HookUIControls()
        {
            base.HookUIControls();

            rbOverlapped.CheckedChanged += rbCheckedChanged;
            rbSeparated.CheckedChanged += rbCheckedChanged;

            cbShowGrid.CheckedChanged += cbShowGrid_CheckedChanged;
        }

        protected override void UnhookUIControls()
        {
            base.UnhookUIControls();

            rbOverlapped.CheckedChanged -= rbCheckedChanged;
            rbSeparated.CheckedChanged -= rbCheckedChanged;

            cbShowGrid.CheckedChanged -= cbShowGrid_CheckedChanged;
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Always returns a new list, never null, so the base always goes on to process the
        /// selected providers. Null entries and providers of any signal type outside the listed
        /// seven are dropped.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            var pwDataProviders = new List<IPWDataProvider>();

            var providers = dataProvidersSource?.AvailableSignalDataProviders;
            if (providers != null)
            {
                foreach (var dataProvider in providers)
                {
                    if (dataProvider == null)
                    {
                        continue;
                    }
                    else if (dataProvider.SignalType == PWSignalType.Voltage ||
                             dataProvider.SignalType == PWSignalType.Current ||
                             dataProvider.SignalType == PWSignalType.Voltage_Calculated ||
                             dataProvider.SignalType == PWSignalType.Current_Calculated ||
                             dataProvider.SignalType == PWSignalType.Speed ||
                             dataProvider.SignalType == PWSignalType.Torque ||
                             dataProvider.SignalType == PWSignalType.Angle)
                    {
                        pwDataProviders.Add(dataProvider);
                    }
                }
            }

            return pwDataProviders;
        }

        #endregion
        #region Event handlers

        private void cbShowGrid_CheckedChanged(object sender, EventArgs e)
        {
            if (_powerWizardDisplaySetup == null)
            {
                return;
            }

            _powerWizardDisplaySetup.ShowGrid = cbShowGrid.Checked;
        }

        /// <summary>
        /// Both radio buttons share this handler, and CheckedChanged fires for the button losing
        /// its check as well. Returning for an unchecked sender means the setup is written once per
        /// switch, with Overlapped taken from rbOverlapped.
        /// </summary>
        private void rbCheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb == null ||
                !rb.Checked)
            {
                return;
            }

            if (_powerWizardDisplaySetup == null)
            {
                return;
            }

            _powerWizardDisplaySetup.Overlapped = rbOverlapped.Checked;
        }

        #endregion

        #region  InitializeComponent

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DisplayDropDownSetupControl));
            this.pnlLayout = new System.Windows.Forms.Panel();
            this.pnlOverlappedSeperated = new System.Windows.Forms.Panel();
            this.rbOverlapped = new System.Windows.Forms.RadioButton();
            this.rbSeparated = new System.Windows.Forms.RadioButton();
            this.tllLayout = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.pnlAppearance = new System.Windows.Forms.Panel();
            this.tllAppearance = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cbShowGrid = new System.Windows.Forms.CheckBox();
            this.pnlTraces = new System.Windows.Forms.Panel();
            this.tllTraces = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlLayout.SuspendLayout();
            this.pnlOverlappedSeperated.SuspendLayout();
            this.pnlAppearance.SuspendLayout();
            this.pnlTraces.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvDataSources
            // 
            this.tvDataSources.LineColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.tvDataSources, "tvDataSources");
            // 
            // pnlLayout
            // 
            resources.ApplyResources(this.pnlLayout, "pnlLayout");
            this.pnlLayout.Controls.Add(this.pnlOverlappedSeperated);
            this.pnlLayout.Controls.Add(this.tllLayout);
            this.pnlLayout.Name = "pnlLayout";
            // 
            // pnlOverlappedSeperated
            // 
            resources.ApplyResources(this.pnlOverlappedSeperated, "pnlOverlappedSeperated");
            this.pnlOverlappedSeperated.BackColor = System.Drawing.Color.Transparent;
            this.pnlOverlappedSeperated.Controls.Add(this.rbOverlapped);
            this.pnlOverlappedSeperated.Controls.Add(this.rbSeparated);
            this.pnlOverlappedSeperated.Name = "pnlOverlappedSeperated";
            // 
            // rbOverlapped
            // 
            resources.ApplyResources(this.rbOverlapped, "rbOverlapped");
            this.rbOverlapped.Name = "rbOverlapped";
            this.rbOverlapped.TabStop = true;
            this.rbOverlapped.UseVisualStyleBackColor = true;
            // 
            // rbSeparated
            // 
            resources.ApplyResources(this.rbSeparated, "rbSeparated");
            this.rbSeparated.Name = "rbSeparated";
            this.rbSeparated.TabStop = true;
            this.rbSeparated.UseVisualStyleBackColor = true;
            // 
            // tllLayout
            // 
            resources.ApplyResources(this.tllLayout, "tllLayout");
            this.tllLayout.Name = "tllLayout";
            // 
            // pnlAppearance
            // 
            resources.ApplyResources(this.pnlAppearance, "pnlAppearance");
            this.pnlAppearance.Controls.Add(this.tllAppearance);
            this.pnlAppearance.Controls.Add(this.cbShowGrid);
            this.pnlAppearance.Name = "pnlAppearance";
            // 
            // tllAppearance
            // 
            resources.ApplyResources(this.tllAppearance, "tllAppearance");
            this.tllAppearance.Name = "tllAppearance";
            // 
            // cbShowGrid
            // 
            resources.ApplyResources(this.cbShowGrid, "cbShowGrid");
            this.cbShowGrid.Name = "cbShowGrid";
            this.cbShowGrid.UseVisualStyleBackColor = true;
            // 
            // pnlTraces
            // 
            resources.ApplyResources(this.pnlTraces, "pnlTraces");
            this.pnlTraces.Controls.Add(this.tllTraces);
            this.pnlTraces.Name = "pnlTraces";
            // 
            // tllTraces
            // 
            resources.ApplyResources(this.tllTraces, "tllTraces");
            this.tllTraces.Name = "tllTraces";
            // 
            // DisplayDropDownSetupControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlTraces);
            this.Controls.Add(this.pnlAppearance);
            this.Controls.Add(this.pnlLayout);
            this.Name = "DisplayDropDownSetupControl";
            this.Controls.SetChildIndex(this.pnlLayout, 0);
            this.Controls.SetChildIndex(this.pnlAppearance, 0);
            this.Controls.SetChildIndex(this.pnlTraces, 0);
            this.Controls.SetChildIndex(this.tvDataSources, 0);
            this.pnlLayout.ResumeLayout(false);
            this.pnlOverlappedSeperated.ResumeLayout(false);
            this.pnlOverlappedSeperated.PerformLayout();
            this.pnlAppearance.ResumeLayout(false);
            this.pnlAppearance.PerformLayout();
            this.pnlTraces.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
