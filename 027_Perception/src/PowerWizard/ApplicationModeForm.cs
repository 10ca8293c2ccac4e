/*
 * Shows a dialog where the user picks one application template from image buttons grouped on four
 * tabs, and converts that choice to and from a PWTemplateType value. The constructor builds the
 * controls and enables or disables the template buttons from its readWrite flag. It also wires one
 * shared double-click handler and preselects the button and tab that match the incoming template.
 * Pressing OK or double-clicking a template button sets DialogResult to OK and closes the form,
 * while Cancel or Escape closes it with Cancel. GetTemplateType then reports the choice by looking
 * only at the selected tab and the checked button on it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Keeps no state of its own apart from its controls, so the selected tab and the Checked flags
    /// of the ApplicationModeButton fields are the whole record of the user's choice.
    /// </summary>
    public class ApplicationModeForm : PerceptionForm
    {
        private const int BLOCKMARGIN = 10;

        #region Construction/Destruction

        /// <summary>
        /// readWrite decides whether the template buttons can be changed, and templateType picks
        /// the button that is checked and the tab that is shown when the dialog opens.
        /// InitializeComponent must run first because every later line uses the controls it
        /// creates.
        /// </summary>
        public ApplicationModeForm(bool readWrite, PWTemplateType templateType)
            : base()
        {
            InitializeComponent();
            // Set after InitializeComponent, so it replaces any icon that the form's resources
            // applied during setup.
            Icon = Resources.SheetIcon;
            // Double buffering, with all painting done in WM_PAINT, cuts flicker when the image
            // buttons and transparent lined labels redraw. SupportsTransparentBackColor lets the
            // form accept a transparent BackColor.
            SetStyle(
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true
                );
            // Resizing does not force a full repaint. The form has a fixed dialog border, so its
            // size comes from the resources rather than from the user.
            SetStyle(
                ControlStyles.ResizeRedraw, false);

            // With readWrite false, each listed button is disabled, so the preselected template
            // cannot be changed through it. A disabled control gets no mouse input, so the
            // double-click shortcut wired below is off for it too.
            this.radSingleBoard_Mains.Enabled = readWrite;
            this.radSingleBoard_eMachine.Enabled = readWrite;
            this.radSimpleDriveLine.Enabled = readWrite;
            this.radSimpleDriveLine_Analog_Limited.Enabled = readWrite;
            this.radSimpleDriveLine_Analog.Enabled = readWrite;
            this.radMotorGenerator_Limited.Enabled = readWrite;
            this.radMotorGenerator.Enabled = readWrite;
            this.rad6Phase_Dual3Phase_3Rec.Enabled = readWrite;
            this.rad6Phase_Dual3Phase.Enabled = readWrite;
            this.rad6Phase_Dual3Phase_Common_3Rec.Enabled = readWrite;
            this.radeAxle_DC_Powered_Single.Enabled = readWrite;
            this.radeAxle_DC_Powered_Dual_SinglePower.Enabled = readWrite;
            this.radeAxle_DC_Powered_Dual_DualPower.Enabled = readWrite;
            this.radeAxle_DC_Powered_DriveLine.Enabled = readWrite;
            this.radeAxle_Inverter_Powered_Single.Enabled = readWrite;
            this.radeAxle_Inverter_Powered_Dual.Enabled = readWrite;
            this.radeGrid_Mains_Load.Enabled = readWrite;
            this.radeGrid_Mains_Transformer_Load.Enabled = readWrite;
            this.radeGrid_DC_Inverter_Mains.Enabled = readWrite;
            this.radeGrid_ThreePhase_Mains_Load.Enabled = readWrite;
            this.radeGrid_ThreePhase_Mains_Transformer_Load.Enabled = readWrite;
            this.radeGrid_ThreePhase_Mains_Inverter_Load.Enabled = readWrite;
            this.radeGrid_ThreePhase_Generator_Load.Enabled = readWrite;
            this.radeGrid_ThreePhase_Generator_Transformer_Load.Enabled = readWrite;

            // Every template button shares one handler, so a double-click on any of them accepts
            // the dialog at once with whatever button is checked at that moment. The handler never
            // looks at which button sent the event.
            radSingleBoard_Mains.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radSingleBoard_eMachine.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radSimpleDriveLine.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radSimpleDriveLine_Analog_Limited.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radSimpleDriveLine_Analog.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radMotorGenerator_Limited.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radMotorGenerator.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            rad6Phase_Dual3Phase_3Rec.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            rad6Phase_Dual3Phase.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            rad6Phase_Dual3Phase_Common_3Rec.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radPowerWizard.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_Single.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_Dual_SinglePower.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_Dual_DualPower.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_DriveLine.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_Inverter_Powered_Single.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_Inverter_Powered_Dual.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_Mains_Load.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_Mains_Transformer_Load.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_DC_Inverter_Mains.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Mains_Load.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Mains_Transformer_Load.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Mains_Inverter_Load.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Generator_Load.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Generator_Transformer_Load.MouseDoubleClick += new MouseEventHandler(radioButton_MouseDoubleClick);
            // The handlers are detached when the form is disposed. Removing a newly built delegate
            // works because delegates for the same method and target compare equal.
            Disposed += new EventHandler(ApplicationModeForm_Disposed);
            // Runs last so that every button and tab page exists before one is checked and
            // selected. It replaces the designer's initial SelectedIndex of 0.
            SetTemplateType(templateType);
        }

        /// <summary>
        /// Raised while base.Dispose runs at the end of the Dispose override below, after
        /// components has been released.
        /// </summary>
        void ApplicationModeForm_Disposed(object sender, EventArgs e)
        {
            radSingleBoard_Mains.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radSingleBoard_eMachine.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radSimpleDriveLine.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radSimpleDriveLine_Analog_Limited.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radSimpleDriveLine_Analog.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radMotorGenerator_Limited.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radMotorGenerator.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            rad6Phase_Dual3Phase_3Rec.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            rad6Phase_Dual3Phase.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radPowerWizard.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radPowerWizard.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_Single.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_Dual_SinglePower.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_Dual_DualPower.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_DC_Powered_DriveLine.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_Inverter_Powered_Single.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeAxle_Inverter_Powered_Dual.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_Mains_Load.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_Mains_Transformer_Load.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_DC_Inverter_Mains.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Mains_Load.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Mains_Transformer_Load.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Mains_Inverter_Load.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Generator_Load.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
            radeGrid_ThreePhase_Generator_Transformer_Load.MouseDoubleClick -= new MouseEventHandler(radioButton_MouseDoubleClick);
        }

        #endregion Construction/Destruction

        #region Events

        /// <summary>
        /// btnOK is also the AcceptButton, so pressing Enter follows this same path.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            ApplySettings();
            Close();
        }

        /// <summary>
        /// Has the same effect as OK. The checked button is left as it is, and GetTemplateType
        /// reads it back later from the selected tab.
        /// </summary>
        private void radioButton_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ApplySettings();
            Close();
        }

        #endregion Events

        #region Support_Functions

        /// <summary>
        /// Only records acceptance. The chosen template is not stored here; GetTemplateType reads
        /// it from the controls.
        /// </summary>
        private void ApplySettings()
        {
            // This is the value ShowDialog returns. Close alone would yield Cancel, the same
            // result as the Cancel button, so it must be set before Close in both callers.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Maps each PWTemplateType value to one button and its tab. Basic values go to tab_Basic,
        /// the ThreePhase, MotorGenerator and SixPhase values to tab_eDrive, eAxle values to
        /// tab_eAxle, and eGrid values to tab_eGrid. Each case also selects the tab, because
        /// GetTemplateType reads only the selected tab. Every value listed here maps back to itself
        /// through GetTemplateType if the user changes nothing.
        /// </summary>
        private void SetTemplateType(PWTemplateType templateType)
        {
            switch (templateType)
            {
                // Example: Basic_Mains checks radSingleBoard_Mains and shows tab_Basic. If the
                // user accepts without changes, GetTemplateType returns Basic_Mains again.
                case PWTemplateType.Basic_Mains:
                    radSingleBoard_Mains.Checked = true;
                    tabControl1.SelectTab(this.tab_Basic);
                    break;
                case PWTemplateType.Basic_eMachine:
                    radSingleBoard_eMachine.Checked = true;
                    tabControl1.SelectTab(this.tab_Basic);
                    break;
                case PWTemplateType.Empty:
                    radPowerWizard.Checked = true;
                    tabControl1.SelectTab(this.tab_Basic);
                    break;
                case PWTemplateType.ThreePhase_DriveLine:
                    radSimpleDriveLine.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                    radSimpleDriveLine_Analog.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                    radSimpleDriveLine_Analog_Limited.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.MotorGenerator_DriveLine:
                    radMotorGenerator.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    radMotorGenerator_Limited.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                    rad6Phase_Dual3Phase.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                    rad6Phase_Dual3Phase_3Rec.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    rad6Phase_Dual3Phase_Common_3Rec.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
                case PWTemplateType.eAxle_DC_Powered_Single:
                    radeAxle_DC_Powered_Single.Checked = true;
                    tabControl1.SelectTab(this.tab_eAxle);
                    break;
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                    radeAxle_DC_Powered_Dual_SinglePower.Checked = true;
                    tabControl1.SelectTab(this.tab_eAxle);
                    break;
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                    radeAxle_DC_Powered_Dual_DualPower.Checked = true;
                    tabControl1.SelectTab(this.tab_eAxle);
                    break;
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                    radeAxle_DC_Powered_DriveLine.Checked = true;
                    tabControl1.SelectTab(this.tab_eAxle);
                    break;
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                    radeAxle_Inverter_Powered_Single.Checked = true;
                    tabControl1.SelectTab(this.tab_eAxle);
                    break;
                case PWTemplateType.eAxle_Inverter_Powered_Dual:
                    radeAxle_Inverter_Powered_Dual.Checked = true;
                    tabControl1.SelectTab(this.tab_eAxle);
                    break;
                case PWTemplateType.eGrid_Mains_Load:
                    radeGrid_Mains_Load.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    radeGrid_Mains_Transformer_Load.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    radeGrid_DC_Inverter_Mains.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                    radeGrid_ThreePhase_Mains_Load.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                    radeGrid_ThreePhase_Mains_Transformer_Load.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    radeGrid_ThreePhase_Mains_Inverter_Load.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                    radeGrid_ThreePhase_Generator_Load.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    radeGrid_ThreePhase_Generator_Transformer_Load.Checked = true;
                    tabControl1.SelectTab(this.tab_eGrid);
                    break;
                // Any value not listed above, including an integer cast to PWTemplateType, lands
                // here and opens on tab_eDrive with radSimpleDriveLine checked. GetTemplateType
                // then returns ThreePhase_DriveLine, not the value that was passed in.
                default: //'assume user wants first selection
                    radSimpleDriveLine.Checked = true;
                    tabControl1.SelectTab(this.tab_eDrive);
                    break;
            }
        }
        /// <summary>
        /// Returns the template for the first checked button, in the listed order, among the
        /// buttons of the currently selected tab; checked buttons on other tabs are ignored.
        /// Example: if the dialog opened on eAxle_DC_Powered_Single and the user switches to
        /// tab_eGrid without checking anything there, the eGrid chain matches nothing and the
        /// result is ThreePhase_DriveLine.
        /// </summary>
        public PWTemplateType GetTemplateType()
        {
            // If the Basic tab is selected but none of its three buttons is checked, control falls
            // through the other tab checks to the final ThreePhase_DriveLine return.
            if(tabControl1.SelectedTab == tab_Basic)
            {
                if(radSingleBoard_Mains.Checked)
                {
                    return PWTemplateType.Basic_Mains;
                }
                else if(radSingleBoard_eMachine.Checked)
                {
                    return PWTemplateType.Basic_eMachine;
                }
                else if (this.radPowerWizard.Checked)
                {
                    return PWTemplateType.Empty;
                }
            }
            // These are separate if blocks, not an else-if chain. A tab with no checked button
            // falls through the remaining tab tests, which cannot match because SelectedTab is a
            // single page, and ends at the final return.
            if (tabControl1.SelectedTab == tab_eDrive)
            {
                if(radSimpleDriveLine.Checked)
                {
                    return PWTemplateType.ThreePhase_DriveLine;
                }
                else if(radSimpleDriveLine_Analog.Checked)
                {
                    return PWTemplateType.ThreePhase_DriveLine_AnalogTorque;
                }
                else if(radSimpleDriveLine_Analog_Limited.Checked)
                {
                    return PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque;
                }
                else if(radMotorGenerator.Checked)
                {
                    return PWTemplateType.MotorGenerator_DriveLine;
                }
                else if(radMotorGenerator_Limited.Checked)
                {
                    return PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower;
                }
                else if(rad6Phase_Dual3Phase.Checked)
                {
                    return PWTemplateType.SixPhase_DualPower_DualInverter;
                }
                else if(rad6Phase_Dual3Phase_3Rec.Checked)
                {
                    return PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter;
                }
                else if(rad6Phase_Dual3Phase_Common_3Rec.Checked)
                {
                    return PWTemplateType.SixPhase_SinglePower_DualInverter;
                }


            }
            // Each of the six eAxle buttons maps to the eAxle_ value with the same suffix, the
            // same pairing that SetTemplateType uses in the other direction.
            if (tabControl1.SelectedTab == tab_eAxle)
            {
                if (radeAxle_DC_Powered_Single.Checked)
                {
                    return PWTemplateType.eAxle_DC_Powered_Single;
                }
                else if (radeAxle_DC_Powered_Dual_SinglePower.Checked)
                {
                    return PWTemplateType.eAxle_DC_Powered_Dual_SinglePower;
                }
                else if (radeAxle_DC_Powered_Dual_DualPower.Checked)
                {
                    return PWTemplateType.eAxle_DC_Powered_Dual_DualPower;
                }
                else if (radeAxle_DC_Powered_DriveLine.Checked)
                {
                    return PWTemplateType.eAxle_DC_Powered_DriveLine;
                }
                else if (radeAxle_Inverter_Powered_Single.Checked)
                {
                    return PWTemplateType.eAxle_Inverter_Powered_Single;
                }
                else if (radeAxle_Inverter_Powered_Dual.Checked)
                {
                    return PWTemplateType.eAxle_Inverter_Powered_Dual;
                }
            }

            // Example: with tab_eGrid selected and radeGrid_DC_Inverter_Mains checked, the chain
            // returns eGrid_DC_Inverter_Mains. Reopening the dialog with that value checks the
            // same button on the same tab.
            if (tabControl1.SelectedTab == tab_eGrid)
            {
                if (radeGrid_Mains_Load.Checked)
                {
                    return PWTemplateType.eGrid_Mains_Load;
                }
                else if (radeGrid_Mains_Transformer_Load.Checked)
                {
                    return PWTemplateType.eGrid_Mains_Transformer_Load;
                }
                else if (radeGrid_DC_Inverter_Mains.Checked)
                {
                    return PWTemplateType.eGrid_DC_Inverter_Mains;
                }
                else if (radeGrid_ThreePhase_Mains_Load.Checked)
                {
                    return PWTemplateType.eGrid_ThreePhase_Mains_Load;
                }
                else if (radeGrid_ThreePhase_Mains_Transformer_Load.Checked)
                {
                    return PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load;
                }
                else if (radeGrid_ThreePhase_Mains_Inverter_Load.Checked)
                {
                    return PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load;
                }
                else if (radeGrid_ThreePhase_Generator_Load.Checked)
                {
                    return PWTemplateType.eGrid_ThreePhase_Generator_Load;
                }
                else if (radeGrid_ThreePhase_Generator_Transformer_Load.Checked)
                {
                    return PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load;
                }
            }
            // Reached when no button on the selected tab is checked. The result is
            // ThreePhase_DriveLine, the same value the default case in SetTemplateType preselects.
            return PWTemplateType.ThreePhase_DriveLine;
        }

        #endregion Support_Functions

        /// <summary>
        /// The ToolTip was created with components as its container, so disposing components
        /// releases it. base.Dispose then disposes the child controls and raises Disposed, which
        /// runs ApplicationModeForm_Disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control, places each template button on its tab page and wires btnOK.Click.
        /// Properties set through ApplyResources, keyed by control name, come from the form's
        /// resources, which is why locations and texts do not appear here. Layout is suspended
        /// during setup and resumed once at the end. All lined labels share the same line and
        /// shadow colours. AcceptButton and CancelButton bind Enter to btnOK and Escape to
        /// btnCancel, whose DialogResult of Cancel closes the dialog without calling ApplySettings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationModeForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblHeaderInfo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.radPowerWizard = new Perception.PowerWizard.ApplicationModeButton();
            this.radSingleBoard_eMachine = new Perception.PowerWizard.ApplicationModeButton();
            this.radSingleBoard_Mains = new Perception.PowerWizard.ApplicationModeButton();
            this.rad6Phase_Dual3Phase_Common_3Rec = new Perception.PowerWizard.ApplicationModeButton();
            this.rad6Phase_Dual3Phase = new Perception.PowerWizard.ApplicationModeButton();
            this.rad6Phase_Dual3Phase_3Rec = new Perception.PowerWizard.ApplicationModeButton();
            this.radMotorGenerator = new Perception.PowerWizard.ApplicationModeButton();
            this.radSimpleDriveLine_Analog = new Perception.PowerWizard.ApplicationModeButton();
            this.radSimpleDriveLine_Analog_Limited = new Perception.PowerWizard.ApplicationModeButton();
            this.radSimpleDriveLine = new Perception.PowerWizard.ApplicationModeButton();
            this.radMotorGenerator_Limited = new Perception.PowerWizard.ApplicationModeButton();
            this.radeAxle_DC_Powered_DriveLine = new Perception.PowerWizard.ApplicationModeButton();
            this.radeAxle_Inverter_Powered_Dual = new Perception.PowerWizard.ApplicationModeButton();
            this.radeAxle_Inverter_Powered_Single = new Perception.PowerWizard.ApplicationModeButton();
            this.radeAxle_DC_Powered_Dual_DualPower = new Perception.PowerWizard.ApplicationModeButton();
            this.radeAxle_DC_Powered_Dual_SinglePower = new Perception.PowerWizard.ApplicationModeButton();
            this.radeAxle_DC_Powered_Single = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_ThreePhase_Generator_Transformer_Load = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_ThreePhase_Generator_Load = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_ThreePhase_Mains_Transformer_Load = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_ThreePhase_Mains_Load = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_Mains_Transformer_Load = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_Mains_Load = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_ThreePhase_Mains_Inverter_Load = new Perception.PowerWizard.ApplicationModeButton();
            this.radeGrid_DC_Inverter_Mains = new Perception.PowerWizard.ApplicationModeButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tab_Basic = new System.Windows.Forms.TabPage();
            this.tllEmpty = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tllBasic = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tab_eDrive = new System.Windows.Forms.TabPage();
            this.tll6Phase = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tllMotGen = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tll3Phase = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tab_eAxle = new System.Windows.Forms.TabPage();
            this.tllInveAxle = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tllDCeAxle = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tab_eGrid = new System.Windows.Forms.TabPage();
            this.transparentLinedLabel3 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.transparentLinedLabel2 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.transparentLinedLabel1 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tabControl1.SuspendLayout();
            this.tab_Basic.SuspendLayout();
            this.tab_eDrive.SuspendLayout();
            this.tab_eAxle.SuspendLayout();
            this.tab_eGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblHeaderInfo
            // 
            resources.ApplyResources(this.lblHeaderInfo, "lblHeaderInfo");
            this.lblHeaderInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblHeaderInfo.Name = "lblHeaderInfo";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // radPowerWizard
            // 
            resources.ApplyResources(this.radPowerWizard, "radPowerWizard");
            this.radPowerWizard.BackColor = System.Drawing.Color.Transparent;
            this.radPowerWizard.Image = global::Perception.PowerWizard.Properties.Resources.eDrive_apps_creator_524x64;
            this.radPowerWizard.Name = "radPowerWizard";
            this.toolTip.SetToolTip(this.radPowerWizard, resources.GetString("radPowerWizard.ToolTip"));
            this.radPowerWizard.UseVisualStyleBackColor = false;
            // 
            // radSingleBoard_eMachine
            // 
            resources.ApplyResources(this.radSingleBoard_eMachine, "radSingleBoard_eMachine");
            this.radSingleBoard_eMachine.BackColor = System.Drawing.Color.Transparent;
            this.radSingleBoard_eMachine.Image = global::Perception.PowerWizard.Properties.Resources._02_eDrive_apps_machine_256x100;
            this.radSingleBoard_eMachine.Name = "radSingleBoard_eMachine";
            this.toolTip.SetToolTip(this.radSingleBoard_eMachine, resources.GetString("radSingleBoard_eMachine.ToolTip"));
            this.radSingleBoard_eMachine.UseVisualStyleBackColor = false;
            // 
            // radSingleBoard_Mains
            // 
            resources.ApplyResources(this.radSingleBoard_Mains, "radSingleBoard_Mains");
            this.radSingleBoard_Mains.BackColor = System.Drawing.Color.Transparent;
            this.radSingleBoard_Mains.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.radSingleBoard_Mains.FlatAppearance.CheckedBackColor = System.Drawing.Color.Red;
            this.radSingleBoard_Mains.Image = global::Perception.PowerWizard.Properties.Resources._01_eDrive_apps_AC_DC_256x100;
            this.radSingleBoard_Mains.Name = "radSingleBoard_Mains";
            this.toolTip.SetToolTip(this.radSingleBoard_Mains, resources.GetString("radSingleBoard_Mains.ToolTip"));
            this.radSingleBoard_Mains.UseVisualStyleBackColor = false;
            // 
            // rad6Phase_Dual3Phase_Common_3Rec
            // 
            resources.ApplyResources(this.rad6Phase_Dual3Phase_Common_3Rec, "rad6Phase_Dual3Phase_Common_3Rec");
            this.rad6Phase_Dual3Phase_Common_3Rec.BackColor = System.Drawing.Color.Transparent;
            this.rad6Phase_Dual3Phase_Common_3Rec.Image = global::Perception.PowerWizard.Properties.Resources._10_eDrive_apps_single_drive_6phase_machine_single_power_256x100;
            this.rad6Phase_Dual3Phase_Common_3Rec.Name = "rad6Phase_Dual3Phase_Common_3Rec";
            this.toolTip.SetToolTip(this.rad6Phase_Dual3Phase_Common_3Rec, resources.GetString("rad6Phase_Dual3Phase_Common_3Rec.ToolTip"));
            this.rad6Phase_Dual3Phase_Common_3Rec.UseVisualStyleBackColor = false;
            // 
            // rad6Phase_Dual3Phase
            // 
            resources.ApplyResources(this.rad6Phase_Dual3Phase, "rad6Phase_Dual3Phase");
            this.rad6Phase_Dual3Phase.BackColor = System.Drawing.Color.Transparent;
            this.rad6Phase_Dual3Phase.Image = global::Perception.PowerWizard.Properties.Resources._09_eDrive_apps_single_drive_6phase_machine_all_256x100;
            this.rad6Phase_Dual3Phase.Name = "rad6Phase_Dual3Phase";
            this.toolTip.SetToolTip(this.rad6Phase_Dual3Phase, resources.GetString("rad6Phase_Dual3Phase.ToolTip"));
            this.rad6Phase_Dual3Phase.UseVisualStyleBackColor = false;
            // 
            // rad6Phase_Dual3Phase_3Rec
            // 
            resources.ApplyResources(this.rad6Phase_Dual3Phase_3Rec, "rad6Phase_Dual3Phase_3Rec");
            this.rad6Phase_Dual3Phase_3Rec.BackColor = System.Drawing.Color.Transparent;
            this.rad6Phase_Dual3Phase_3Rec.Image = global::Perception.PowerWizard.Properties.Resources._08_eDrive_apps_single_drive_6phase_machine_256x100;
            this.rad6Phase_Dual3Phase_3Rec.Name = "rad6Phase_Dual3Phase_3Rec";
            this.toolTip.SetToolTip(this.rad6Phase_Dual3Phase_3Rec, resources.GetString("rad6Phase_Dual3Phase_3Rec.ToolTip"));
            this.rad6Phase_Dual3Phase_3Rec.UseVisualStyleBackColor = false;
            // 
            // radMotorGenerator
            // 
            resources.ApplyResources(this.radMotorGenerator, "radMotorGenerator");
            this.radMotorGenerator.BackColor = System.Drawing.Color.Transparent;
            this.radMotorGenerator.Image = global::Perception.PowerWizard.Properties.Resources._07_eDrive_apps_dual_drive_line_all_256x100;
            this.radMotorGenerator.Name = "radMotorGenerator";
            this.toolTip.SetToolTip(this.radMotorGenerator, resources.GetString("radMotorGenerator.ToolTip"));
            this.radMotorGenerator.UseVisualStyleBackColor = false;
            // 
            // radSimpleDriveLine_Analog
            // 
            resources.ApplyResources(this.radSimpleDriveLine_Analog, "radSimpleDriveLine_Analog");
            this.radSimpleDriveLine_Analog.BackColor = System.Drawing.Color.Transparent;
            this.radSimpleDriveLine_Analog.Image = global::Perception.PowerWizard.Properties.Resources._05_eDrive_apps_single_drive_line_analog_torque_all_256x100;
            this.radSimpleDriveLine_Analog.Name = "radSimpleDriveLine_Analog";
            this.toolTip.SetToolTip(this.radSimpleDriveLine_Analog, resources.GetString("radSimpleDriveLine_Analog.ToolTip"));
            this.radSimpleDriveLine_Analog.UseVisualStyleBackColor = false;
            // 
            // radSimpleDriveLine_Analog_Limited
            // 
            resources.ApplyResources(this.radSimpleDriveLine_Analog_Limited, "radSimpleDriveLine_Analog_Limited");
            this.radSimpleDriveLine_Analog_Limited.BackColor = System.Drawing.Color.Transparent;
            this.radSimpleDriveLine_Analog_Limited.Image = global::Perception.PowerWizard.Properties.Resources._04_eDrive_apps_single_drive_line_analog_torque_256x100;
            this.radSimpleDriveLine_Analog_Limited.Name = "radSimpleDriveLine_Analog_Limited";
            this.toolTip.SetToolTip(this.radSimpleDriveLine_Analog_Limited, resources.GetString("radSimpleDriveLine_Analog_Limited.ToolTip"));
            this.radSimpleDriveLine_Analog_Limited.UseVisualStyleBackColor = false;
            // 
            // radSimpleDriveLine
            // 
            resources.ApplyResources(this.radSimpleDriveLine, "radSimpleDriveLine");
            this.radSimpleDriveLine.BackColor = System.Drawing.Color.Transparent;
            this.radSimpleDriveLine.Image = global::Perception.PowerWizard.Properties.Resources._03_eDrive_apps_single_drive_line_256x100;
            this.radSimpleDriveLine.Name = "radSimpleDriveLine";
            this.toolTip.SetToolTip(this.radSimpleDriveLine, resources.GetString("radSimpleDriveLine.ToolTip"));
            this.radSimpleDriveLine.UseVisualStyleBackColor = false;
            // 
            // radMotorGenerator_Limited
            // 
            resources.ApplyResources(this.radMotorGenerator_Limited, "radMotorGenerator_Limited");
            this.radMotorGenerator_Limited.BackColor = System.Drawing.Color.Transparent;
            this.radMotorGenerator_Limited.Image = global::Perception.PowerWizard.Properties.Resources._06_eDrive_apps_dual_drive_line_256x100;
            this.radMotorGenerator_Limited.Name = "radMotorGenerator_Limited";
            this.toolTip.SetToolTip(this.radMotorGenerator_Limited, resources.GetString("radMotorGenerator_Limited.ToolTip"));
            this.radMotorGenerator_Limited.UseVisualStyleBackColor = false;
            // 
            // radeAxle_DC_Powered_DriveLine
            // 
            resources.ApplyResources(this.radeAxle_DC_Powered_DriveLine, "radeAxle_DC_Powered_DriveLine");
            this.radeAxle_DC_Powered_DriveLine.BackColor = System.Drawing.Color.Transparent;
            this.radeAxle_DC_Powered_DriveLine.Image = global::Perception.PowerWizard.Properties.Resources.eDrive_apps_graphics_256x100_04;
            this.radeAxle_DC_Powered_DriveLine.Name = "radeAxle_DC_Powered_DriveLine";
            this.toolTip.SetToolTip(this.radeAxle_DC_Powered_DriveLine, resources.GetString("radeAxle_DC_Powered_DriveLine.ToolTip"));
            this.radeAxle_DC_Powered_DriveLine.UseVisualStyleBackColor = false;
            // 
            // radeAxle_Inverter_Powered_Dual
            // 
            resources.ApplyResources(this.radeAxle_Inverter_Powered_Dual, "radeAxle_Inverter_Powered_Dual");
            this.radeAxle_Inverter_Powered_Dual.BackColor = System.Drawing.Color.Transparent;
            this.radeAxle_Inverter_Powered_Dual.Image = global::Perception.PowerWizard.Properties.Resources.eDrive_apps_graphics_256x100_06;
            this.radeAxle_Inverter_Powered_Dual.Name = "radeAxle_Inverter_Powered_Dual";
            this.toolTip.SetToolTip(this.radeAxle_Inverter_Powered_Dual, resources.GetString("radeAxle_Inverter_Powered_Dual.ToolTip"));
            this.radeAxle_Inverter_Powered_Dual.UseVisualStyleBackColor = false;
            // 
            // radeAxle_Inverter_Powered_Single
            // 
            resources.ApplyResources(this.radeAxle_Inverter_Powered_Single, "radeAxle_Inverter_Powered_Single");
            this.radeAxle_Inverter_Powered_Single.BackColor = System.Drawing.Color.Transparent;
            this.radeAxle_Inverter_Powered_Single.Image = global::Perception.PowerWizard.Properties.Resources.eDrive_apps_graphics_256x100_05;
            this.radeAxle_Inverter_Powered_Single.Name = "radeAxle_Inverter_Powered_Single";
            this.toolTip.SetToolTip(this.radeAxle_Inverter_Powered_Single, resources.GetString("radeAxle_Inverter_Powered_Single.ToolTip"));
            this.radeAxle_Inverter_Powered_Single.UseVisualStyleBackColor = false;
            // 
            // radeAxle_DC_Powered_Dual_DualPower
            // 
            resources.ApplyResources(this.radeAxle_DC_Powered_Dual_DualPower, "radeAxle_DC_Powered_Dual_DualPower");
            this.radeAxle_DC_Powered_Dual_DualPower.BackColor = System.Drawing.Color.Transparent;
            this.radeAxle_DC_Powered_Dual_DualPower.Image = global::Perception.PowerWizard.Properties.Resources.eDrive_apps_graphics_256x100_03;
            this.radeAxle_DC_Powered_Dual_DualPower.Name = "radeAxle_DC_Powered_Dual_DualPower";
            this.toolTip.SetToolTip(this.radeAxle_DC_Powered_Dual_DualPower, resources.GetString("radeAxle_DC_Powered_Dual_DualPower.ToolTip"));
            this.radeAxle_DC_Powered_Dual_DualPower.UseVisualStyleBackColor = false;
            // 
            // radeAxle_DC_Powered_Dual_SinglePower
            // 
            resources.ApplyResources(this.radeAxle_DC_Powered_Dual_SinglePower, "radeAxle_DC_Powered_Dual_SinglePower");
            this.radeAxle_DC_Powered_Dual_SinglePower.BackColor = System.Drawing.Color.Transparent;
            this.radeAxle_DC_Powered_Dual_SinglePower.Image = global::Perception.PowerWizard.Properties.Resources.eDrive_apps_graphics_256x100_02;
            this.radeAxle_DC_Powered_Dual_SinglePower.Name = "radeAxle_DC_Powered_Dual_SinglePower";
            this.toolTip.SetToolTip(this.radeAxle_DC_Powered_Dual_SinglePower, resources.GetString("radeAxle_DC_Powered_Dual_SinglePower.ToolTip"));
            this.radeAxle_DC_Powered_Dual_SinglePower.UseVisualStyleBackColor = false;
            // 
            // radeAxle_DC_Powered_Single
            // 
            resources.ApplyResources(this.radeAxle_DC_Powered_Single, "radeAxle_DC_Powered_Single");
            this.radeAxle_DC_Powered_Single.BackColor = System.Drawing.Color.Transparent;
            this.radeAxle_DC_Powered_Single.Image = global::Perception.PowerWizard.Properties.Resources.eDrive_apps_graphics_256x100_01;
            this.radeAxle_DC_Powered_Single.Name = "radeAxle_DC_Powered_Single";
            this.toolTip.SetToolTip(this.radeAxle_DC_Powered_Single, resources.GetString("radeAxle_DC_Powered_Single.ToolTip"));
            this.radeAxle_DC_Powered_Single.UseVisualStyleBackColor = false;
            // 
            // radeGrid_ThreePhase_Generator_Transformer_Load
            // 
            resources.ApplyResources(this.radeGrid_ThreePhase_Generator_Transformer_Load, "radeGrid_ThreePhase_Generator_Transformer_Load");
            this.radeGrid_ThreePhase_Generator_Transformer_Load.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_ThreePhase_Generator_Transformer_Load.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_08;
            this.radeGrid_ThreePhase_Generator_Transformer_Load.Name = "radeGrid_ThreePhase_Generator_Transformer_Load";
            this.toolTip.SetToolTip(this.radeGrid_ThreePhase_Generator_Transformer_Load, resources.GetString("radeGrid_ThreePhase_Generator_Transformer_Load.ToolTip"));
            this.radeGrid_ThreePhase_Generator_Transformer_Load.UseVisualStyleBackColor = false;
            // 
            // radeGrid_ThreePhase_Generator_Load
            // 
            resources.ApplyResources(this.radeGrid_ThreePhase_Generator_Load, "radeGrid_ThreePhase_Generator_Load");
            this.radeGrid_ThreePhase_Generator_Load.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_ThreePhase_Generator_Load.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_07;
            this.radeGrid_ThreePhase_Generator_Load.Name = "radeGrid_ThreePhase_Generator_Load";
            this.toolTip.SetToolTip(this.radeGrid_ThreePhase_Generator_Load, resources.GetString("radeGrid_ThreePhase_Generator_Load.ToolTip"));
            this.radeGrid_ThreePhase_Generator_Load.UseVisualStyleBackColor = false;
            // 
            // radeGrid_ThreePhase_Mains_Transformer_Load
            // 
            resources.ApplyResources(this.radeGrid_ThreePhase_Mains_Transformer_Load, "radeGrid_ThreePhase_Mains_Transformer_Load");
            this.radeGrid_ThreePhase_Mains_Transformer_Load.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_ThreePhase_Mains_Transformer_Load.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_05;
            this.radeGrid_ThreePhase_Mains_Transformer_Load.Name = "radeGrid_ThreePhase_Mains_Transformer_Load";
            this.toolTip.SetToolTip(this.radeGrid_ThreePhase_Mains_Transformer_Load, resources.GetString("radeGrid_ThreePhase_Mains_Transformer_Load.ToolTip"));
            this.radeGrid_ThreePhase_Mains_Transformer_Load.UseVisualStyleBackColor = false;
            // 
            // radeGrid_ThreePhase_Mains_Load
            // 
            resources.ApplyResources(this.radeGrid_ThreePhase_Mains_Load, "radeGrid_ThreePhase_Mains_Load");
            this.radeGrid_ThreePhase_Mains_Load.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_ThreePhase_Mains_Load.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_04;
            this.radeGrid_ThreePhase_Mains_Load.Name = "radeGrid_ThreePhase_Mains_Load";
            this.toolTip.SetToolTip(this.radeGrid_ThreePhase_Mains_Load, resources.GetString("radeGrid_ThreePhase_Mains_Load.ToolTip"));
            this.radeGrid_ThreePhase_Mains_Load.UseVisualStyleBackColor = false;
            // 
            // radeGrid_Mains_Transformer_Load
            // 
            resources.ApplyResources(this.radeGrid_Mains_Transformer_Load, "radeGrid_Mains_Transformer_Load");
            this.radeGrid_Mains_Transformer_Load.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_Mains_Transformer_Load.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_02;
            this.radeGrid_Mains_Transformer_Load.Name = "radeGrid_Mains_Transformer_Load";
            this.toolTip.SetToolTip(this.radeGrid_Mains_Transformer_Load, resources.GetString("radeGrid_Mains_Transformer_Load.ToolTip"));
            this.radeGrid_Mains_Transformer_Load.UseVisualStyleBackColor = false;
            // 
            // radeGrid_Mains_Load
            // 
            resources.ApplyResources(this.radeGrid_Mains_Load, "radeGrid_Mains_Load");
            this.radeGrid_Mains_Load.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_Mains_Load.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.radeGrid_Mains_Load.FlatAppearance.CheckedBackColor = System.Drawing.Color.Red;
            this.radeGrid_Mains_Load.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_01;
            this.radeGrid_Mains_Load.Name = "radeGrid_Mains_Load";
            this.toolTip.SetToolTip(this.radeGrid_Mains_Load, resources.GetString("radeGrid_Mains_Load.ToolTip"));
            this.radeGrid_Mains_Load.UseVisualStyleBackColor = false;
            // 
            // radeGrid_ThreePhase_Mains_Inverter_Load
            // 
            resources.ApplyResources(this.radeGrid_ThreePhase_Mains_Inverter_Load, "radeGrid_ThreePhase_Mains_Inverter_Load");
            this.radeGrid_ThreePhase_Mains_Inverter_Load.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_ThreePhase_Mains_Inverter_Load.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_06;
            this.radeGrid_ThreePhase_Mains_Inverter_Load.Name = "radeGrid_ThreePhase_Mains_Inverter_Load";
            this.toolTip.SetToolTip(this.radeGrid_ThreePhase_Mains_Inverter_Load, resources.GetString("radeGrid_ThreePhase_Mains_Inverter_Load.ToolTip"));
            this.radeGrid_ThreePhase_Mains_Inverter_Load.UseVisualStyleBackColor = false;
            // 
            // radeGrid_DC_Inverter_Mains
            // 
            resources.ApplyResources(this.radeGrid_DC_Inverter_Mains, "radeGrid_DC_Inverter_Mains");
            this.radeGrid_DC_Inverter_Mains.BackColor = System.Drawing.Color.Transparent;
            this.radeGrid_DC_Inverter_Mains.Image = global::Perception.PowerWizard.Properties.Resources.eGrid_apps_graphics_256x100_03;
            this.radeGrid_DC_Inverter_Mains.Name = "radeGrid_DC_Inverter_Mains";
            this.toolTip.SetToolTip(this.radeGrid_DC_Inverter_Mains, resources.GetString("radeGrid_DC_Inverter_Mains.ToolTip"));
            this.radeGrid_DC_Inverter_Mains.UseVisualStyleBackColor = false;
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tab_Basic);
            this.tabControl1.Controls.Add(this.tab_eDrive);
            this.tabControl1.Controls.Add(this.tab_eAxle);
            this.tabControl1.Controls.Add(this.tab_eGrid);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tab_Basic
            // 
            this.tab_Basic.Controls.Add(this.tllEmpty);
            this.tab_Basic.Controls.Add(this.radPowerWizard);
            this.tab_Basic.Controls.Add(this.tllBasic);
            this.tab_Basic.Controls.Add(this.radSingleBoard_eMachine);
            this.tab_Basic.Controls.Add(this.radSingleBoard_Mains);
            resources.ApplyResources(this.tab_Basic, "tab_Basic");
            this.tab_Basic.Name = "tab_Basic";
            this.tab_Basic.UseVisualStyleBackColor = true;
            // 
            // tllEmpty
            // 
            resources.ApplyResources(this.tllEmpty, "tllEmpty");
            this.tllEmpty.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllEmpty.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllEmpty.Name = "tllEmpty";
            // 
            // tllBasic
            // 
            resources.ApplyResources(this.tllBasic, "tllBasic");
            this.tllBasic.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllBasic.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllBasic.Name = "tllBasic";
            // 
            // tab_eDrive
            // 
            this.tab_eDrive.Controls.Add(this.tll6Phase);
            this.tab_eDrive.Controls.Add(this.tllMotGen);
            this.tab_eDrive.Controls.Add(this.tll3Phase);
            this.tab_eDrive.Controls.Add(this.rad6Phase_Dual3Phase_Common_3Rec);
            this.tab_eDrive.Controls.Add(this.rad6Phase_Dual3Phase);
            this.tab_eDrive.Controls.Add(this.rad6Phase_Dual3Phase_3Rec);
            this.tab_eDrive.Controls.Add(this.radMotorGenerator);
            this.tab_eDrive.Controls.Add(this.radSimpleDriveLine_Analog);
            this.tab_eDrive.Controls.Add(this.radSimpleDriveLine_Analog_Limited);
            this.tab_eDrive.Controls.Add(this.radSimpleDriveLine);
            this.tab_eDrive.Controls.Add(this.radMotorGenerator_Limited);
            resources.ApplyResources(this.tab_eDrive, "tab_eDrive");
            this.tab_eDrive.Name = "tab_eDrive";
            this.tab_eDrive.UseVisualStyleBackColor = true;
            // 
            // tll6Phase
            // 
            resources.ApplyResources(this.tll6Phase, "tll6Phase");
            this.tll6Phase.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tll6Phase.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tll6Phase.Name = "tll6Phase";
            // 
            // tllMotGen
            // 
            resources.ApplyResources(this.tllMotGen, "tllMotGen");
            this.tllMotGen.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllMotGen.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllMotGen.Name = "tllMotGen";
            // 
            // tll3Phase
            // 
            resources.ApplyResources(this.tll3Phase, "tll3Phase");
            this.tll3Phase.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tll3Phase.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tll3Phase.Name = "tll3Phase";
            // 
            // tab_eAxle
            // 
            this.tab_eAxle.Controls.Add(this.tllInveAxle);
            this.tab_eAxle.Controls.Add(this.tllDCeAxle);
            this.tab_eAxle.Controls.Add(this.radeAxle_DC_Powered_DriveLine);
            this.tab_eAxle.Controls.Add(this.radeAxle_Inverter_Powered_Dual);
            this.tab_eAxle.Controls.Add(this.radeAxle_Inverter_Powered_Single);
            this.tab_eAxle.Controls.Add(this.radeAxle_DC_Powered_Dual_DualPower);
            this.tab_eAxle.Controls.Add(this.radeAxle_DC_Powered_Dual_SinglePower);
            this.tab_eAxle.Controls.Add(this.radeAxle_DC_Powered_Single);
            resources.ApplyResources(this.tab_eAxle, "tab_eAxle");
            this.tab_eAxle.Name = "tab_eAxle";
            this.tab_eAxle.UseVisualStyleBackColor = true;
            // 
            // tllInveAxle
            // 
            resources.ApplyResources(this.tllInveAxle, "tllInveAxle");
            this.tllInveAxle.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllInveAxle.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllInveAxle.Name = "tllInveAxle";
            // 
            // tllDCeAxle
            // 
            resources.ApplyResources(this.tllDCeAxle, "tllDCeAxle");
            this.tllDCeAxle.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllDCeAxle.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllDCeAxle.Name = "tllDCeAxle";
            // 
            // tab_eGrid
            // 
            this.tab_eGrid.Controls.Add(this.radeGrid_DC_Inverter_Mains);
            this.tab_eGrid.Controls.Add(this.radeGrid_ThreePhase_Mains_Inverter_Load);
            this.tab_eGrid.Controls.Add(this.transparentLinedLabel3);
            this.tab_eGrid.Controls.Add(this.radeGrid_ThreePhase_Generator_Transformer_Load);
            this.tab_eGrid.Controls.Add(this.radeGrid_ThreePhase_Generator_Load);
            this.tab_eGrid.Controls.Add(this.transparentLinedLabel2);
            this.tab_eGrid.Controls.Add(this.radeGrid_ThreePhase_Mains_Transformer_Load);
            this.tab_eGrid.Controls.Add(this.radeGrid_ThreePhase_Mains_Load);
            this.tab_eGrid.Controls.Add(this.transparentLinedLabel1);
            this.tab_eGrid.Controls.Add(this.radeGrid_Mains_Transformer_Load);
            this.tab_eGrid.Controls.Add(this.radeGrid_Mains_Load);
            resources.ApplyResources(this.tab_eGrid, "tab_eGrid");
            this.tab_eGrid.Name = "tab_eGrid";
            this.tab_eGrid.UseVisualStyleBackColor = true;
            // 
            // transparentLinedLabel3
            // 
            resources.ApplyResources(this.transparentLinedLabel3, "transparentLinedLabel3");
            this.transparentLinedLabel3.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.transparentLinedLabel3.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.transparentLinedLabel3.Name = "transparentLinedLabel3";
            // 
            // transparentLinedLabel2
            // 
            resources.ApplyResources(this.transparentLinedLabel2, "transparentLinedLabel2");
            this.transparentLinedLabel2.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.transparentLinedLabel2.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.transparentLinedLabel2.Name = "transparentLinedLabel2";
            // 
            // transparentLinedLabel1
            // 
            resources.ApplyResources(this.transparentLinedLabel1, "transparentLinedLabel1");
            this.transparentLinedLabel1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.transparentLinedLabel1.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.transparentLinedLabel1.Name = "transparentLinedLabel1";
            // 
            // ApplicationModeForm
            // 
            this.AcceptButton = this.btnOK;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblHeaderInfo);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplicationModeForm";
            this.tabControl1.ResumeLayout(false);
            this.tab_Basic.ResumeLayout(false);
            this.tab_eDrive.ResumeLayout(false);
            this.tab_eAxle.ResumeLayout(false);
            this.tab_eGrid.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Holds the non-control components that the form owns. Only the ToolTip is added to it,
        /// and the Dispose override releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblHeaderInfo;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// ShowAlways is set, so tips appear even when the form is not the active window.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Its SelectedTab decides which of the four button groups GetTemplateType reads.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tab_Basic;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllBasic;
        /// <summary>
        /// Each ApplicationModeButton field pairs with exactly one PWTemplateType in
        /// SetTemplateType and GetTemplateType. radPowerWizard, declared further down, stands for
        /// Empty.
        /// </summary>
        private ApplicationModeButton radSingleBoard_eMachine;
        private ApplicationModeButton radSingleBoard_Mains;
        private System.Windows.Forms.TabPage tab_eDrive;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllMotGen;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tll3Phase;
        private ApplicationModeButton radMotorGenerator;
        private ApplicationModeButton radSimpleDriveLine_Analog;
        private ApplicationModeButton radSimpleDriveLine_Analog_Limited;
        private ApplicationModeButton radSimpleDriveLine;
        private ApplicationModeButton radMotorGenerator_Limited;
        /// <summary>
        /// Holds the six eAxle buttons, with tllDCeAxle and tllInveAxle as its lined labels.
        /// </summary>
        private System.Windows.Forms.TabPage tab_eAxle;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllEmpty;
        private ApplicationModeButton radPowerWizard;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tll6Phase;
        private ApplicationModeButton rad6Phase_Dual3Phase_Common_3Rec;
        private ApplicationModeButton rad6Phase_Dual3Phase;
        private ApplicationModeButton rad6Phase_Dual3Phase_3Rec;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllInveAxle;
        private ApplicationModeButton radeAxle_DC_Powered_DriveLine;
        private ApplicationModeButton radeAxle_Inverter_Powered_Dual;
        private ApplicationModeButton radeAxle_Inverter_Powered_Single;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllDCeAxle;
        private ApplicationModeButton radeAxle_DC_Powered_Dual_DualPower;
        private ApplicationModeButton radeAxle_DC_Powered_Dual_SinglePower;
        private ApplicationModeButton radeAxle_DC_Powered_Single;
        /// <summary>
        /// Holds the eight eGrid buttons and three lined labels. When this page is selected,
        /// GetTemplateType reads only these buttons.
        /// </summary>
        private System.Windows.Forms.TabPage tab_eGrid;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel3;
        private ApplicationModeButton radeGrid_ThreePhase_Generator_Transformer_Load;
        private ApplicationModeButton radeGrid_ThreePhase_Generator_Load;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel2;
        private ApplicationModeButton radeGrid_ThreePhase_Mains_Transformer_Load;
        private ApplicationModeButton radeGrid_ThreePhase_Mains_Load;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel1;
        private ApplicationModeButton radeGrid_Mains_Transformer_Load;
        private ApplicationModeButton radeGrid_Mains_Load;
        private ApplicationModeButton radeGrid_DC_Inverter_Mains;
        private ApplicationModeButton radeGrid_ThreePhase_Mains_Inverter_Load;
    }
}
