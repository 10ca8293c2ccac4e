/*
 * A Windows Forms control shows a differential image centred in its area, with four channel
 * pickers around it. Torque (M) combos sit to the left, speed (n) combos to the right, with an A
 * row above the centre and a B row below. The constructor builds the designer controls, styles
 * them, sets the measurement method, fills the combos from its config setup, lays them out and
 * hooks them, in that order. Resizing runs the layout again, and painting draws only the image.
 * The phase and type overrides map each combo to side 1 or 2 and to a digital or analog type,
 * matching the choice made when the combos were filled.
 */
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using UIInvokers = Perception.Core.ExtensionMethods.UIInvokers;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
	[ExcludeFromCodeCoverage]
	class eAxleMM_UserControl : CustomChannelSelection<MechanicalConfigurationSetupRequirements>
    {
        private IContainer components;
        private ToolTip toolTip1;
        private Label lbl_M_A;
        private Label lbl_n_A;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_M_Channel_A;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_n_Channel_A;
        private Label lbl_n_B;
        private Label lbl_M_B;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_n_Channel_B;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_M_Channel_B;

		/// <summary>
		/// Order matters here. The fields exist only after InitializeComponent, and SetConfigSetup
		/// reads MeasurementMethod, so SetMeasurementMethod must come first. PositionLabels runs
		/// after the combos are filled so their widths reflect the selected text.
		/// </summary>
		public eAxleMM_UserControl(IPWMeasurementMethod measurementMethod)
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			// Needed to allow the images to have transparent backgrounds.
			this.SetStyle(
				ControlStyles.SupportsTransparentBackColor
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer, true);

			// Repaint on resize, since the images are centred on the control.
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			DiagramHelper.InitControls(lbl_M_A, cmb_M_Channel_A);
			DiagramHelper.InitControls(lbl_n_A, cmb_n_Channel_A);
			DiagramHelper.InitControls(lbl_M_B, cmb_M_Channel_B);
			DiagramHelper.InitControls(lbl_n_B, cmb_n_Channel_B);

            SetMeasurementMethod(measurementMethod);
			SetConfigSetup(_measurementMethod?.ConfigSetup);
			PositionLabels();

			HookUI();

			// The combo event handlers are removed when the control is disposed.
			this.Disposed += OnDisposed;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			PositionLabels();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			this.DrawMeasurementMethod(e.Graphics);
		}

        /// <summary>
        /// Equalises widths across A and B so the columns line up, then places the rows 66 pixels
        /// from the vertical centre. With Height 300 and 21-pixel combos, the A rows start at y 84
        /// and the B rows at y 195, ending at 216. M controls sit flush against the image's left
        /// edge with the combo nearest to it. n controls start at the image's right edge with the
        /// label nearest to it.
        /// </summary>
        protected override void PositionLabels()
        {
            this.InvokeOnUI(() =>
            {
                var yCenter = (this.Height / 2);

                var separator = 66;
                var lblMWidth = DiagramHelper.GetMaxWidthFromControls(0, this.lbl_M_A, this.lbl_M_B);
                var cmbMWidth = DiagramHelper.GetMaxWidthFromControls(0, this.cmb_M_Channel_A, this.cmb_M_Channel_B);
                var lblNWidth = DiagramHelper.GetMaxWidthFromControls(0, this.lbl_n_A, this.lbl_n_B);
                var cmbNWidth = DiagramHelper.GetMaxWidthFromControls(0, this.cmb_n_Channel_A, this.cmb_n_Channel_B);
                this.lbl_M_A.Width = lblMWidth;
                this.cmb_M_Channel_A.Width = cmbMWidth;
                this.lbl_M_B.Width = lblMWidth;
                this.cmb_M_Channel_B.Width = cmbMWidth;
                this.lbl_n_A.Width = lblNWidth;
                this.cmb_n_Channel_A.Width = cmbNWidth;
                this.lbl_n_B.Width = lblNWidth;
                this.cmb_n_Channel_B.Width = cmbNWidth;

                this.cmb_M_Channel_A.Top = this.lbl_M_A.Top = yCenter - separator;
                this.cmb_n_Channel_A.Top = this.lbl_n_A.Top = yCenter - separator;
                // Every B control takes its top from the n-B combo's height, so labels and combos
                // in a row share one top.
                this.cmb_M_Channel_B.Top = this.lbl_M_B.Top = yCenter + separator - this.cmb_n_Channel_B.Height;
                this.cmb_n_Channel_B.Top = this.lbl_n_B.Top = yCenter + separator - this.cmb_n_Channel_B.Height;

                this.cmb_M_Channel_A.Left = this.ImageLeft - this.cmb_M_Channel_A.Width;
                this.lbl_M_A.Left = this.cmb_M_Channel_A.Left - this.lbl_M_A.Width;
                this.lbl_n_A.Left = this.ImageRight;
                this.cmb_n_Channel_A.Left = this.lbl_n_A.Right;
                this.cmb_M_Channel_B.Left = this.ImageLeft - this.cmb_M_Channel_B.Width;
                this.lbl_M_B.Left = this.cmb_M_Channel_B.Left - this.lbl_M_B.Width;
                this.lbl_n_B.Left = this.ImageRight;
                this.cmb_n_Channel_B.Left = this.lbl_n_B.Right;

                toolTip1.SetToolTip(this.cmb_M_Channel_A, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(this.cmb_n_Channel_A, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(this.cmb_M_Channel_B, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(this.cmb_n_Channel_B, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });
        }

        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI(() =>
            {
                // A positive digital torque channel count selects digital torque; zero or less
                // selects analog. Index 0 fills side A and index 1 fills side B.
                var theCapsM = MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount);
                var typeM = theCapsM > 0 ? PWChannelType.DigitalTorque : PWChannelType.AnalogTorque;
                this.FillChannelCombo(configSetup, this.cmb_M_Channel_A, 0, typeM);
                this.FillChannelCombo(configSetup, this.cmb_M_Channel_B, 1, typeM);

                var theCapsN = MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount);
                var typeN = theCapsN > 0 ? PWChannelType.DigitalSpeed : PWChannelType.AnalogSpeed;
                this.FillChannelCombo(configSetup, this.cmb_n_Channel_A, 0, typeN);
                this.FillChannelCombo(configSetup, this.cmb_n_Channel_B, 1, typeN);
            });
        }

        /// <summary>
        /// Side A combos map to 1; every other object, including both B combos, maps to 2.
        /// </summary>
        protected override int GetPhaseFromControl(object callingControl)
        {
            if (callingControl == this.cmb_n_Channel_A ||
                callingControl == this.cmb_M_Channel_A)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Speed combos get a speed type and any other object gets a torque type, each digital when
        /// the matching capability count is positive. SetConfigSetup uses the same rule, so a
        /// combo's type agrees with how it was filled.
        /// </summary>
        protected override PWChannelType GetTypeFromControl(object control)
        {
            var theCapsN = MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount);
            if (control == this.cmb_n_Channel_A ||
                control == this.cmb_n_Channel_B)
            {
                if (theCapsN > 0)
                {
                    return PWChannelType.DigitalSpeed;
                }
            }

            if (control == this.cmb_n_Channel_A ||
                control == this.cmb_n_Channel_B)
            {
                return PWChannelType.AnalogSpeed;
            }

            var theCapsM = MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount);
            if (theCapsM > 0)
            {
                return PWChannelType.DigitalTorque;
            }

            return PWChannelType.AnalogTorque;
        }

        /// <summary>
        /// Left edge of the image when centred horizontally; with Width 500 and a 200-wide image it
        /// is 150, and ImageRight is 350.
        /// </summary>
        private int ImageLeft
        {
            get
            {
                var image = Resources.IMG_MECH_DIFFERENTIAL;
                return ((Width / 2) - (image.Width / 2));
            }
        }

        private int ImageRight
        {
            get
            {
                var image = Resources.IMG_MECH_DIFFERENTIAL;
                return ((Width / 2) + (image.Width / 2));
            }
        }

        private void DrawMeasurementMethod(Graphics graphics)
        {
            var image = Resources.IMG_MECH_DIFFERENTIAL;
            int x = ImageLeft;
            // The image is also centred vertically, on the same centre line that PositionLabels
            // measures its rows from.
            int y = (Height - image.Height) / 2;
            var destRect = new Rectangle(x, y, image.Width, image.Height);
            graphics.DrawImage(
                image,
                destRect);
        }

		/// <summary>
		/// Every combo hooked here is unhooked in UnhookUI on disposal, so a new combo must be
		/// added to both.
		/// </summary>
		private void HookUI()
		{
			this.HookComboBox(this.cmb_M_Channel_A);
			this.HookComboBox(this.cmb_n_Channel_A);
			this.HookComboBox(this.cmb_M_Channel_B);
			this.HookComboBox(this.cmb_n_Channel_B);
		}

		private void UnhookUI()
		{
			this.UnhookComboBox(this.cmb_M_Channel_A);
			this.UnhookComboBox(this.cmb_n_Channel_A);
			this.UnhookComboBox(this.cmb_M_Channel_B);
			this.UnhookComboBox(this.cmb_n_Channel_B);
		}

		#region Event Handlers

		private void OnDisposed(object sender, EventArgs e)
		{
			this.UnhookUI();
		}

		/// <summary>
		/// components owns the tooltip created in InitializeComponent, so disposing it releases the
		/// tooltip as well.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Control properties come from the resource file through ApplyResources. AutoScaleMode
		/// None turns off automatic scaling, so the pixel offsets in PositionLabels apply
		/// unchanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(eAxleMM_UserControl));
            this.lbl_M_A = new Label();
            this.lbl_n_A = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.lbl_n_B = new Label();
            this.lbl_M_B = new Label();
            this.cmb_n_Channel_B = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.cmb_M_Channel_B = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.cmb_n_Channel_A = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.cmb_M_Channel_A = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.SuspendLayout();

            resources.ApplyResources(this.lbl_M_A, "lbl_M_A");
            this.lbl_M_A.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_M_A.Name = "lbl_M_A";
            resources.ApplyResources(this.lbl_n_A, "lbl_n_A");
            lbl_n_A.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            lbl_n_A.Name = "lbl_n_A";
            resources.ApplyResources(this.lbl_n_B, "lbl_n_B");
            this.lbl_n_B.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_n_B.Name = "lbl_n_B";
            resources.ApplyResources(this.lbl_M_B, "lbl_M_B");
            lbl_M_B.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            lbl_M_B.Name = "lbl_M_B";
            resources.ApplyResources(this.cmb_n_Channel_B, "cmb_n_Channel_B");
            this.cmb_n_Channel_B.Name = "cmb_n_Channel_B";
            resources.ApplyResources(this.cmb_M_Channel_B, "cmb_M_Channel_B");
            this.cmb_M_Channel_B.Name = "cmb_M_Channel_B";
            resources.ApplyResources(this.cmb_n_Channel_A, "cmb_n_Channel_A");
            this.cmb_n_Channel_A.Name = "cmb_n_Channel_A";
            resources.ApplyResources(this.cmb_M_Channel_A, "cmb_M_Channel_A");
            this.cmb_M_Channel_A.Name = "cmb_M_Channel_A";
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(cmb_n_Channel_B);
            Controls.Add(lbl_n_B);
            Controls.Add(cmb_M_Channel_B);
            Controls.Add(lbl_M_B);
            Controls.Add(cmb_n_Channel_A);
            Controls.Add(lbl_n_A);
            Controls.Add(cmb_M_Channel_A);
            Controls.Add(lbl_M_A);
            Name = "eAxleMM_UserControl";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
        #endregion
    }
}
