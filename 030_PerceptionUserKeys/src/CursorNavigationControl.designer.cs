namespace Perception.UserKeys
{
    partial class CursorNavigationControl
    {
        private System.ComponentModel.IContainer components ;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            this.CleanUp(); // has to be done to clean up generated controls
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated Method InitializeComponent
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CursorNavigationControl));
            this.toolTip1 = new DevExpress.Utils.ToolTipController(this.components);
            this.btnPrevTrigger = new System.Windows.Forms.Button();
            this.btnNextTrigger = new System.Windows.Forms.Button();
            this.btnGotoMax = new System.Windows.Forms.Button();
            this.btnGotoXPosition = new System.Windows.Forms.Button();
            this.btnGotoMin = new System.Windows.Forms.Button();
            this.btnSetInactiveCursor = new System.Windows.Forms.Button();
            this.btnSwapCursors = new System.Windows.Forms.Button();
            this.btnSlopeBetweenCursors = new System.Windows.Forms.Button();
            this.btnGotoLocalMaxForwards = new System.Windows.Forms.Button();
            this.btnGotoLocalMaxBackwards = new System.Windows.Forms.Button();
            this.btnGotoLocalMinForwards = new System.Windows.Forms.Button();
            this.btnGotoLocalMinBackwards = new System.Windows.Forms.Button();
            this.btnSearchNextLevelCrossing = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSearchPrevLevelCrossing = new System.Windows.Forms.Button();
            this.btnStepForward = new System.Windows.Forms.Button();
            this.btnStepBack = new System.Windows.Forms.Button();
            this.activeTraceControl = new Perception.UserKeys.Usercontrols.ActiveTraceControl();
            this.btnPreviousMarker = new System.Windows.Forms.Button();
            this.btnNextMarker = new System.Windows.Forms.Button();
            this.btnPrevVoiceMark = new System.Windows.Forms.Button();
            this.btnNextVoiceMark = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPrevTrigger
            // 
            this.btnPrevTrigger.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_trig_bck_icon_32x32;
            resources.ApplyResources(this.btnPrevTrigger, "btnPrevTrigger");
            this.btnPrevTrigger.Name = "btnPrevTrigger";
            this.toolTip1.SetToolTip(this.btnPrevTrigger, resources.GetString("btnPrevTrigger.ToolTip"));
            this.btnPrevTrigger.Click += new System.EventHandler(this.btnPrevTrigger_Click);
            // 
            // btnNextTrigger
            // 
            this.btnNextTrigger.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_trig_fwd_icon_32x32;
            resources.ApplyResources(this.btnNextTrigger, "btnNextTrigger");
            this.btnNextTrigger.Name = "btnNextTrigger";
            this.toolTip1.SetToolTip(this.btnNextTrigger, resources.GetString("btnNextTrigger.ToolTip"));
            this.btnNextTrigger.Click += new System.EventHandler(this.btnNextTrigger_Click);
            // 
            // btnGotoMax
            // 
            this.btnGotoMax.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_max_icon_32x32;
            resources.ApplyResources(this.btnGotoMax, "btnGotoMax");
            this.btnGotoMax.Name = "btnGotoMax";
            this.toolTip1.SetToolTip(this.btnGotoMax, resources.GetString("btnGotoMax.ToolTip"));
            this.btnGotoMax.Click += new System.EventHandler(this.btnGotoMax_Click);
            // 
            // btnGotoXPosition
            // 
            this.btnGotoXPosition.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_pos_icon_32x32;
            resources.ApplyResources(this.btnGotoXPosition, "btnGotoXPosition");
            this.btnGotoXPosition.Name = "btnGotoXPosition";
            this.toolTip1.SetToolTip(this.btnGotoXPosition, resources.GetString("btnGotoXPosition.ToolTip"));
            this.btnGotoXPosition.Click += new System.EventHandler(this.btnGotoXPosition_Click);
            // 
            // btnGotoMin
            // 
            this.btnGotoMin.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_min_icon_32x32;
            resources.ApplyResources(this.btnGotoMin, "btnGotoMin");
            this.btnGotoMin.Name = "btnGotoMin";
            this.toolTip1.SetToolTip(this.btnGotoMin, resources.GetString("btnGotoMin.ToolTip"));
            this.btnGotoMin.Click += new System.EventHandler(this.btnGotoMin_Click);
            // 
            // btnSetInactiveCursor
            // 
            this.btnSetInactiveCursor.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_goto_icon_32x32;
            resources.ApplyResources(this.btnSetInactiveCursor, "btnSetInactiveCursor");
            this.btnSetInactiveCursor.Name = "btnSetInactiveCursor";
            this.toolTip1.SetToolTip(this.btnSetInactiveCursor, resources.GetString("btnSetInactiveCursor.ToolTip"));
            this.btnSetInactiveCursor.Click += new System.EventHandler(this.btnSetInactiveCursor_Click);
            // 
            // btnSwapCursors
            // 
            this.btnSwapCursors.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_swap_icon_32x32;
            resources.ApplyResources(this.btnSwapCursors, "btnSwapCursors");
            this.btnSwapCursors.Name = "btnSwapCursors";
            this.toolTip1.SetToolTip(this.btnSwapCursors, resources.GetString("btnSwapCursors.ToolTip"));
            this.btnSwapCursors.Click += new System.EventHandler(this.btnSwapCursors_Click);
            // 
            // btnSlopeBetweenCursors
            // 
            this.btnSlopeBetweenCursors.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_slope_icon_32x32;
            resources.ApplyResources(this.btnSlopeBetweenCursors, "btnSlopeBetweenCursors");
            this.btnSlopeBetweenCursors.Name = "btnSlopeBetweenCursors";
            this.toolTip1.SetToolTip(this.btnSlopeBetweenCursors, resources.GetString("btnSlopeBetweenCursors.ToolTip"));
            this.btnSlopeBetweenCursors.Click += new System.EventHandler(this.btnSlopeBetweenCursors_Click);
            // 
            // btnGotoLocalMaxForwards
            // 
            this.btnGotoLocalMaxForwards.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_relmax_fwd_icon_32x32;
            resources.ApplyResources(this.btnGotoLocalMaxForwards, "btnGotoLocalMaxForwards");
            this.btnGotoLocalMaxForwards.Name = "btnGotoLocalMaxForwards";
            this.toolTip1.SetToolTip(this.btnGotoLocalMaxForwards, resources.GetString("btnGotoLocalMaxForwards.ToolTip"));
            this.btnGotoLocalMaxForwards.Click += new System.EventHandler(this.btnGotoLocalMaxForwards_Click);
            // 
            // btnGotoLocalMaxBackwards
            // 
            this.btnGotoLocalMaxBackwards.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_relmax_bck_icon_32x32;
            resources.ApplyResources(this.btnGotoLocalMaxBackwards, "btnGotoLocalMaxBackwards");
            this.btnGotoLocalMaxBackwards.Name = "btnGotoLocalMaxBackwards";
            this.toolTip1.SetToolTip(this.btnGotoLocalMaxBackwards, resources.GetString("btnGotoLocalMaxBackwards.ToolTip"));
            this.btnGotoLocalMaxBackwards.Click += new System.EventHandler(this.btnGotoLocalMaxBackwards_Click);
            // 
            // btnGotoLocalMinForwards
            // 
            this.btnGotoLocalMinForwards.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_relmin_fwd_icon_32x32;
            resources.ApplyResources(this.btnGotoLocalMinForwards, "btnGotoLocalMinForwards");
            this.btnGotoLocalMinForwards.Name = "btnGotoLocalMinForwards";
            this.toolTip1.SetToolTip(this.btnGotoLocalMinForwards, resources.GetString("btnGotoLocalMinForwards.ToolTip"));
            this.btnGotoLocalMinForwards.Click += new System.EventHandler(this.btnGotoLocalMinForwards_Click);
            // 
            // btnGotoLocalMinBackwards
            // 
            this.btnGotoLocalMinBackwards.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_relmin_bck_icon_32x32;
            resources.ApplyResources(this.btnGotoLocalMinBackwards, "btnGotoLocalMinBackwards");
            this.btnGotoLocalMinBackwards.Name = "btnGotoLocalMinBackwards";
            this.toolTip1.SetToolTip(this.btnGotoLocalMinBackwards, resources.GetString("btnGotoLocalMinBackwards.ToolTip"));
            this.btnGotoLocalMinBackwards.Click += new System.EventHandler(this.btnGotoLocalMinBackwards_Click);
            // 
            // btnSearchNextLevelCrossing
            // 
            this.btnSearchNextLevelCrossing.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_lvl_fwd_icon_32x32;
            resources.ApplyResources(this.btnSearchNextLevelCrossing, "btnSearchNextLevelCrossing");
            this.btnSearchNextLevelCrossing.Name = "btnSearchNextLevelCrossing";
            this.toolTip1.SetToolTip(this.btnSearchNextLevelCrossing, resources.GetString("btnSearchNextLevelCrossing.ToolTip"));
            this.btnSearchNextLevelCrossing.Click += new System.EventHandler(this.btnSearchNextLevelCrossing_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertiesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // btnSearchPrevLevelCrossing
            // 
            this.btnSearchPrevLevelCrossing.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_lvl_bck_icon_32x32;
            resources.ApplyResources(this.btnSearchPrevLevelCrossing, "btnSearchPrevLevelCrossing");
            this.btnSearchPrevLevelCrossing.Name = "btnSearchPrevLevelCrossing";
            this.toolTip1.SetToolTip(this.btnSearchPrevLevelCrossing, resources.GetString("btnSearchPrevLevelCrossing.ToolTip"));
            this.btnSearchPrevLevelCrossing.Click += new System.EventHandler(this.btnSearchPrevLevelCrossing_Click);
            // 
            // btnStepForward
            // 
            this.btnStepForward.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_step_fwd_icon_32x32;
            resources.ApplyResources(this.btnStepForward, "btnStepForward");
            this.btnStepForward.Name = "btnStepForward";
            this.toolTip1.SetToolTip(this.btnStepForward, resources.GetString("btnStepForward.ToolTip"));
            this.btnStepForward.Click += new System.EventHandler(this.btnStepForward_Click);
            // 
            // btnStepBack
            // 
            this.btnStepBack.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_step_bck_icon_32x32;
            resources.ApplyResources(this.btnStepBack, "btnStepBack");
            this.btnStepBack.Name = "btnStepBack";
            this.toolTip1.SetToolTip(this.btnStepBack, resources.GetString("btnStepBack.ToolTip"));
            this.btnStepBack.Click += new System.EventHandler(this.btnStepBack_Click);
            // 
            // activeTraceControl
            // 
            resources.ApplyResources(this.activeTraceControl, "activeTraceControl");
            this.activeTraceControl.Name = "activeTraceControl";
            this.toolTip1.SetToolTip(this.activeTraceControl, resources.GetString("activeTraceControl.ToolTip"));
            // 
            // btnPreviousMarker
            // 
            this.btnPreviousMarker.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_marker_bck_icon_32x32;
            resources.ApplyResources(this.btnPreviousMarker, "btnPreviousMarker");
            this.btnPreviousMarker.Name = "btnPreviousMarker";
            this.toolTip1.SetToolTip(this.btnPreviousMarker, resources.GetString("btnPreviousMarker.ToolTip"));
            this.btnPreviousMarker.Click += new System.EventHandler(this.btnPreviousMarker_Click);
            // 
            // btnNextMarker
            // 
            this.btnNextMarker.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_marker_fwd_icon_32x32;
            resources.ApplyResources(this.btnNextMarker, "btnNextMarker");
            this.btnNextMarker.Name = "btnNextMarker";
            this.toolTip1.SetToolTip(this.btnNextMarker, resources.GetString("btnNextMarker.ToolTip"));
            this.btnNextMarker.Click += new System.EventHandler(this.btnNextMarker_Click);
            // 
            // btnPrevVoiceMark
            // 
            this.btnPrevVoiceMark.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_voicemark_bck_icon_32x32;
            resources.ApplyResources(this.btnPrevVoiceMark, "btnPrevVoiceMark");
            this.btnPrevVoiceMark.Name = "btnPrevVoiceMark";
            this.toolTip1.SetToolTip(this.btnPrevVoiceMark, resources.GetString("btnPrevVoiceMark.ToolTip"));
            this.btnPrevVoiceMark.Click += new System.EventHandler(this.btnPrevVoiceMark_Click);
            // 
            // btnNextVoiceMark
            // 
            this.btnNextVoiceMark.Image = global::Perception.UserKeys.Properties.Resources.curs_ctrl_voicemark_fwd_icon_32x32;
            resources.ApplyResources(this.btnNextVoiceMark, "btnNextVoiceMark");
            this.btnNextVoiceMark.Name = "btnNextVoiceMark";
            this.toolTip1.SetToolTip(this.btnNextVoiceMark, resources.GetString("btnNextVoiceMark.ToolTip"));
            this.btnNextVoiceMark.Click += new System.EventHandler(this.btnNextVoiceMark_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            // 
            // CursorNavigationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.btnPrevVoiceMark);
            this.Controls.Add(this.btnNextVoiceMark);
            this.Controls.Add(this.btnPreviousMarker);
            this.Controls.Add(this.btnNextMarker);
            this.Controls.Add(this.btnStepForward);
            this.Controls.Add(this.btnStepBack);
            this.Controls.Add(this.btnSearchNextLevelCrossing);
            this.Controls.Add(this.btnSearchPrevLevelCrossing);
            this.Controls.Add(this.btnGotoLocalMaxForwards);
            this.Controls.Add(this.btnGotoLocalMaxBackwards);
            this.Controls.Add(this.btnGotoLocalMinForwards);
            this.Controls.Add(this.btnGotoLocalMinBackwards);
            this.Controls.Add(this.activeTraceControl);
            this.Controls.Add(this.btnSlopeBetweenCursors);
            this.Controls.Add(this.btnSwapCursors);
            this.Controls.Add(this.btnSetInactiveCursor);
            this.Controls.Add(this.btnGotoMin);
            this.Controls.Add(this.btnGotoXPosition);
            this.Controls.Add(this.btnGotoMax);
            this.Controls.Add(this.btnNextTrigger);
            this.Controls.Add(this.btnPrevTrigger);
            this.Name = "CursorNavigationControl";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        private DevExpress.Utils.ToolTipController toolTip1;
        private System.Windows.Forms.Button btnPrevTrigger;
        private System.Windows.Forms.Button btnNextTrigger;
        private System.Windows.Forms.Button btnGotoMax;
        private System.Windows.Forms.Button btnGotoXPosition;
        private System.Windows.Forms.Button btnGotoMin;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Button btnSetInactiveCursor;
        private System.Windows.Forms.Button btnSwapCursors;
        private System.Windows.Forms.Button btnSlopeBetweenCursors;
        private Usercontrols.ActiveTraceControl activeTraceControl;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button btnGotoLocalMaxForwards;
        private System.Windows.Forms.Button btnGotoLocalMaxBackwards;
        private System.Windows.Forms.Button btnGotoLocalMinForwards;
        private System.Windows.Forms.Button btnGotoLocalMinBackwards;
        private System.Windows.Forms.Button btnSearchNextLevelCrossing;
        private System.Windows.Forms.Button btnSearchPrevLevelCrossing;
        private System.Windows.Forms.Button btnStepForward;
        private System.Windows.Forms.Button btnStepBack;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.Button btnPreviousMarker;
        private System.Windows.Forms.Button btnNextMarker;
        private System.Windows.Forms.Button btnPrevVoiceMark;
        private System.Windows.Forms.Button btnNextVoiceMark;
    }
}
