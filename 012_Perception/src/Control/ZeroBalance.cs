using System.Windows.Forms;
using Perception.Common;
using Perception.EngineCommon;
using Perception.ILO.Engine;

namespace Perception
{
	/// <summary>
	/// Control > Balance: balances (or undoes the balance of) every channel of the acquisition
	/// system by a balance trigger mark of the whole system. The acquisition system here offers no
	/// balance command: the user is told so, with the number of channels that stay as they are.
	/// </summary>
	internal static class ZeroBalance
	{
		public static void DoZeroBalance(IWin32Window owner)
		{
			Report(owner, "Balance");
		}

		public static void UndoZeroBalance(IWin32Window owner)
		{
			Report(owner, "Undo balance");
		}

		private static void Report(IWin32Window owner, string action)
		{
			CtrlAcquisitionSystem system = EngineHelper.Engine;
			int channels = 0;
			if (system != null)
			{
				foreach (CtrlMainFrame mainFrame in system.MainFrames)
					foreach (CtrlRecorder recorder in mainFrame.Recorders)
						channels += recorder.Channels.Count;
			}
			PerceptionMessageBox.Show(owner, string.Format("The acquisition system offers no balance command; {0} channel(s) left unchanged.", channels),
				action, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
