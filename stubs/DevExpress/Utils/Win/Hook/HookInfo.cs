// Stand-in for the outside DevExpress WinForms library (DevExpress.Utils.Win.Hook), written from the Perception callers.
using System;

namespace DevExpress.Utils.Win.Hook
{
	/// <summary>
	/// One thread's entry in the <see cref="HookManager"/> table.
	/// </summary>
	public class HookInfo
	{
		public int ThreadId { get; set; }

		/// <summary>Handle of the window hook for this thread; zero when none is installed.</summary>
		public IntPtr wndHookHandle;
	}
}
