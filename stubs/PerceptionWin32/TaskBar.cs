// Stand-in for the Windows shell taskbar (application user model id and the jump list's recent
// files): this machine has no taskbar; the id and the recent files are kept in memory.
using System.Collections.Generic;

namespace Perception.Win32
{
	public static class TaskBar
	{
		private static readonly List<string> s_RecentFiles = new List<string>();

		/// <summary>The id under which the program's windows and jump list are grouped.</summary>
		public static string AppUserModelId { get; set; }

		/// <summary>The jump list's recent files, newest first.</summary>
		public static IReadOnlyList<string> RecentFiles
		{
			get { lock (s_RecentFiles) return s_RecentFiles.ToArray(); }
		}

		public static void AddRecentFile(string path)
		{
			lock (s_RecentFiles)
			{
				s_RecentFiles.Remove(path);
				s_RecentFiles.Insert(0, path);
			}
		}
	}
}
