using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.EngineCommon;
using Perception.ILO.Engine;

namespace Perception
{
	/// <summary>
	/// Control > Reboot: the connected mainframes to pick from; Reboot disconnects each chosen
	/// mainframe and connects it again with the settings it had, its recorders back in their groups.
	/// </summary>
	internal class RebootSystemsForm : Form
	{
		private readonly CheckedListBox m_MainFrames = new CheckedListBox();
		private readonly Button m_Reboot = new Button();

		public RebootSystemsForm()
		{
			Text = "Reboot";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 220);
			m_MainFrames.SetBounds(12, 12, 296, 160);
			m_MainFrames.CheckOnClick = true;
			m_Reboot.SetBounds(224, 182, 84, 26);
			m_Reboot.Text = "Reboot";
			m_Reboot.Click += (s, e) => { Reboot(m_MainFrames.CheckedItems.Cast<string>().ToList()); Close(); };
			Controls.AddRange(new Control[] { m_MainFrames, m_Reboot });
			CtrlAcquisitionSystem system = EngineHelper.Engine;
			if (system != null)
				foreach (CtrlMainFrame mainFrame in system.MainFrames)
					m_MainFrames.Items.Add(mainFrame.Name, true);
		}

		/// <summary>Reconnects each named mainframe with its own settings.</summary>
		internal static void Reboot(IList<string> names)
		{
			CtrlAcquisitionSystem system = EngineHelper.Engine;
			foreach (string name in names)
			{
				CtrlMainFrame mainFrame = system.MainFrames[name];
				if (mainFrame == null) continue;
				byte[] settings = System.Text.Encoding.UTF8.GetBytes(mainFrame.OfflineConfiguration);
				mainFrame.Disconnect();
				CtrlMainFrame connected = null;
				system.Configuration.CfgMainFrames[name].Connect(string.Empty, string.Empty, string.Empty, settings, ref connected);
				if (connected == null) continue;
				foreach (CtrlRecorder recorder in connected.Recorders)
					system.Groups.AddRecorderToGroup(recorder);
			}
		}
	}
}
