/*
 * Receives power-down progress through the COM-visible ICtrlPowerDownProgress interface, keeps the
 * latest system and local action texts, and passes each update and the final completion on to
 * in-process subscribers as events.
 */
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception
{
	[System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	class PowerDownProgress : ICtrlPowerDownProgress
	{
		#region Members

		object m_lock = new object();
		private string m_SystemText = string.Empty;		// to keep last system hardware action text for showing
		private string m_LocalText = string.Empty;		// to keep last local hardware action text for showing
		#endregion

		#region Events and delegates

		internal delegate void NewActionDelegate(string SystemText, string LocalText);
		internal event NewActionDelegate NewAction;
		internal event MethodInvoker Finished;
		#endregion

		#region Functions

		#region ICtrlPowerDownProgress Members

		public void CurrentAction(string SystemText, string LocalText)
		{
			m_SystemText = SystemText;
			m_LocalText = LocalText;

			// Handlers run synchronously on the caller's thread; with no subscribers the texts are
			// only stored.
			if (NewAction != null)
			{
				NewAction(SystemText, LocalText);
			}
		}


		public void DoFinished()
		{
			// Finished carries no data, and the stored texts are left as they were.
			if (Finished != null)
			{
				Finished();
			}
		}

		#endregion

		#endregion
	}
}
