/*
 * Manages files that hold per-user settings and other stored state. The static constructor
 * resolves the local and roaming user config paths once. RemoveSettings deletes those two files,
 * and the other Remove methods each delete files in the common application data folder.
 * UpgradeSettings carries a user config forward from the newest earlier version folder when the
 * current one is missing. Errors go to the percLib32 assertion helper instead of being thrown,
 * except for a failing copy during an upgrade.
 */
using System;
using System.Configuration;
using System.IO;
using Perception.XmlTools;
using Perception.Common;
using Perception.Win32;

namespace Perception
{
	internal abstract class SettingsHelper
	{
		private static string m_strUserConfigFileName;
		private static string m_strConfigLocal;
		private static string m_strConfigRoaming;

		static SettingsHelper()
		{
			// Each path is null if resolving it threw. The shared file name comes from the local
			// path, or from the roaming path if the local one is missing.
			m_strConfigLocal = GetConfigurationLocation(ConfigurationUserLevel.PerUserRoamingAndLocal);
			m_strConfigRoaming = GetConfigurationLocation(ConfigurationUserLevel.PerUserRoaming);

			if(!string.IsNullOrEmpty(m_strConfigLocal))
				m_strUserConfigFileName = System.IO.Path.GetFileName(m_strConfigLocal);
			else if(!string.IsNullOrEmpty(m_strConfigRoaming))
				m_strUserConfigFileName = System.IO.Path.GetFileName(m_strConfigRoaming);
		}

		public static void RemoveSettings()
		{
			// All three values must be known; otherwise neither file is deleted.
			if(string.IsNullOrEmpty(m_strConfigLocal) || string.IsNullOrEmpty(m_strConfigRoaming) || string.IsNullOrEmpty(m_strUserConfigFileName))
				return;

			try
			{
				if(File.Exists(m_strConfigLocal))
					File.Delete(m_strConfigLocal);

				if(File.Exists(m_strConfigRoaming))
					File.Delete(m_strConfigRoaming);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal static void RemoveEngineSettings()
		{
			try
			{
				string fileName = "percEngine.xml";
				string location = Folders.CommonApplicationData;
				location = Path.Combine(location, fileName);

				if(File.Exists(location))
					File.Delete(location);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal static void RemoveSheetStartupSettings()
		{
			try
			{
				string fileName = "SheetStartupSettings.xml";
				string location = Folders.CommonApplicationData;
				location = Path.Combine(location, fileName);

				if(File.Exists(location))
					File.Delete(location);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal static void RemoveUnitStrings()
		{
			try
			{
				string fileName = "UnitStrings.xml";
				string location = Folders.CommonApplicationData;
				location = Path.Combine(location, fileName);

				if(File.Exists(location))
					File.Delete(location);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal static void RemovePersistentInfo()
		{
			try
			{
				string fileName = "PersistentInfo.xml";
				string location = Folders.CommonApplicationData;
				location = Path.Combine(location, fileName);

				if(File.Exists(location))
					File.Delete(location);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		/// <summary>
		/// A missing GEN7t_sim folder makes GetFiles throw, and that error is reported like any
		/// other.
		/// </summary>
		internal static void RemoveGenSimulatorConfig()
		{
			try
			{
				string searchPath = System.IO.Path.Combine(Folders.CommonApplicationData, "GEN7t_sim");
				string[] configs = Directory.GetFiles(searchPath, "*.cfg");

				foreach(string config in configs)
				{
					if(File.Exists(config))
					{
						File.Delete(config);
					}
				}
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		internal static void RemoveStoragePerformanceResults()
		{
			try
			{
				string fileName = "StoragePerformanceResults.xml";
				string location = Folders.CommonApplicationData;
				location = Path.Combine(location, fileName);

				if(File.Exists(location))
					File.Delete(location);
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		public static void UpgradeSettings()
		{
			if(string.IsNullOrEmpty(m_strConfigLocal) || string.IsNullOrEmpty(m_strConfigRoaming) || string.IsNullOrEmpty(m_strUserConfigFileName))
				return;

			// The local and roaming files are upgraded independently, so one may be copied while
			// the other finds no earlier version.
			System.IO.FileInfo configLocalFile = new System.IO.FileInfo(m_strConfigLocal);
			System.IO.FileInfo configRoamingFile = new System.IO.FileInfo(m_strConfigRoaming);

			CopyPreviousSettings(configLocalFile);
			CopyPreviousSettings(configRoamingFile);
		}

		private static string GetConfigurationLocation(ConfigurationUserLevel UserLevel)
		{
			string str = null;

			try
			{
				str = ConfigurationManager.OpenExeConfiguration(UserLevel).FilePath;
			}
			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}

			return str;
		}

		/// <summary>
		/// Acts only when the file does not exist. It copies the config from the chosen earlier
		/// folder, creating the target folder first, and then deletes the whole earlier folder. A
		/// failing copy propagates to the caller, while a failing delete is only reported.
		/// </summary>
		private static void CopyPreviousSettings(System.IO.FileInfo fInfo)
		{
			if(!fInfo.Exists)
			{
				System.IO.DirectoryInfo prevDir = GetPreviousConfigDir(fInfo.DirectoryName);

				if(prevDir == null)
					return;

				if(!fInfo.Directory.Exists)
				{
					fInfo.Directory.Create();
				}

				System.IO.File.Copy(System.IO.Path.Combine(prevDir.FullName, m_strUserConfigFileName), fInfo.FullName);

				try
				{
					prevDir.Delete(true);
				}
				catch(Exception e)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				}
			}
		}

		/// <summary>
		/// Current is the folder that holds the config, and its parent holds one sibling folder per
		/// version. Siblings are tried in descending StringLogicalComparer order. Any that do not
		/// sort before Current, or that lack the config file, are skipped.
		/// </summary>
		private static System.IO.DirectoryInfo GetPreviousConfigDir(string Current)
		{
			System.IO.DirectoryInfo diLocal = new System.IO.DirectoryInfo(Current);
			System.IO.DirectoryInfo diVersionLocal = diLocal.Parent;

			if((diVersionLocal == null) || (!diVersionLocal.Exists))
				return null;

			System.IO.DirectoryInfo[] versions = diVersionLocal.GetDirectories("*", System.IO.SearchOption.TopDirectoryOnly);

			//newest to oldest
			Array.Sort(versions, delegate(System.IO.DirectoryInfo x, System.IO.DirectoryInfo y)
			{
				return -StringLogicalComparer.Default.Compare(x.Name, y.Name);
			});

			for(int i = 0; i < versions.Length; i++)
			{
				System.IO.DirectoryInfo di = versions[i];

				if(di == null)
					continue;
				if(!di.Exists)
					continue;
				// Example: with Current named 2.0 and siblings 3.0, 2.0, 1.5 and 1.0, the first
				// two are skipped. Then 1.5 is returned if it has the file, else 1.0, else null.
				if(StringLogicalComparer.Default.Compare(di.Name, diLocal.Name) >= 0)
					continue;
				if(!System.IO.File.Exists(System.IO.Path.Combine(di.FullName, m_strUserConfigFileName)))
					continue;

				return di;
			}

			return null;
		}
	}
}
