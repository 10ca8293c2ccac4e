/*
 * Shows a group's automatic start, stop and restart settings, and the state of its conditional
 * start/stop, as a two-column list. Everything is read once in the constructor through the group's
 * out-parameter getters, so the list does not follow later changes. In each row, the getter's
 * enabled flag chooses between a formatted value and a fixed word such as Manual or Never.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception
{
	/// <summary>
	/// Control > Conditional start/stop: the automatic start, stop and restart settings of a group
	/// and the state of its conditional start/stop, as the acquisition system reports them.
	/// </summary>
	internal class ConditionalStartStopForm : Form
	{
		private readonly ListView m_Settings = new ListView();

		public ConditionalStartStopForm(CtrlGroup group)
		{
			Text = "Conditional start/stop";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 220);
			m_Settings.Dock = DockStyle.Fill;
			m_Settings.View = View.Details;
			m_Settings.Columns.Add("Setting", 140);
			m_Settings.Columns.Add("Value", 260);
			Controls.Add(m_Settings);

			// The same enabled flag and time variables are reused by the getters below; each call
			// sets them before they are read.
			bool enabled;
			CtrlAcquisitionConditionalSSMode status;
			DateTime startTime, stopTime;
			group.GetAcquisitionAutoControlStatus(out enabled, out status, out startTime, out stopTime);
			Add("Conditional start/stop", enabled ? status.ToString() : "Off");

			CtrlAcquisitionStartMode startMode;
			DateTime time;
			group.GetAcquisitionStartSettings(CtrlAcquisitionStartItem.AUTO, out enabled, out startMode, out time);
			Add("Start", enabled ? startMode + At(time) : "Manual");

			CtrlAcquisitionStopMode stopMode;
			double duration;
			group.GetAcquisitionStopSettings(CtrlAcquisitionStopItem.AUTO, out enabled, out stopMode, out time, out duration);
			Add("Stop", enabled ? stopMode + At(time) + " (" + duration.ToString(CultureInfo.CurrentCulture) + " s)" : "Manual");

			CtrlAcquisitionRestartMode restartMode;
			double delay;
			int restarts;
			group.GetAcquisitionRestartSettings(CtrlAcquisitionRestartItem.AUTO, out enabled, out restartMode, out duration, out delay, out restarts);
			// With 3 restarts and a delay of 5, the row reads "<mode>, 3 time(s), delay 5 s".
			Add("Restart", enabled ? string.Format(CultureInfo.CurrentCulture, "{0}, {1} time(s), delay {2} s", restartMode, restarts, delay) : "Never");
		}

		/// <summary>
		/// DateTime.MinValue stands for no time and gives an empty string, so the row shows only
		/// the mode. Any other time gets a leading space and the user's culture format.
		/// </summary>
		private static string At(DateTime time)
		{
			return time == DateTime.MinValue ? string.Empty : " " + time.ToString(CultureInfo.CurrentCulture);
		}

		private void Add(string name, string value)
		{
			m_Settings.Items.Add(new ListViewItem(new[] { name, value }));
		}
	}
}
