/*
 * Dialog that lets the user choose a torque channel's measuring time from a drop-down list. The
 * constructor fills the list from the channel's available times plus its current one and selects
 * the current one. Times below the first available entry are flagged and drawn on a yellow
 * background. Only when the dialog closes with OK is the selected time written back to the
 * channel; Escape or Cancel leave it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Core.Conversion;
using Perception.Controls.Extended_Controls;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;


namespace Perception.PowerWizard
{
	/// <summary>
	/// Dialog for changing the measuring time
	/// </summary>
	public partial class MeasuringTimeForm : PerceptionForm
	{
		#region Fields

		private List<double> _availableMeasuringTimes = new List<double>();
		private IPWDigitalTorqueChannel _channel;

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="MeasuringTimeForm"/> class.
		/// </summary>
		/// <param name="channel">The channel.</param>
		public MeasuringTimeForm(IPWDigitalTorqueChannel channel)
		{
			this.InitializeComponent();

			_channel = channel;

			this.toolTip.SetToolTip(this.lblMeasuringTime, Resources.IDS_TOOLTIP_TORQUE_MEASUREMENT_TIME);
			this.toolTip.SetToolTip(this.cmbMeasuringTime, Resources.IDS_TOOLTIP_TORQUE_MEASUREMENT_TIME);
			this.lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
			this.lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

			IReadOnlyList<double> availableMeasuringTimes = channel.AvailableMeasuringTimes;
            this.FillAvailableMeasuringTimes(availableMeasuringTimes, channel.MeasuringTime);

			this.UpdateMeasuringTimes();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// With a null list the combo box stays empty and nothing is selected.
		/// </summary>
		private void FillAvailableMeasuringTimes(IReadOnlyList<double> availableMeasuringTimes, double measuringTime)
		{
			this.cmbMeasuringTime.Items.Clear();

			if (availableMeasuringTimes == null)
			{
				return;
			}

			List<double> allMeasuringTimes = new List<double>(availableMeasuringTimes);

			int indexOfMeasuringTime = 0;

			// The current time is added when missing so it can still be shown and selected, and
			// the list is sorted again to keep it in order; e.g. available 0.1, 0.5, 1.0 with
			// current 0.05 gives 0.05, 0.1, 0.5, 1.0.
			if (!allMeasuringTimes.Contains(measuringTime))
			{
				allMeasuringTimes.Add(measuringTime);

				allMeasuringTimes.Sort();
			}

			foreach (var time in allMeasuringTimes)
			{
				// An item is flagged when it is smaller than the first available time, so in that
				// example only 0.05 gets the warning.
				int iIndex = this.cmbMeasuringTime.Items.Add(new MeasuringTimeComboBoxItem(time,
																	  availableMeasuringTimes.Count > 0 && time < availableMeasuringTimes[0]));

				// Exact equality finds the current time because that same value was inserted
				// above.
				if (time == measuringTime)
				{
					indexOfMeasuringTime = iIndex;
				}
			}

			if (indexOfMeasuringTime >= 0)
			{
                this.cmbMeasuringTime.SelectedIndex = indexOfMeasuringTime;
			}

		}


		private void UpdateMeasuringTimes()
		{
			if (_channel == null || _channel.AvailableMeasuringTimes == null)
			{
				return;
			}

			_availableMeasuringTimes = new List<double>(_channel.AvailableMeasuringTimes);
		}

		private void OnDisposed(object sender, EventArgs e)
		{
		}

		#endregion

		#region Overrides

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				// The selected item decides the new time; with nothing selected the channel keeps
				// its value.
				var item = this.cmbMeasuringTime.SelectedItem as MeasuringTimeComboBoxItem;
				if (item != null)
				{
					_channel.MeasuringTime = item.MeasuringTime;
				}
			}

			base.OnFormClosing(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Masking with KeyCode drops the modifier bits, so Escape with Shift or Ctrl held also
			// cancels.
			if (((keyData) & (Keys.KeyCode)) == Keys.Escape)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return true;
			}

			return base.ProcessDialogKey(keyData);
		}

		#endregion

		#region Event Handling

		private void cmbMeasuringTime_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();

			string itemText = string.Empty;
			Color itemColor = e.ForeColor;

			// Index is -1 when the box draws with no item, in which case only an empty text is
			// drawn.
			if (e.Index >= 0)
			{
				itemText = this.cmbMeasuringTime.Items[e.Index].ToString();

				var item = this.cmbMeasuringTime.Items[e.Index] as MeasuringTimeComboBoxItem;

				// Warning items get black text on yellow, painted over whatever DrawBackground
				// drew, whether selected or not.
				if (item != null && item.Warning)
				{
					itemColor = Color.Black;

					using (SolidBrush brBackground = new SolidBrush(ColorHelper.SELDAVIK_ALARM_YELLOW))
					{
						e.Graphics.FillRectangle(brBackground, e.Bounds);
					}
				}
			}

			using (SolidBrush brush = new SolidBrush(itemColor))
			{
				using (StringFormat sf = new StringFormat())
				{
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Center;

					e.Graphics.DrawString(itemText,
										  e.Font,
										  brush,
										  e.Bounds,
										  sf);
				}
			}

			e.DrawFocusRectangle();
		}

		#endregion
	}

    internal class MeasuringTimeComboBoxItem
    {
        private bool _warning;

        public MeasuringTimeComboBoxItem(double value, bool warning = false)
        {
            _measuringTime = value;
            // The text is built once here and returned by ToString, which the combo box uses to
            // draw the item.
            _friendlyName = FloatingPoint.ConvertDoubleToString(value, 4, "s") + "s";
            _warning = warning;
        }

        public override string ToString()
        {
            return _friendlyName;
        }

        public double MeasuringTime
        {
            get
            {
                return _measuringTime;
            }
        }

        public bool Warning
        {
            get
            {
                return _warning;
            }
        }

        private double   _measuringTime = double.NaN;
        private string _friendlyName = String.Empty;
    }
}
