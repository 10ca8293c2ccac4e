using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls.DigitalMeter;
using Perception.PowerWizard.Interfaces;
using Perception.DXperience;

namespace Perception.PowerWizard
{
	/// <summary>
	/// This is a simple blank power wizard meter
	/// </summary>
	internal partial class BlankPowerWizardMeter : PowerWizardMeterBase
	{
		#region Constructors
		/// <summary>
		/// Create a BlankPowerWizardMeter object
		/// </summary>
		public BlankPowerWizardMeter(PowerWizardMeterContainer powerWizardMeterContainer, 
									 IPWDataProvidersSetup 		dataProvidersSetup, 
									 DataConsumerMeterDataSource dataSource,
									 PWMeterStyles				meterStyle)
			: base(powerWizardMeterContainer, dataProvidersSetup, dataSource, meterStyle)
		{
			InitializeComponent();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the auto size behaviour for the meter
		/// This is an explicit override for the protected property in base class
		/// Mennce is can only be used internally in Perception.Controls-Assembly
		/// </summary>
		public override DigitalMeter.AutoSizeBehaviourStyle AutoSizeBehaviour
		{
			get
			{
				return base.AutoSizeBehaviour;
			}
			// The setter is internal. It re-runs sizing only once the handle exists, because
			// OnHandleCreated sizes the meter the first time.
			internal set
			{
				base.AutoSizeBehaviour = value;

				if(this.IsHandleCreated)
				{
					Resized();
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
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Events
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
			// The aspect ratio depends only on whether the Small style flag is clear.
			double aspectRatio = DigitalMeter.GetAspectRatio(((MeterStyle & PWMeterStyles.Small) != PWMeterStyles.Small));
			// FlexibleHeight derives the height from the width; otherwise the width is derived
			// from the height. Example: width 210, horizontal padding 10, ratio 0.5 gives a height
			// of vertical padding + 100.
			if(this.AutoSizeBehaviour == DigitalMeter.AutoSizeBehaviourStyle.FlexibleHeight)
			{
				this.Height = Padding.Vertical + (int)((this.Width - Padding.Horizontal) * aspectRatio);
			}
			else
			{
				this.Width = Padding.Horizontal + (int)((this.Height - Padding.Vertical) / aspectRatio);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle r = DisplayRectangle;
			// The rectangle is shrunk by one pixel so the right and bottom edges of DrawRectangle
			// stay inside the client area.
			r.Width--;
			r.Height--;
			using (Pen pen = new Pen(ColorHelper.SELDAVIK_DARK_BLUE, 1))
			{
				e.Graphics.DrawRectangle(pen, r);
			}
		}
		#endregion
	}
}
