/*
 * A meter tile fixed at 25 pixels high that shows a centred header text on white with a one-pixel
 * border, and offers a context menu entry to rename it. The text lives in the Properties of the
 * data source's provider, so the rename dialog reads and writes it there and then repaints. The
 * border takes the skin's active colour while the meter is Active.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.PowerWizard.Interfaces;
using Perception.DXperience;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
	/// <summary>
	/// This is a power wizard meter showing a header text
	/// </summary>
	internal partial class HeaderPowerWizardMeter : PowerWizardMeterBase
	{
		#region Constructors
		/// <summary>
		/// Create a HeaderPowerWizardMeter object
		/// </summary>
		public HeaderPowerWizardMeter(PowerWizardMeterContainer powerWizardMeterContainer, 
									  IPWDataProvidersSetup 		dataProvidersSetup, 
									  DataConsumerMeterDataSource dataSource,
									  PWMeterStyles				meterStyle)
			: base(powerWizardMeterContainer, dataProvidersSetup, dataSource, meterStyle)
		{
			InitializeComponent();
			this.tsmiRenameHeader.Click += tsmiRenameHeader_Click;
		}
		#endregion

		#region Properties

		public string HeaderText
		{
			get
			{
				// Any null link in the chain yields null, which paints no text, and the setter
				// then drops the value.
				return this.DataSource?.DataProvider?.Properties?.Text;
			}
			set
			{
				var props = this.DataSource?.DataProvider?.Properties;
				if (props != null)
				{
					props.Text = value;
				}
			}
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// Clean up any resources being used
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Events

		protected override void OnDisposed(object sender, EventArgs e)
		{
			// Undoes the Click handler attached in the constructor.
			this.tsmiRenameHeader.Click -= tsmiRenameHeader_Click;

			base.OnDisposed(sender, e);
		}

		/// <summary>
		/// OnSizeChanged
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if(this.IsHandleCreated)
			{
				Resized();
			}
		}

		/// <summary>
		/// OnHandleCreated
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			Resized();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Resized
		/// </summary>
		private void Resized()
		{
			// The width is left to the container; only the height is pinned, both on handle
			// creation and on every later resize.
			this.Height = 25;
		}

		public override Color BorderColor
		{
			get
			{
				// The active colour overrides whatever was set; the setter still stores the value
				// for when the meter is inactive.
				if (this.Active)
				{ 
					return BELROFENSkin.ActiveItemBackground;
				}

				return base.BorderColor;
			}
			set
			{
				base.BorderColor = value;
			}
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Shrinking by one pixel keeps the right and bottom border lines inside the control,
			// since DrawRectangle covers Width+1 by Height+1 pixels.
			Rectangle r = this.DisplayRectangle;
			r.Width--;
			r.Height--;

			e.Graphics.FillRectangle(Brushes.White, r);

			using (Pen pen = new Pen(this.BorderColor, 1))
			{
				e.Graphics.DrawRectangle(pen, r);
			}

			using (StringFormat strFormat = new StringFormat())
			{
				strFormat.Alignment = StringAlignment.Center;
				strFormat.LineAlignment = StringAlignment.Center;

				using (Brush textBrush = new SolidBrush(ColorHelper.SELDAVIK_DARK_BLUE))
				{
					e.Graphics.DrawString(this.HeaderText, this.Font, textBrush, r, strFormat);
				}
			}
		}


		/// <summary>
		/// to change the text of the header
		/// </summary>
		private void tsmiRenameHeader_Click(object sender, EventArgs e)
		{
			using (RenameForm rf = new RenameForm(Resources.IDS_HEADER_TEXT_CAPTION))
			{
				string currentText = this.HeaderText;
                rf.RenameText = currentText;

				// On Cancel the header text stays as it was; Invalidate makes OnPaint show the new
				// text at once.
				if (rf.ShowDialog(this) == DialogResult.OK)
				{
					this.HeaderText = rf.RenameText;
					this.Invalidate();
				}
			}
		}


		#endregion
	}
}
