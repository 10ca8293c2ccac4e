/*
 * Builds the settings pages the application shows, keyed by display label, and exposes them
 * through ISettings together with the application's default settings store. Pages for remote
 * control, Wake-on-LAN and eDrive are added only when the security key grants the matching option.
 * eDrive also needs a setup sheet that has a power wizard setup. The page set is fixed when the
 * object is constructed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;

using Perception.Interfaces;
using Perception.Properties;
using Perception.Settings;
using Perception.Settings.Display;
using Perception.Settings.eDrive;
using Perception.Settings.Table;


namespace Perception
{
	class Preferences : ISettings
	{
		/// <summary>
		/// Allow remote control:
		///	Key option RemoteControl = true
		/// </summary>
		internal static bool RemoteControlAllowed
		{
			get
			{
				return SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.RemoteControl);
			}
		}

		/// <summary>
		/// Allow hardware control:
		///	Key option SE | ME = true
		/// </summary>
		internal static bool HardwareControlAllowed
		{
			get
			{
				SecurityKeyHelper instance = SecurityKeyHelper.Instance;
				// The non-short-circuit | queries both options, and either the single- or the
				// multi-mainframe option grants hardware control.
				return instance.OptionAllowed(PerceptionOptions.SingleMainframe) | instance.OptionAllowed(PerceptionOptions.MultiMainframe);
			}
		}

		/// <summary>
		/// Allow eDrive:
		///	Key option eDrive = true
		/// </summary>
		internal static bool eDriveAllowed
		{
			get
			{
				if (SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.eDrive))
				{
					// Only the first sheet of this type is checked; if there are none, eDrive
					// stays off even when the key option is granted.
					ReadOnlyCollection<IeDriveSetupSheet> types = SheetManager.Instance.GetAllOfType<IeDriveSetupSheet>();
					if (types.Count > 0)
					{
						IeDriveSetupSheet sheet = types[0];
						if ((sheet != null) && sheet.PowerWizardSetup != null)
						{
							return true;
						}
						return false;
					}
				}
				return false;
			}
		}

		public Preferences()
		{
			// The capacity is only a starting size: at least 17 pages are added, so the dictionary
			// grows. Each label must be unique, because Add throws on a duplicate key.
			m_SettingsControls = new Dictionary<string, ISettingsControl>(12);

			//Application
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_GENERAL, new Settings.General());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_STARTUP, new StartUp());
			// Key options are read once here, so a key change after construction neither adds nor
			// removes pages.
			if (RemoteControlAllowed)
			{
				m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_REMOTING, new Settings.Remoting());
			}
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_SECURITY, new Security());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_WARNINGS, new Warnings());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_RECORDINGS, new Recordings());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_SENSORS, new Sensors());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_VIDEO_GENERAL, new VideoGeneral());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_VIDEO_RESULTS, new VideoResults());
			if (HardwareControlAllowed)
			{
				m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_WAKEONLAN, new WakeOnLAN());
			}
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_WORKBENCH, new WorkbenchSettings());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_APP_PERCEPTION_KEYS, new KeysSettingsControl());
			//Display
			m_SettingsControls.Add(Resources.IDS_SETTINGS_DISPLAY_LAYOUT, new Layout());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_DISPLAY_ANNOTATION, new Annotation());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_DISPLAY_YANNOTATION, new YAnnotation());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_DISPLAY_GRAPHICS, new Graphics());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_DISPLAY_AUTOLAYOUT, new AutoLayout());
			m_SettingsControls.Add(Resources.IDS_SETTINGS_DISPLAY_ZOOMSTYLE, new ZoomStyle());
			//Tables
			m_SettingsControls.Add(Resources.IDS_SETTINGS_USERTABLE_SETUP, new TableSetup());
			//eDrive
			if (eDriveAllowed)
			{
				// These two pages use fixed literal keys instead of resource strings.
				m_SettingsControls.Add("ePower Suite.Generic", new eDriveGenericSettings());
				m_SettingsControls.Add("ePower Suite.Optional analysis", new eDriveOptionalAnalysisSettings());
			}
		}

		public ApplicationSettingsBase Settings
		{
			get
			{
				// Every instance returns the same shared default settings object.
				return Perception.Properties.Settings.Default;
			}
		}

		public Dictionary<string, ISettingsControl> SettingControls
		{
			get
			{
				// The live dictionary is returned, so a caller that changes it changes this
				// object's page set.
				return m_SettingsControls;
			}
		}

		// Members
		private Dictionary<string, ISettingsControl> m_SettingsControls;
	}
}
