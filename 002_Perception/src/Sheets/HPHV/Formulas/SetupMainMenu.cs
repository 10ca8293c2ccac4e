/*
 * Side menu control where the user picks a test, single or three phase, a signal frequency, and
 * whether travel and open/close signals are used; each change is raised again as a typed event
 * carrying the new value. The public properties read and write the underlying controls directly,
 * so setting one from code also fires the matching event through the same change handlers when the
 * value actually changes. The Show properties hide or show a heading together with its inputs. The
 * constructor applies ColorHelper colours over the designer values and trims the test list to its
 * first two entries.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Perception.Common.Helpers;

namespace Perception.Sheets.HPHV.Formulas
{
    public class SetupMainMenu : UserControl
    {
        /// <summary>
        /// Owns toolTip1, so Dispose releases it through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Perception.Controls.Extended_Controls.GradientPanel menuPanel;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel1;
        private ComboBox cbxTestSelection;
        private Panel pnlPhaseSelection;
        private RadioButton radioSinglePhase;
        private RadioButton radioThreePhase;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel LineLabelPhaseSelection;
        private ToolTip toolTip1;
        private Label lblFrequencyUnits;
        private ComboBox cbxFrequency;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel LineLabelSignalFrequency;
        private CheckBox chkUseTravelSignal;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel LineLabelTravel;
        private CheckBox chkUseOpenCloseSignals;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel LineLabelOpenCloseControlling;
        private Perception.Controls.Extended_Controls.HoverImageButton btnExitEditMode;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel2;
        /// <summary>
        /// No handlers are attached to these four option boxes here; other code in the assembly
        /// reads or sets them through internal access.
        /// </summary>
        internal CheckBox chkCreateUserKeys;
        internal CheckBox chkConfigurateDisplay;
        internal CheckBox chkGeneratingFormulas;
        internal CheckBox chkCreateUserTable;

        public delegate void OnTestChangedEventHandler(int nTestIndex);
        public event OnTestChangedEventHandler OnSelectedIndexChanged;

        
        /// <summary>
        /// These events each pass one bool; OnPhaseSelectionChanged passes true when single phase
        /// is selected.
        /// </summary>
        public event OnBooleanValueChangedEventHandler OnPhaseSelectionChanged;
        public event OnBooleanValueChangedEventHandler OnUseTravelSignalChanged;
        public event OnBooleanValueChangedEventHandler OnUseOpenCloseControllingSignalChanged;
        
        public delegate void OnFrequencyChangedEventHandler(int frequency);
        public event OnFrequencyChangedEventHandler OnFrequencyChanged;

        public event OnBooleanValueChangedEventHandler OnExitEditModeRequest;
        //Accessors
        public bool ShowTravelEntry
        {
            // Visible reads false while this menu or a parent is hidden, so the getter can differ
            // from the last value set.
            get { return chkUseTravelSignal.Visible; }
            set { SetTravelEntryInputVisibility(value); }
        }
        public bool ShowOpenCloseSignalsEntry
        {
            get { return chkUseOpenCloseSignals.Visible; }
            set { SetOpenCloseSignalsEntryInputVisibility(value); }
        }
        public bool ThreePhase
        {
            get { return radioThreePhase.Checked ? true : false; }
            // Both radio buttons sit in pnlPhaseSelection, so checking one unchecks the other, and
            // the change on radioSinglePhase raises PhaseSelection_CheckedChanged.
            set { if (value) radioThreePhase.Checked = true; else radioSinglePhase.Checked = true; }
        }
        public bool UseTravelSignal
        {
            get { return chkUseTravelSignal.Checked; }
            set { chkUseTravelSignal.Checked = value; }
        }
        public bool UseOpenCloseSignals
        {
            get { return chkUseOpenCloseSignals.Checked; }
            set { chkUseOpenCloseSignals.Checked = value; }
        }
        public int SelectedTest
        {
            get { return cbxTestSelection.SelectedIndex; }
            set
            {
                // An out-of-range index falls back to the first test; once the constructor has
                // trimmed the list to two items, 1 selects the second entry while 2 or -1 select
                // index 0.
                if (value < 0 || value >= cbxTestSelection.Items.Count)
                    cbxTestSelection.SelectedIndex = 0;
                else
                    cbxTestSelection.SelectedIndex = value;
            }
        }

        public int Frequency
        {
            get
            {
                // The combo text is parsed as a double and rounded by Convert.ToInt32, with halves
                // going to the even neighbour, so 49.5 and 50.5 both give 50; a NaN result falls
                // back to 50.
                double dFreq = Core.Conversion.FloatingPoint.ConvertStringToDouble(cbxFrequency.Text);

                if (double.IsNaN(dFreq))
                    return 50;
                else
                    return System.Convert.ToInt32(dFreq);
            }
             // When the text changes, OnFrequencyChanged is raised through Frequency_TextChanged.
             set { cbxFrequency.Text = value.ToString(); }
        }

        public bool ShowPhaseSelection
        {
            get { return LineLabelPhaseSelection.Visible; }
            set { SetPhaseSelection(value); }
        }
        public bool ShowFrequencyEntry
        {
            get { return LineLabelSignalFrequency.Visible; }
            set { SetFrequencyEntry(value); }
        }

        /// <summary>
        /// The heading and the radio panel are toggled together, so the heading never shows without
        /// its choices.
        /// </summary>
        private void SetPhaseSelection(bool value)
        {
            LineLabelPhaseSelection.Visible = value;
            pnlPhaseSelection.Visible = value;
        }

        private void SetFrequencyEntry(bool value)
        {
            LineLabelSignalFrequency.Visible = value;
            cbxFrequency.Visible = value;
            lblFrequencyUnits.Visible = value;
        }
        

        #region Constructor and Initializers
        public SetupMainMenu()
        {
            InitializeComponent();

            // These ColorHelper values replace the colours set in InitializeComponent.
            btnExitEditMode.FlatAppearance.MouseOverBackColor = ColorHelper.SELDAVIK_DARK_BLUE;
            btnExitEditMode.FlatAppearance.MouseDownBackColor = ColorHelper.SELDAVIK_DARK_BLUE;

            menuPanel.GradientColor1 = ColorHelper.SELDAVIK_NAVY_BLUE;
            menuPanel.GradientColor2 = ColorHelper.SELDAVIK_MACHINE_BLUE;
            menuPanel.BorderColor = ColorHelper.SELDAVIK_DARK_BLUE;

            transparentLinedLabel1.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
            transparentLinedLabel1.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

            menuPanel.LinearGradientMode = LinearGradientMode.Vertical;
            //Delete uneeded combo items
            if (cbxTestSelection.Items.Count > 2)
            {
                // With the four resource items, nDone is 2 and the loop removes the last item
                // twice, which keeps indexes 0 and 1.
                int nDone = cbxTestSelection.Items.Count - 2;
                for (int i = 0; i < nDone; i++)
                    cbxTestSelection.Items.RemoveAt(cbxTestSelection.Items.Count - 1);
            }
            // No handler can be attached yet, so this first selection reaches no
            // OnSelectedIndexChanged subscriber.
            cbxTestSelection.SelectedIndex = 0;
        }        

        #endregion

        private void TestSelection_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OnSelectedIndexChanged?.Invoke(cbxTestSelection.SelectedIndex);
        }

        private void PhaseSelection_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only radioSinglePhase is wired, which is enough because both buttons change
            // together; the argument is true for single phase, the opposite sense of ThreePhase.
            OnPhaseSelectionChanged?.Invoke(radioSinglePhase.Checked);
        }
        private void UseTravelSignal_CheckedChanged(object sender, System.EventArgs e)
        {
            OnUseTravelSignalChanged?.Invoke(chkUseTravelSignal.Checked);
            
        }
        private void Frequency_TextChanged(object sender, System.EventArgs e)
        {
            // Subscribers get the parsed and rounded value, including the 50 fallback, not the raw
            // text.
            OnFrequencyChanged?.Invoke(Frequency);
        }

        private void SetTravelEntryInputVisibility(bool visibility)
        {
            chkUseTravelSignal.Visible = visibility;
            LineLabelTravel.Visible = visibility;
        }

        private void SetOpenCloseSignalsEntryInputVisibility(bool visibility)
        {
            chkUseOpenCloseSignals.Visible = visibility;
            LineLabelOpenCloseControlling.Visible = visibility;
        }

      

        private void UseOpenCloseSignals_CheckedChanged(object sender, System.EventArgs e)
        {
            OnUseOpenCloseControllingSignalChanged?.Invoke(chkUseOpenCloseSignals.Checked);
        }

        private void ExitEditMode_Click(object sender, System.EventArgs e)
        {
            // The argument is always true; the event only signals the request.
            OnExitEditModeRequest?.Invoke(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupMainMenu));
            this.menuPanel = new Perception.Controls.Extended_Controls.GradientPanel();
            this.chkCreateUserTable = new CheckBox();
            this.chkCreateUserKeys = new CheckBox();
            this.chkConfigurateDisplay = new CheckBox();
            this.chkGeneratingFormulas = new CheckBox();
            this.transparentLinedLabel2 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.btnExitEditMode = new Perception.Controls.Extended_Controls.HoverImageButton();
            this.chkUseOpenCloseSignals = new CheckBox();
            this.LineLabelOpenCloseControlling = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.chkUseTravelSignal = new CheckBox();
            this.LineLabelTravel = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cbxFrequency = new ComboBox();
            this.LineLabelSignalFrequency = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.lblFrequencyUnits = new Label();
            this.cbxTestSelection = new ComboBox();
            this.pnlPhaseSelection = new Panel();
            this.radioSinglePhase = new RadioButton();
            this.radioThreePhase = new RadioButton();
            this.LineLabelPhaseSelection = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.transparentLinedLabel1 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.toolTip1 = new ToolTip(this.components);
            this.menuPanel.SuspendLayout();
            this.pnlPhaseSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuPanel
            // 
            this.menuPanel.BorderColor = Color.FromArgb(27, 50, 95);
            this.menuPanel.Controls.Add(this.chkCreateUserTable);
            this.menuPanel.Controls.Add(this.chkCreateUserKeys);
            this.menuPanel.Controls.Add(this.chkConfigurateDisplay);
            this.menuPanel.Controls.Add(this.chkGeneratingFormulas);
            this.menuPanel.Controls.Add(this.transparentLinedLabel2);
            this.menuPanel.Controls.Add(this.btnExitEditMode);
            this.menuPanel.Controls.Add(this.chkUseOpenCloseSignals);
            this.menuPanel.Controls.Add(this.LineLabelOpenCloseControlling);
            this.menuPanel.Controls.Add(this.chkUseTravelSignal);
            this.menuPanel.Controls.Add(this.LineLabelTravel);
            this.menuPanel.Controls.Add(this.cbxFrequency);
            this.menuPanel.Controls.Add(this.LineLabelSignalFrequency);
            this.menuPanel.Controls.Add(this.lblFrequencyUnits);
            this.menuPanel.Controls.Add(this.cbxTestSelection);
            this.menuPanel.Controls.Add(this.pnlPhaseSelection);
            this.menuPanel.Controls.Add(this.LineLabelPhaseSelection);
            this.menuPanel.Controls.Add(this.transparentLinedLabel1);
            resources.ApplyResources(this.menuPanel, "menuPanel");
            this.menuPanel.GradientColor1 = Color.FromArgb(58, 137, 201);
            this.menuPanel.GradientColor2 = Color.FromArgb(43, 101, 149);
            this.menuPanel.LinearGradientMode = LinearGradientMode.Vertical;
            this.menuPanel.Name = "menuPanel";
            // 
            // chkCreateUserTable
            // 
            resources.ApplyResources(this.chkCreateUserTable, "chkCreateUserTable");
            this.chkCreateUserTable.BackColor = Color.Transparent;
            this.chkCreateUserTable.ForeColor = Color.White;
            this.chkCreateUserTable.Name = "chkCreateUserTable";
            // 
            // chkCreateUserKeys
            // 
            resources.ApplyResources(this.chkCreateUserKeys, "chkCreateUserKeys");
            this.chkCreateUserKeys.BackColor = Color.Transparent;
            this.chkCreateUserKeys.ForeColor = Color.White;
            this.chkCreateUserKeys.Name = "chkCreateUserKeys";
            // 
            // chkConfigurateDisplay
            // 
            resources.ApplyResources(this.chkConfigurateDisplay, "chkConfigurateDisplay");
            this.chkConfigurateDisplay.BackColor = Color.Transparent;
            this.chkConfigurateDisplay.ForeColor = Color.White;
            this.chkConfigurateDisplay.Name = "chkConfigurateDisplay";
            // 
            // chkGeneratingFormulas
            // 
            resources.ApplyResources(this.chkGeneratingFormulas, "chkGeneratingFormulas");
            this.chkGeneratingFormulas.BackColor = Color.Transparent;
            this.chkGeneratingFormulas.ForeColor = Color.White;
            this.chkGeneratingFormulas.Name = "chkGeneratingFormulas";
            // 
            // transparentLinedLabel2
            // 
            resources.ApplyResources(this.transparentLinedLabel2, "transparentLinedLabel2");
            this.transparentLinedLabel2.ForeColor = Color.White;
            this.transparentLinedLabel2.LineColor = Color.FromArgb(27, 50, 95);
            this.transparentLinedLabel2.LineShadowColor = Color.FromArgb(58, 137, 201);
            this.transparentLinedLabel2.Name = "transparentLinedLabel2";
            // 
            // btnExitEditMode
            // 
            resources.ApplyResources(this.btnExitEditMode, "btnExitEditMode");
            this.btnExitEditMode.BackColor = Color.Transparent;
            this.btnExitEditMode.FlatAppearance.BorderSize = 0;
            this.btnExitEditMode.FlatAppearance.MouseDownBackColor = Color.FromArgb(27, 50, 95);
            this.btnExitEditMode.FlatAppearance.MouseOverBackColor = Color.FromArgb(27, 50, 95);
            this.btnExitEditMode.ForeColor = Color.White;
            this.btnExitEditMode.HotForeColor = Color.Lime;
            this.btnExitEditMode.HotImage = Properties.Resources.back_arrow_green_30x30;
            this.btnExitEditMode.Image = Properties.Resources.back_arrow_white_30x30;
            this.btnExitEditMode.Name = "btnExitEditMode";
            this.btnExitEditMode.NormalForeColor = Color.White;
            this.btnExitEditMode.NormalImage = Properties.Resources.back_arrow_white_30x30;
            this.btnExitEditMode.Click += new System.EventHandler(this.ExitEditMode_Click);
            // 
            // chkUseOpenCloseSignals
            // 
            resources.ApplyResources(this.chkUseOpenCloseSignals, "chkUseOpenCloseSignals");
            this.chkUseOpenCloseSignals.BackColor = Color.Transparent;
            this.chkUseOpenCloseSignals.ForeColor = Color.White;
            this.chkUseOpenCloseSignals.Name = "chkUseOpenCloseSignals";
            this.chkUseOpenCloseSignals.CheckedChanged += new System.EventHandler(this.UseOpenCloseSignals_CheckedChanged);
            // 
            // LineLabelOpenCloseControlling
            // 
            resources.ApplyResources(this.LineLabelOpenCloseControlling, "LineLabelOpenCloseControlling");
            this.LineLabelOpenCloseControlling.ForeColor = Color.White;
            this.LineLabelOpenCloseControlling.LineColor = Color.FromArgb(27, 50, 95);
            this.LineLabelOpenCloseControlling.LineShadowColor = Color.FromArgb(58, 137, 201);
            this.LineLabelOpenCloseControlling.Name = "LineLabelOpenCloseControlling";
            // 
            // chkUseTravelSignal
            // 
            resources.ApplyResources(this.chkUseTravelSignal, "chkUseTravelSignal");
            this.chkUseTravelSignal.BackColor = Color.Transparent;
            this.chkUseTravelSignal.ForeColor = Color.White;
            this.chkUseTravelSignal.Name = "chkUseTravelSignal";
            this.chkUseTravelSignal.CheckedChanged += new System.EventHandler(this.UseTravelSignal_CheckedChanged);
            // 
            // LineLabelTravel
            // 
            resources.ApplyResources(this.LineLabelTravel, "LineLabelTravel");
            this.LineLabelTravel.ForeColor = Color.White;
            this.LineLabelTravel.LineColor = Color.FromArgb(27, 50, 95);
            this.LineLabelTravel.LineShadowColor = Color.FromArgb(58, 137, 201);
            this.LineLabelTravel.Name = "LineLabelTravel";
            // 
            // cbxFrequency
            // 
            this.cbxFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxFrequency.FormattingEnabled = true;
            this.cbxFrequency.Items.AddRange(new object[] {
            resources.GetString("cbxFrequency.Items"),
            resources.GetString("cbxFrequency.Items1")});
            resources.ApplyResources(this.cbxFrequency, "cbxFrequency");
            this.cbxFrequency.Name = "cbxFrequency";
            this.cbxFrequency.TextChanged += new System.EventHandler(this.Frequency_TextChanged);
            // 
            // LineLabelSignalFrequency
            // 
            resources.ApplyResources(this.LineLabelSignalFrequency, "LineLabelSignalFrequency");
            this.LineLabelSignalFrequency.ForeColor = Color.White;
            this.LineLabelSignalFrequency.LineColor = Color.FromArgb(27, 50, 95);
            this.LineLabelSignalFrequency.LineShadowColor = Color.FromArgb(58, 137, 201);
            this.LineLabelSignalFrequency.Name = "LineLabelSignalFrequency";
            // 
            // lblFrequencyUnits
            // 
            resources.ApplyResources(this.lblFrequencyUnits, "lblFrequencyUnits");
            this.lblFrequencyUnits.BackColor = Color.Transparent;
            this.lblFrequencyUnits.ForeColor = Color.White;
            this.lblFrequencyUnits.Name = "lblFrequencyUnits";
            // 
            // cbxTestSelection
            // 
            resources.ApplyResources(this.cbxTestSelection, "cbxTestSelection");
            this.cbxTestSelection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxTestSelection.FormattingEnabled = true;
            this.cbxTestSelection.Items.AddRange(new object[] {
            resources.GetString("cbxTestSelection.Items"),
            resources.GetString("cbxTestSelection.Items1"),
            resources.GetString("cbxTestSelection.Items2"),
            resources.GetString("cbxTestSelection.Items3")});
            this.cbxTestSelection.Name = "cbxTestSelection";
            this.cbxTestSelection.SelectedIndexChanged += new System.EventHandler(this.TestSelection_SelectedIndexChanged);
            // 
            // pnlPhaseSelection
            // 
            this.pnlPhaseSelection.BackColor = Color.Transparent;
            this.pnlPhaseSelection.Controls.Add(this.radioSinglePhase);
            this.pnlPhaseSelection.Controls.Add(this.radioThreePhase);
            resources.ApplyResources(this.pnlPhaseSelection, "pnlPhaseSelection");
            this.pnlPhaseSelection.Name = "pnlPhaseSelection";
            // 
            // radioSinglePhase
            // 
            resources.ApplyResources(this.radioSinglePhase, "radioSinglePhase");
            this.radioSinglePhase.BackColor = Color.Transparent;
            this.radioSinglePhase.Checked = true;
            this.radioSinglePhase.ForeColor = Color.White;
            this.radioSinglePhase.Name = "radioSinglePhase";
            this.radioSinglePhase.TabStop = true;
            this.radioSinglePhase.CheckedChanged += new System.EventHandler(this.PhaseSelection_CheckedChanged);
            // 
            // radioThreePhase
            // 
            resources.ApplyResources(this.radioThreePhase, "radioThreePhase");
            this.radioThreePhase.BackColor = Color.Transparent;
            this.radioThreePhase.ForeColor = Color.White;
            this.radioThreePhase.Name = "radioThreePhase";
            // 
            // LineLabelPhaseSelection
            // 
            resources.ApplyResources(this.LineLabelPhaseSelection, "LineLabelPhaseSelection");
            this.LineLabelPhaseSelection.ForeColor = Color.White;
            this.LineLabelPhaseSelection.LineColor = Color.FromArgb(27, 50, 95);
            this.LineLabelPhaseSelection.LineShadowColor = Color.FromArgb(58, 137, 201);
            this.LineLabelPhaseSelection.Name = "LineLabelPhaseSelection";
            // 
            // transparentLinedLabel1
            // 
            resources.ApplyResources(this.transparentLinedLabel1, "transparentLinedLabel1");
            this.transparentLinedLabel1.ForeColor = Color.White;
            this.transparentLinedLabel1.LineColor = Color.FromArgb(27, 50, 95);
            this.transparentLinedLabel1.LineShadowColor = Color.FromArgb(58, 137, 201);
            this.transparentLinedLabel1.Name = "transparentLinedLabel1";
            // 
            // SetupMainMenu
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.menuPanel);
            this.Name = "SetupMainMenu";
            this.menuPanel.ResumeLayout(false);
            this.menuPanel.PerformLayout();
            this.pnlPhaseSelection.ResumeLayout(false);
            this.pnlPhaseSelection.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
