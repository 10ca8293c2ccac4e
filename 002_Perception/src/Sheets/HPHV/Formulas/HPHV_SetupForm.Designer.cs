namespace Perception.Sheets.HPHV.Formulas
{
    partial class HPHV_SetupForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPHV_SetupForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageShortCircuitOC = new System.Windows.Forms.TabPage();
            this.shortCircuitOC1 = new ShortCircuitOC();
            this.tabPageNoLoad = new System.Windows.Forms.TabPage();
            this.shortCircuitNoLoad1 = new ShortCircuitNoLoad();
            this.tabPageSymmetricalPowerFactor = new System.Windows.Forms.TabPage();
            this.symmetricalPowerFactor1 = new SymmetricalPowerFactor();
            this.mainMenu1 = new SetupMainMenu();
            this.tabControl1.SuspendLayout();
            this.tabPageShortCircuitOC.SuspendLayout();
            this.tabPageNoLoad.SuspendLayout();
            this.tabPageSymmetricalPowerFactor.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageShortCircuitOC);
            this.tabControl1.Controls.Add(this.tabPageNoLoad);
            this.tabControl1.Controls.Add(this.tabPageSymmetricalPowerFactor);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageShortCircuitOC
            // 
            this.tabPageShortCircuitOC.Controls.Add(this.shortCircuitOC1);
            resources.ApplyResources(this.tabPageShortCircuitOC, "tabPageShortCircuitOC");
            this.tabPageShortCircuitOC.Name = "tabPageShortCircuitOC";
            // 
            // shortCircuitOC1
            // 
            this.shortCircuitOC1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(242)))), ((int)(((byte)(249)))));
            resources.ApplyResources(this.shortCircuitOC1, "shortCircuitOC1");
            this.shortCircuitOC1.Frequency = 50;
            this.shortCircuitOC1.FrequencySupported = true;
            this.shortCircuitOC1.Name = "shortCircuitOC1";
            this.shortCircuitOC1.OpenCloseSignalsSupport = true;
            this.shortCircuitOC1.SplitterDistance = 230;
            this.shortCircuitOC1.ThreePhase = true;
            this.shortCircuitOC1.ThreePhaseSupported = true;
            this.shortCircuitOC1.Title = "Short Circuit OC / OCO";
            this.shortCircuitOC1.TravelSupported = true;
            this.shortCircuitOC1.UseOpenCloseControllingSignal = true;
            this.shortCircuitOC1.UseTravelSignal = false;
            this.shortCircuitOC1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitterHasBeenMoved);
            // 
            // tabPageNoLoad
            // 
            this.tabPageNoLoad.Controls.Add(this.shortCircuitNoLoad1);
            resources.ApplyResources(this.tabPageNoLoad, "tabPageNoLoad");
            this.tabPageNoLoad.Name = "tabPageNoLoad";
            // 
            // shortCircuitNoLoad1
            // 
            this.shortCircuitNoLoad1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(242)))), ((int)(((byte)(249)))));
            resources.ApplyResources(this.shortCircuitNoLoad1, "shortCircuitNoLoad1");
            this.shortCircuitNoLoad1.Frequency = 50;
            this.shortCircuitNoLoad1.FrequencySupported = true;
            this.shortCircuitNoLoad1.Name = "shortCircuitNoLoad1";
            this.shortCircuitNoLoad1.OpenCloseSignalsSupport = true;
            this.shortCircuitNoLoad1.SplitterDistance = 230;
            this.shortCircuitNoLoad1.ThreePhase = true;
            this.shortCircuitNoLoad1.ThreePhaseSupported = true;
            this.shortCircuitNoLoad1.Title = "No-Load";
            this.shortCircuitNoLoad1.TravelSupported = true;
            this.shortCircuitNoLoad1.UseOpenCloseControllingSignal = true;
            this.shortCircuitNoLoad1.UseTravelSignal = false;
            this.shortCircuitNoLoad1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitterHasBeenMoved);
            // 
            // tabPageSymmetricalPowerFactor
            // 
            this.tabPageSymmetricalPowerFactor.Controls.Add(this.symmetricalPowerFactor1);
            resources.ApplyResources(this.tabPageSymmetricalPowerFactor, "tabPageSymmetricalPowerFactor");
            this.tabPageSymmetricalPowerFactor.Name = "tabPageSymmetricalPowerFactor";
            // 
            // symmetricalPowerFactor1
            // 
            this.symmetricalPowerFactor1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(242)))), ((int)(((byte)(249)))));
            resources.ApplyResources(this.symmetricalPowerFactor1, "symmetricalPowerFactor1");
            this.symmetricalPowerFactor1.Frequency = 50;
            this.symmetricalPowerFactor1.FrequencySupported = true;
            this.symmetricalPowerFactor1.Name = "symmetricalPowerFactor1";
            this.symmetricalPowerFactor1.OpenCloseSignalsSupport = false;
            this.symmetricalPowerFactor1.SplitterDistance = 230;
            this.symmetricalPowerFactor1.ThreePhase = true;
            this.symmetricalPowerFactor1.ThreePhaseSupported = true;
            this.symmetricalPowerFactor1.Title = "Symmetrical Powerfactor";
            this.symmetricalPowerFactor1.TravelSupported = false;
            this.symmetricalPowerFactor1.UseOpenCloseControllingSignal = true;
            this.symmetricalPowerFactor1.UseTravelSignal = false;
            this.symmetricalPowerFactor1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitterHasBeenMoved);
            // 
            // mainMenu1
            // 
            resources.ApplyResources(this.mainMenu1, "mainMenu1");
            this.mainMenu1.Frequency = 50;
            this.mainMenu1.Name = "mainMenu1";
            this.mainMenu1.SelectedTest = 0;
            this.mainMenu1.ShowFrequencyEntry = true;
            this.mainMenu1.ShowOpenCloseSignalsEntry = true;
            this.mainMenu1.ShowPhaseSelection = true;
            this.mainMenu1.ShowTravelEntry = true;
            this.mainMenu1.ThreePhase = false;
            this.mainMenu1.UseOpenCloseSignals = false;
            this.mainMenu1.UseTravelSignal = false;
            this.mainMenu1.OnSelectedIndexChanged += new SetupMainMenu.OnTestChangedEventHandler(this.MainMenu1_OnSelectedIndexChanged);
            this.mainMenu1.OnPhaseSelectionChanged += new OnBooleanValueChangedEventHandler(this.MainMenu1_OnPhaseSelectionChanged);
            this.mainMenu1.OnUseTravelSignalChanged += new OnBooleanValueChangedEventHandler(this.MainMenu1_OnUseTravelSignalChanged);
            this.mainMenu1.OnUseOpenCloseControllingSignalChanged += new OnBooleanValueChangedEventHandler(this.MainMenu1_OnUseOpenCloseControllingSignalChanged);
            this.mainMenu1.OnFrequencyChanged += new SetupMainMenu.OnFrequencyChangedEventHandler(this.MainMenu1_OnFrequencyChanged);
            this.mainMenu1.OnExitEditModeRequest += new OnBooleanValueChangedEventHandler(this.MainMenu1_OnExitEditModeRequest);
            // 
            // HPHV_SetupForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(170)))), ((int)(((byte)(183)))));
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.mainMenu1);
            this.Name = "HPHV_SetupForm";
            this.Load += new System.EventHandler(this.HPHV_SetupForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPageShortCircuitOC.ResumeLayout(false);
            this.tabPageNoLoad.ResumeLayout(false);
            this.tabPageSymmetricalPowerFactor.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private SetupMainMenu mainMenu1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageShortCircuitOC;
        private System.Windows.Forms.TabPage tabPageNoLoad;
        private ShortCircuitOC shortCircuitOC1;
        private ShortCircuitNoLoad shortCircuitNoLoad1;
        private System.Windows.Forms.TabPage tabPageSymmetricalPowerFactor;
        private SymmetricalPowerFactor symmetricalPowerFactor1;
    }
}
