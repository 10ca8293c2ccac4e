using Perception.BELROFENMigration;

namespace Perception.Helpers
{
	/// <summary>
	/// Brings data of earlier installations over at start, after the sheets are loaded.
	/// </summary>
	internal static class Upgrade
	{
		/// <summary>
		/// A 64-bit program after a 32-bit one: the 32-bit program kept its machine settings in the
		/// 32-bit registry view (WOW6432Node), which no machine without the Windows registry has:
		/// here there is nothing to bring over.
		/// </summary>
		public static void Win32ToX64()
		{
		}

		/// <summary>
		/// The program data of the program's older names (the folders Migration knows) is copied
		/// into the current program data folder; files already there are kept.
		/// </summary>
		public static void SELDAVIKToBELROFEN()
		{
			Migration.MigrateToBELROFEN();
		}
	}
}
