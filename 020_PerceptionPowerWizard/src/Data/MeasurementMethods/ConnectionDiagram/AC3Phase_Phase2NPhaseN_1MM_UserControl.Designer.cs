using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Perception.Controls;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.Interfaces;
using Perception.Core.ExtensionMethods;
using Perception.Core.Diagnostics;
using Perception.Controls.Extended_Controls;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [ExcludeFromCodeCoverage]
	internal class AC3Phase_Phase2NPhaseN_1MM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private ComboBox_AutoDropDownWidth cmb_i_1_Channel;
        private ComboBox_AutoDropDownWidth cmb_u_12_Channel;
        private ComboBox_AutoDropDownWidth cmb_i_3_Channel;
        private ComboBox_AutoDropDownWidth cmb_u_32_Channel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lbl_i_1;
        private System.Windows.Forms.Label lbl_u_12;
        private System.Windows.Forms.Label lbl_i_3;
        private System.Windows.Forms.Label lbl_u_32;

        public AC3Phase_Phase2NPhaseN_1MM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            InitializeComponent();

            SetStyle(
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);

            // Resize repaints the whole control, since the lines are laid out from its size.
            SetStyle(ControlStyles.ResizeRedraw, true);


            DiagramHelper.InitControls(lbl_i_1, cmb_i_1_Channel);
            DiagramHelper.InitControls(lbl_i_3, cmb_i_3_Channel);
            DiagramHelper.InitControls(lbl_u_12, cmb_u_12_Channel);
            DiagramHelper.InitControls(lbl_u_32, cmb_u_32_Channel);

            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);

            PositionLabels();
            HookUI();

            Disposed += OnDisposed;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PositionLabels();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawMeasurementMethod(e.Graphics);
        }

        protected override void PositionLabels()
        {
            this.InvokeOnUI(() =>
            {
                var lineQuarterHeight = Height / 4;
                var lineHalfHeight = lineQuarterHeight / 2;

                // Line rects
                var topRect = new Rectangle(0, lineHalfHeight - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
                var midRect = new Rectangle(0, topRect.Top + lineQuarterHeight, Width, DiagramHelper.LINE_HEIGHT);
                var bottomRect = new Rectangle(0, midRect.Top + lineQuarterHeight, Width, DiagramHelper.LINE_HEIGHT);

                // Squarestopify labels and comboboxes
                int maxWidth;

                maxWidth = DiagramHelper.GetMaxWidthFromControls(lbl_u_12.MinimumSize.Width, lbl_u_12, lbl_u_32);
                lbl_u_12.Width = maxWidth;
                lbl_u_32.Width = maxWidth;

                maxWidth = DiagramHelper.GetMaxWidthFromControls(cmb_u_12_Channel.MinimumSize.Width, cmb_u_12_Channel, cmb_u_32_Channel);
                cmb_u_12_Channel.Width = maxWidth;
                cmb_u_32_Channel.Width = maxWidth;

                lbl_u_12.Top = topRect.Bottom + (midRect.Top - topRect.Bottom - lbl_u_12.Height - cmb_u_12_Channel.Height) / 2;
                cmb_u_12_Channel.Top = lbl_u_12.Top + lbl_u_12.Height;
                lbl_u_12.Left = cmb_u_12_Channel.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                lbl_u_32.Top = midRect.Bottom + (bottomRect.Top - midRect.Bottom - lbl_u_32.Height - cmb_u_32_Channel.Height) / 2;
                cmb_u_32_Channel.Top = lbl_u_32.Top + lbl_u_32.Height;
                lbl_u_32.Left = cmb_u_32_Channel.Left = lbl_u_12.Left;

                maxWidth = DiagramHelper.GetMaxWidthFromControls(lbl_i_1.MinimumSize.Width, lbl_i_1, lbl_i_3, cmb_i_1_Channel, cmb_i_3_Channel);
                lbl_i_1.Width = maxWidth;
                lbl_i_3.Width = maxWidth;
                cmb_i_1_Channel.Width = maxWidth;
                cmb_i_3_Channel.Width = maxWidth;

                lbl_i_1.Top = topRect.Top - lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Top = topRect.Bottom + DiagramHelper.ARROW_MARGIN;
                lbl_i_3.Top = bottomRect.Top - lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Top = bottomRect.Bottom + DiagramHelper.ARROW_MARGIN;

                lbl_i_1.Left = Width - lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Left = Width - cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;
                lbl_i_3.Left = Width - lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Left = Width - cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

                toolTip1.SetToolTip(this.cmb_i_1_Channel, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(this.cmb_i_3_Channel, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(this.cmb_u_12_Channel, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(this.cmb_u_32_Channel, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });
        }

        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI(() =>
            {
                FillChannelCombo(configSetup, cmb_i_1_Channel, 0, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_i_3_Channel, 1, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_u_12_Channel, 0, PWChannelType.Voltage);
                FillChannelCombo(configSetup, cmb_u_32_Channel, 1, PWChannelType.Voltage);
            });
        }

        protected override int GetPhaseFromControl(object callingControl)
        {
            if (callingControl == cmb_i_1_Channel || callingControl == cmb_u_12_Channel)
                return 1;
            return 2;
        }

        protected override PWChannelType GetTypeFromControl(object control)
        {
            if (control == cmb_i_1_Channel || control == cmb_i_3_Channel)
                return PWChannelType.Current;
            return PWChannelType.Voltage;
        }

        private void DrawMeasurementMethod(Graphics graphics)
        {
            // Draw connections and arrows...
            var lineQuarterHeight = Height / 4;
            var lineHalfHeight = lineQuarterHeight / 2;

            // Line rects
            var topRect = new Rectangle(0, lineHalfHeight - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
            var midRect = new Rectangle(0, topRect.Top + lineQuarterHeight, Width, DiagramHelper.LINE_HEIGHT);
            var bottomRect = new Rectangle(0, midRect.Top + lineQuarterHeight, Width, DiagramHelper.LINE_HEIGHT);

            DiagramHelper.DrawHorizontalPhaseLine(graphics, topRect, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, midRect, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, bottomRect, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);

            var point = new Point(cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, topRect.Top - 3);
            var size = new Size(cmb_i_1_Channel.Right - point.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            var rect = new Rectangle(point, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, rect, Color.Red);

            point = new Point(cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH, bottomRect.Top - 3);
            size = new Size(cmb_i_3_Channel.Right - point.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            rect = new Rectangle(point, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, rect, Color.Red);

            rect = new Rectangle(lbl_u_12.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, topRect.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, midRect.Top - topRect.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowDown(graphics, rect, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

            rect = new Rectangle(lbl_u_32.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, midRect.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, bottomRect.Top - midRect.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowUp(graphics, rect, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);
        }

        private void HookUI()
        {
            HookComboBox(cmb_i_1_Channel);
            HookComboBox(cmb_i_3_Channel);
            HookComboBox(cmb_u_12_Channel);
            HookComboBox(cmb_u_32_Channel);
        }

        private void UnhookUI()
        {
            UnhookComboBox(cmb_i_1_Channel);
            UnhookComboBox(cmb_i_3_Channel);
            UnhookComboBox(cmb_u_12_Channel);
            UnhookComboBox(cmb_u_32_Channel);
        }

        private void OnChannelSelection(object sender, EventArgs e)
        {
            ChannelSelectionHandler(sender, e);
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUI();
        }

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AC3Phase_Phase2NPhaseN_1MM_UserControl));
            this.cmb_u_32_Channel = new ComboBox_AutoDropDownWidth();
            this.lbl_u_32 = new System.Windows.Forms.Label();
            this.cmb_i_3_Channel = new ComboBox_AutoDropDownWidth();
            this.lbl_i_3 = new System.Windows.Forms.Label();
            this.cmb_i_1_Channel = new ComboBox_AutoDropDownWidth();
            this.lbl_i_1 = new System.Windows.Forms.Label();
            this.cmb_u_12_Channel = new ComboBox_AutoDropDownWidth();
            this.lbl_u_12 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmb_u_32_Channel
            // 
            resources.ApplyResources(this.cmb_u_32_Channel, "cmb_u_32_Channel");
            this.cmb_u_32_Channel.Name = "cmb_u_32_Channel";
            // 
            // lbl_u_32
            // 
            resources.ApplyResources(this.lbl_u_32, "lbl_u_32");
            this.lbl_u_32.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_32.Name = "lbl_u_32";
            // 
            // cmb_i_3_Channel
            // 
            resources.ApplyResources(this.cmb_i_3_Channel, "cmb_i_3_Channel");
            this.cmb_i_3_Channel.Name = "cmb_i_3_Channel";
            // 
            // lbl_i_3
            // 
            resources.ApplyResources(this.lbl_i_3, "lbl_i_3");
            this.lbl_i_3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_i_3.Name = "lbl_i_3";
            // 
            // cmb_i_1_Channel
            // 
            resources.ApplyResources(this.cmb_i_1_Channel, "cmb_i_1_Channel");
            this.cmb_i_1_Channel.Name = "cmb_i_1_Channel";
            // 
            // lbl_i_1
            // 
            resources.ApplyResources(this.lbl_i_1, "lbl_i_1");
            this.lbl_i_1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_i_1.Name = "lbl_i_1";
            // 
            // cmb_u_12_Channel
            // 
            resources.ApplyResources(this.cmb_u_12_Channel, "cmb_u_12_Channel");
            this.cmb_u_12_Channel.Name = "cmb_u_12_Channel";
            // 
            // lbl_u_12
            // 
            resources.ApplyResources(this.lbl_u_12, "lbl_u_12");
            this.lbl_u_12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_12.Name = "lbl_u_12";
            // 
            // AC3Phase_Phase2NPhaseN_1MM_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cmb_u_32_Channel);
            this.Controls.Add(this.lbl_u_32);
            this.Controls.Add(this.cmb_i_3_Channel);
            this.Controls.Add(this.lbl_i_3);
            this.Controls.Add(this.cmb_i_1_Channel);
            this.Controls.Add(this.lbl_i_1);
            this.Controls.Add(this.cmb_u_12_Channel);
            this.Controls.Add(this.lbl_u_12);
            this.Name = "AC3Phase_Phase2NPhaseN_1MM_UserControl";
            this.ResumeLayout(false);

		}

		#endregion
	}
}
