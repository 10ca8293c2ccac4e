using System.Drawing;
using System.Windows.Forms;
using Perception.EngineCommon;
using Perception.Interfaces;

namespace Perception
{
	/// <summary>
	/// The health item of the status bar (and the channel-error panel) opens the problem details:
	/// one window listing the problems the acquisition system and its parts report. A second
	/// click brings the open window to the front with a fresh list.
	/// </summary>
	internal class ProblemProviderInformationProvider
	{
		private static readonly ProblemProviderInformationProvider s_Instance = new ProblemProviderInformationProvider();
		private Form m_Details;
		private ListView m_List;

		public static ProblemProviderInformationProvider Instance
		{
			get { return s_Instance; }
		}

		public void ShowOrActivateDetails(IWin32Window owner)
		{
			if (m_Details == null || m_Details.IsDisposed)
			{
				m_Details = new Form { Text = "Problems", ClientSize = new Size(420, 260), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false };
				m_List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
				m_List.Columns.Add("Source", 160);
				m_List.Columns.Add("Problem", 240);
				m_Details.Controls.Add(m_List);
				m_Details.Show(owner);
			}
			Fill(EngineHelper.Engine as IProblemProvider);
			m_Details.Activate();
		}

		private void Fill(IProblemProvider system)
		{
			m_List.Items.Clear();
			if (system == null) return;
			for (int i = 0; i < system.AggregateProblemCount; i++)
			{
				IProblem problem = system.AggregateProblem(i);
				IProblemProvider source = problem as IProblemProvider;
				m_List.Items.Add(new ListViewItem(new[] { source != null ? source.Name : system.Name, problem.ID.ToString() }));
			}
		}
	}
}
