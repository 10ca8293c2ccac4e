using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.Cloud.Interfaces;

namespace Perception.Cloud.SoftwareUpdate
{
	/// <summary>
	/// The software-update dialog: lists the newer versions the update service offers of the packages
	/// whose release type the application allows, and gives the installer of the one chosen with OK.
	/// A package's release type is allowed when all its bits are in the allowed types, so Beta allows
	/// Feature Preview and Release too.
	/// </summary>
	public partial class SELDAVIKUpdateInterface : Form
	{
		public SELDAVIKUpdateInterface(SELDAVIKUpdateManager manager, Dictionary<string, ISoftwarePackage> packages, IUpdateCheckCallback callback)
		{
			InitializeComponent();
			Text = callback.ApplicationName + " - Software update";
			chkStartupCheck.Checked = callback.AutoCheck;
			if (!manager.CheckConnectivity())
			{
				lblStatus.Text = "The update service cannot be reached.";
				return;
			}
			foreach (Update update in FindUpdates(manager, packages, callback))
			{
				lstUpdates.Items.Add(update);
			}
			if (lstUpdates.Items.Count > 0)
			{
				lblStatus.Text = "Updates are available (installed: " + callback.CurrentVersion + "):";
				lstUpdates.SelectedIndex = 0;
			}
			else
			{
				lblStatus.Text = callback.ApplicationName + " " + callback.CurrentVersion + " is up to date.";
			}
		}

		/// <summary>
		/// Raised with the new state when the user toggles the check for updates at start.
		/// </summary>
		public event EventHandler<bool> startupCheckToggled;

		/// <summary>
		/// The installer of the update chosen with OK; null when none was chosen.
		/// </summary>
		public string UpdateInstallerPath { get; private set; }

		/// <summary>
		/// Whether the update service offers a newer version of an allowed package; false when it cannot
		/// be reached.
		/// </summary>
		public static bool IsUpdateAvailableNoUI(Dictionary<string, ISoftwarePackage> packages, IUpdateCheckCallback callback)
		{
			var manager = new SELDAVIKUpdateManager();
			return manager.CheckConnectivity() && FindUpdates(manager, packages, callback).Any();
		}

		/// <summary>
		/// Whether the update service offers a version newer than currentVersion of one of the packages.
		/// </summary>
		public static bool IsUpdateAvailableNoUI(string[] packageNames, PerceptionVersion currentVersion)
		{
			var manager = new SELDAVIKUpdateManager();
			string installer;
			return manager.CheckConnectivity() && packageNames.Any(name => manager.GetLatestVersion(name, out installer) > currentVersion);
		}

		/// <summary>
		/// The newer versions of the allowed packages, newest first.
		/// </summary>
		private static IEnumerable<Update> FindUpdates(SELDAVIKUpdateManager manager, Dictionary<string, ISoftwarePackage> packages, IUpdateCheckCallback callback)
		{
			ReleaseType allowed = callback.AllowedReleaseTypes;
			PerceptionVersion current = callback.CurrentVersion;
			var updates = new List<Update>();
			foreach (KeyValuePair<string, ISoftwarePackage> package in packages.Where(p => allowed.HasFlag(p.Value.ReleaseType)))
			{
				string installer;
				PerceptionVersion version = manager.GetLatestVersion(package.Key, out installer);
				if (version > current)
				{
					updates.Add(new Update { Name = package.Value.Name, Version = version, Installer = installer });
				}
			}
			return updates.OrderByDescending(u => u.Version);
		}

		private void chkStartupCheck_CheckedChanged(object sender, EventArgs e)
		{
			startupCheckToggled?.Invoke(this, chkStartupCheck.Checked);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			UpdateInstallerPath = (lstUpdates.SelectedItem as Update)?.Installer;
		}

		private class Update
		{
			public string Name;
			public PerceptionVersion Version;
			public string Installer;

			public override string ToString()
			{
				return Name + " " + Version;
			}
		}
	}
}
