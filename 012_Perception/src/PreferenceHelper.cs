/*
 * Finds per-user settings left by an earlier install and copies them into the current per-user
 * configuration, rewriting the old type prefix on the way. PreferenceConversionRequired runs first
 * and returns the path of the chosen legacy user.config. ConvertPreferences takes that path and
 * writes the converted text to the current user.config location. It then converts the default
 * workspace file from the old common data folder into the new one. Failures are traced or reported
 * rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Perception.Serialization;
using Perception.Win32;

namespace Perception
{
	public class PreferenceHelper
	{
		private string m_strOriginalSearchPathMisc;
		private string m_strNewSearchPathMisc;
		/// <summary>
		/// Folder names under the local application data folder that are searched for legacy
		/// user.config files.
		/// </summary>
		private List<string> _oldLocations = new List<string>
		{
				@"MISADEX_Test_and_Measurement",
				@"SELDAVIK"
		};

		public PreferenceHelper()
		{
			this.m_strOriginalSearchPathMisc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MISADEX Test and Measurement", "MISADEX Veltara Perception");
			this.m_strNewSearchPathMisc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SELDAVIK", "Perception");
		}

		/// <summary>
		/// Replaces the legacy search list with the single given folder name. The workspace folders
		/// are the same as in the parameterless constructor.
		/// </summary>
		public PreferenceHelper(string OriginalSearchPath, string NewSearchPath)
		{
			this._oldLocations.Clear();
			this._oldLocations.Add(OriginalSearchPath);
			string sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MISADEX Test and Measurement");
			this.m_strOriginalSearchPathMisc = Path.Combine(sPath, "MISADEX Veltara Perception");
			string strNewPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SELDAVIK");
			this.m_strNewSearchPathMisc = Path.Combine(strNewPath, "Perception");
		}

		public bool PreferenceConversionRequired(out string OriginalPreferencesPath)
		{
			OriginalPreferencesPath = String.Empty;
			try
			{
				//Check if converted settings file exist in destination folder
				try
				{
					// If a current user.config already exists, false is returned. If its path
					// cannot be resolved, the search goes on.
					Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
					if (File.Exists(config.FilePath))
					{
						Trace.TraceWarning("Preferences found {0} ", config.FilePath);
						return false;
					}
				}

				catch
				{
					// Cannot find the user.config file, look in old locations
				}

				// Check if any new windows config file exist at the old locations
				List<string> allFiles = new List<string>();

				foreach (var oldLocation in this._oldLocations)
				{
					var fullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), oldLocation);
					if (Directory.Exists(fullPath))
					{
						string[] UserConfigFiles = null;
						// Searches every subfolder, so user.config files at any depth below the
						// old location are collected.
						UserConfigFiles = Directory.GetFiles(fullPath, @"user.config", SearchOption.AllDirectories);
						allFiles.AddRange(UserConfigFiles);
					}
				}

				if (allFiles.Count <= 0)
				{
					return false;
				}

				DateTime CriteriaTime = DateTime.MinValue;

				foreach(string File in allFiles)
				{
					Trace.TraceWarning("Original files found {0} ", File);
					// Only user.config files whose path contains a Perception.exe folder (any case) are
					// candidates. Others are only traced.
					if (File.IndexOf(Path.DirectorySeparatorChar + "Perception.exe", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						// Example: for candidates created at times T1 and then a later T2, the
						// first is taken because the path is still empty. The second then replaces
						// it because T2 > T1.
						DateTime FileTime = System.IO.File.GetCreationTime(File);

						// Try to find the last creation date or when OriginalPreferencesPath is not set
						// need to do this as the "_oldLocations" list is sorted by release date and not by config creation date
						if (FileTime > CriteriaTime || string.IsNullOrEmpty(OriginalPreferencesPath))
						{
							OriginalPreferencesPath = File;
							CriteriaTime = FileTime;
						}
					}
				}
			}
			catch(Exception e)
			{
				// A reported exception still leaves true as the result if a candidate was chosen
				// before it.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}

			return string.IsNullOrEmpty(OriginalPreferencesPath) ? false : true;
		}

		public string ConvertPreferences(string OriginalPreferencesPath)
		{
			try
			{
				Trace.TraceWarning("Starting Conversion");
				Configuration newconfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
				string destination = newconfig.FilePath;
				if (!Directory.Exists(Path.GetDirectoryName(destination)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(destination));
				}
				string content = File.ReadAllText(OriginalPreferencesPath);
				// Example: the old prefix in front of Perception.Settings gives
				// Perception.Perception.Settings after the first replacement. The second
				// replacement collapses that to Perception.Settings.
				string convertedContent = content.Replace("MISADEX.", "Perception.");
				convertedContent = convertedContent.Replace("Perception.Perception.", "Perception.");
				Trace.TraceWarning("user.config converted");
				// Overwrites any file at the destination. The returned path is empty only if a
				// step up to this point threw.
				File.WriteAllText(destination, convertedContent);
				Trace.TraceWarning("converted user.config written");
				// Errors in the workspace conversion are handled inside it and do not change the
				// returned path.
				ConvertQuickStart();
				return destination;
			}
			catch(Exception e)
			{
				Trace.TraceWarning("Exception in ConvertPreferences {0}", e.Message);
			}
			return string.Empty;
		}

		private void ConvertQuickStart()
		{

			try
			{
				Trace.TraceWarning("Starting ConvertQuickStart");
				string originalPath = Path.Combine(this.m_strOriginalSearchPathMisc, "Default.vwb");
				if (!File.Exists(originalPath))
				{
					Trace.TraceWarning("Original default VWB not found at location: {0}", originalPath);
					return;
				}
				using(Nss file = Nss.OpenNssFile(originalPath))
				{
					Stream tmp;
					// If the workspace region cannot be opened, nothing is written and nothing
					// further is traced.
					if (file.Open(NssRegion.WorkspaceFile, out tmp))
					{
						Trace.TraceWarning("NSS File opened: {0}", originalPath);
						NodeReplacer n = new NodeReplacer(tmp);
						n.ReplaceAllNodes();
						Trace.TraceWarning("Nodes replaced");
						if (!Directory.Exists(this.m_strNewSearchPathMisc))
						{
							Directory.CreateDirectory(this.m_strNewSearchPathMisc);
						}
						// The rewritten XML is saved with the .pVWB extension in the new folder,
						// which is created if needed.
						n.XmlDoc.Save(Path.Combine(this.m_strNewSearchPathMisc, @"Default.pVWB"));
						n.Dispose();
					}
				}
			}

			catch(Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}
	}
}
