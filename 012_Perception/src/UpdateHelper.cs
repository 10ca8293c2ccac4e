/*
 * Checks for newer releases and lets the user install one. Update decides at application start
 * whether a check runs at all and whether it starts silent. CheckForUpdates builds the three
 * release channels, optionally probes without UI, shows the update dialog and launches the
 * installer the user accepts. BackgroundUpdateChecker probes by channel name and current file
 * version, and signals only through its callback. The nested classes supply package and settings
 * data to the update interface.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using Perception.Cloud.Interfaces;
using Perception.Cloud.SoftwareUpdate;
using Perception.Common;

namespace Perception
{
	internal abstract class UpdateHelper
	{
		private const string PERCEPTION_RELEASE = "perception";
		private const string PERCEPTION_FEATURE_PREVIEW = "perception-featurepreview";
		private const string PERCEPTION_BETA = "perception-beta";
		private const string PERCEPTION_RELEASE_NAME = "Perception";
		private const string PERCEPTION_FEATURE_PREVIEW_NAME = "Perception Feature Preview";
		private const string PERCEPTION_BETA_NAME = "Perception Beta";

		public static void Update(RunType Flags, IWin32Window owner)
		{
			// Only an application start with startup checks enabled runs silently, and other run
			// types show the dialog directly. If reading the setting throws, the check still runs
			// with the dialog shown.
			bool autoCheck = false;

			try
			{
				if(Flags == RunType.AppStart)
				{
					//on startup, only update if set on properties.
					if(Properties.Settings.Default.CheckForUpdatesOnStartup)
						autoCheck = true;
					else
						return;
				}

			}
			catch(Exception e)
			{
				Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}

			CheckForUpdates(owner, autoCheck);
		}

		public static bool CheckForUpdates(IWin32Window owner, bool silent)
		{
			try
			{
				Dictionary<string, ISoftwarePackage> allPackages = new Dictionary<string, ISoftwarePackage>();

				allPackages.Add(PERCEPTION_RELEASE, new PerceptionSoftwarePackage(PERCEPTION_RELEASE_NAME, ReleaseType.Release));
				allPackages.Add(PERCEPTION_FEATURE_PREVIEW, new PerceptionSoftwarePackage(PERCEPTION_FEATURE_PREVIEW_NAME, ReleaseType.FeaturePreview));
				allPackages.Add(PERCEPTION_BETA, new PerceptionSoftwarePackage(PERCEPTION_BETA_NAME, ReleaseType.Beta));

				// In silent mode nothing is shown unless an update is available. False is returned
				// only for that no-update case; every other path, including a caught exception,
				// returns true.
				if(silent &&
				   !SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(allPackages, new PerceptionUpdateCheckCallback()))
				{
					return false;
				}

				var instance = new SELDAVIKUpdateInterface(new SELDAVIKUpdateManager(), allPackages, new PerceptionUpdateCheckCallback());
				instance.startupCheckToggled += UpdateInterface_startupCheckToggled;

				if(instance.ShowDialog(owner) == DialogResult.OK &&
				   !string.IsNullOrEmpty(instance.UpdateInstallerPath))
				{
					// Starts the installer as a separate process; this method does not wait for
					// it.
					Process.Start(instance.UpdateInstallerPath);
				}
			}
			catch(Exception e)
			{
				Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}

			return true;
		}
		protected UpdateHelper()
		{
		}

		/// <summary>
		/// Stores the startup-check choice the user made in the dialog.
		/// </summary>
		private static void UpdateInterface_startupCheckToggled(object sender, bool autoCheck)
		{
			if(autoCheck)
				Properties.Settings.Default.CheckForUpdatesOnStartup = true;
			else
				Properties.Settings.Default.CheckForUpdatesOnStartup = false;
		}

		internal delegate void UpdateFoundCallback();

		public class BackgroundUpdateChecker
		{
			UpdateFoundCallback callback;

			public BackgroundUpdateChecker(UpdateFoundCallback cbDelegate)
			{
				callback = cbDelegate;
			}

			public void UpdateCheck()
			{
				try
				{
					FileVersionInfo info = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
					// Formats the version as major, two-digit minor and four-digit build, so parts
					// 1, 2 and 34 give 1.02.0034.
					PerceptionVersion currentVersion = new PerceptionVersion(String.Format("{0}.{1:00}.{2:0000}", info.FileMajorPart, info.FileMinorPart, info.FileBuildPart));

					List<string> AllPackageNames = new List<string>();
					AllPackageNames.Add(PERCEPTION_RELEASE);
					AllPackageNames.Add(PERCEPTION_FEATURE_PREVIEW);

					// The beta channel is queried only from pre-release or private builds.
					if(info.IsPreRelease || info.IsPrivateBuild)
						AllPackageNames.Add(PERCEPTION_BETA);

					// The callback runs on the thread that called UpdateCheck, and only when an
					// update is found and a callback was given.
					if(SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(AllPackageNames.ToArray(), currentVersion) &&
					   callback != null)
					{
						callback();
					}
				}
				catch(Exception e)
				{
					Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				}
			}
		}

		#region Internal Implementations

		class PerceptionSoftwarePackage : ISoftwarePackage
		{
			string packageName;
			ReleaseType releaseType;

			public PerceptionSoftwarePackage(string packageName, ReleaseType releaseType)
			{
				this.packageName = packageName;
				this.releaseType = releaseType;
			}

			string ISoftwarePackage.Name
			{
				get
				{
					return packageName;
				}
			}

			ReleaseType ISoftwarePackage.ReleaseType
			{
				get
				{
					return releaseType;
				}
			}
		}

		class PerceptionUpdateCheckCallback : IUpdateCheckCallback
		{
			public PerceptionUpdateCheckCallback()
			{
			}

			bool IUpdateCheckCallback.AutoCheck
			{
				get
				{
					try
					{
						// Any error reading the setting is treated as off.
						return Properties.Settings.Default.CheckForUpdatesOnStartup;
					}
					catch { }

					return false;
				}
				set
				{
					Properties.Settings.Default.CheckForUpdatesOnStartup = value;
				}
			}

			PerceptionVersion IUpdateCheckCallback.CurrentVersion
			{
				get
				{
					FileVersionInfo info = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
					return new PerceptionVersion(String.Format("{0}.{1:00}.{2:0000}", info.FileMajorPart, info.FileMinorPart, info.FileBuildPart));
				}
			}

			ReleaseType IUpdateCheckCallback.AllowedReleaseTypes
			{
				get
				{
					try
					{
						// The stored integer is read as release flags, and pre-release or private
						// builds add Beta. Any error falls back to Release alone.
						ReleaseType permanentSetting = (ReleaseType)Properties.Settings.Default.PreferredReleaseType;

						//looks to see if this is a Release build
						FileVersionInfo info = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);

						if(info.IsPreRelease || info.IsPrivateBuild)
							permanentSetting |= ReleaseType.Beta;

						return permanentSetting;
					}
					catch { }

					return ReleaseType.Release;
				}
				set
				{
					Properties.Settings.Default.PreferredReleaseType = (int)value;
				}
			}

			string IUpdateCheckCallback.ApplicationName
			{
				get
				{
					return Application.ProductName;
				}
			}
		}

		#endregion
	}
}
