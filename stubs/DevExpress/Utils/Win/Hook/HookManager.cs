// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils.Win.Hook), written from the Perception callers.
// This stand-in installs no Windows hooks (there is no Windows API here), so the table of the default manager
// holds only entries that callers put there themselves.
using System.Collections.Generic;

namespace DevExpress.Utils.Win.Hook
{
	/// <summary>
	/// The table of per-thread hook entries, keyed by thread id.
	/// </summary>
	public class HookManager
	{
		private static readonly HookManager s_Default = new HookManager();

		public static HookManager DefaultManager { get { return s_Default; } }

		public Dictionary<int, HookInfo> HookHash { get; } = new Dictionary<int, HookInfo>();
	}
}
