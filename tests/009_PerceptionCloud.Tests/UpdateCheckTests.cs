/*
 * Tests the update check with the update service set to a folder named in
 * PERCEPTION_UPDATE_FOLDER. The constructor creates, under one subfolder per package key, a
 * version folder holding a setup file. The tests ask whether an update exists for different
 * allowed release types and package lists, then drive the update dialog through Dialogs.Run.
 * Dispose clears the variable and deletes the folder. The shared Dialogs collection keeps these
 * tests from running in parallel with the other dialog tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Perception.Cloud.Interfaces;
using Perception.Cloud.SoftwareUpdate;
using Xunit;

namespace Perception.Cloud.Tests
{
	/// <summary>
	/// The update check as the program makes it: the update service (a folder here) offers the release
	/// 8.64.24113, which is installed, and the beta 8.100.1, which is newer.
	/// </summary>
	[Collection("Dialogs")]
	public class UpdateCheckTests : IDisposable
	{
		private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "UpdateTests-" + Guid.NewGuid().ToString("N"));

		private readonly string m_BetaInstaller;

		/// <summary>
		/// The keys match the folder names under the update folder; the feature preview key has no
		/// folder, so it offers nothing.
		/// </summary>
		private readonly Dictionary<string, ISoftwarePackage> m_Packages = new Dictionary<string, ISoftwarePackage>
		{
			{ "perception", new Package("Perception", ReleaseType.Release) },
			{ "perception-featurepreview", new Package("Perception Feature Preview", ReleaseType.FeaturePreview) },
			{ "perception-beta", new Package("Perception Beta", ReleaseType.Beta) }
		};

		public UpdateCheckTests()
		{
			// This release folder's version equals the callback's current version, so it does not
			// count as an update.
			File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(m_Folder, "perception", "8.64.24113")).FullName, "PerceptionSetup.exe"), "setup");
			m_BetaInstaller = Path.Combine(Directory.CreateDirectory(Path.Combine(m_Folder, "perception-beta", "8.100.1")).FullName, "PerceptionBetaSetup.exe");
			File.WriteAllText(m_BetaInstaller, "setup");
			Environment.SetEnvironmentVariable("PERCEPTION_UPDATE_FOLDER", m_Folder);
		}

		[Fact]
		public void IsUpdateAvailableNoUI_OffersNewerVersionsOfAllowedReleaseTypesOnly()
		{
			// Only a caller that allows Beta sees the newer beta version; callers allowing Release
			// or FeaturePreview find only the installed release.
			Assert.False(SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(m_Packages, new Callback(ReleaseType.Release)));
			Assert.False(SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(m_Packages, new Callback(ReleaseType.FeaturePreview)));
			Assert.True(SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(m_Packages, new Callback(ReleaseType.Beta)));
			// The overload that takes package keys and a version: with the release key alone
			// nothing newer exists, and adding the beta key finds one.
			Assert.False(SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(new[] { "perception" }, new PerceptionVersion("8.64.24113")));
			Assert.True(SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(new[] { "perception", "perception-beta" }, new PerceptionVersion("8.64.24113")));

			// Pointed at a folder that does not exist, the check reports no update instead of
			// throwing.
			Environment.SetEnvironmentVariable("PERCEPTION_UPDATE_FOLDER", Path.Combine(m_Folder, "unreachable"));
			Assert.False(SELDAVIKUpdateInterface.IsUpdateAvailableNoUI(m_Packages, new Callback(ReleaseType.Beta)));
		}

		[Fact]
		public void UpdateDialog_ListsTheUpdate_RaisesStartupCheckToggled_AndGivesTheInstaller()
		{
			var toggles = new List<bool>();
			string shown = null;
			DialogResult result = DialogResult.None;
			SELDAVIKUpdateInterface dialog = null;
			Dialogs.Run(() =>
				{
					dialog = new SELDAVIKUpdateInterface(new SELDAVIKUpdateManager(), m_Packages, new Callback(ReleaseType.Beta));
					dialog.startupCheckToggled += (sender, autoCheck) => toggles.Add(autoCheck);
					// ShowDialog blocks this UI thread until the step below presses Install.
					result = dialog.ShowDialog(null);
				},
				("Perception - Software update", f =>
				{
					shown = Dialogs.Text(f);
					// Unchecking the box must raise startupCheckToggled exactly once, with false,
					// as the assertion after the run checks.
					Dialogs.Find<CheckBox>(f, "chkStartupCheck").Checked = false;
					Dialogs.Press(f, "Install");
				}));

			Assert.Contains("Perception Beta 8.100.1", shown);
			Assert.Equal(new[] { false }, toggles);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(m_BetaInstaller, dialog.UpdateInstallerPath);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PERCEPTION_UPDATE_FOLDER", null);
			Directory.Delete(m_Folder, true);
		}

		private class Package : ISoftwarePackage
		{
			public Package(string name, ReleaseType releaseType)
			{
				Name = name;
				ReleaseType = releaseType;
			}

			public string Name { get; }

			public ReleaseType ReleaseType { get; }
		}

		private class Callback : IUpdateCheckCallback
		{
			public Callback(ReleaseType allowed)
			{
				AllowedReleaseTypes = allowed;
			}

			/// <summary>
			/// Matches the release folder's version, so only the beta version is newer.
			/// </summary>
			public PerceptionVersion CurrentVersion => new PerceptionVersion("8.64.24113");

			public bool AutoCheck { get; set; } = true;

			public ReleaseType AllowedReleaseTypes { get; set; }

			public string ApplicationName => "Perception";
		}
	}
}
