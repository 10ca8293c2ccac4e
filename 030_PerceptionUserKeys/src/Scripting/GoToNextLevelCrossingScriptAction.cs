/*
 * Script action that asks the base class for a FindLevelCrossing search to the right, using a
 * crossing direction and a level the user sets in GoToLevelCrossingPropertiesForm. Both settings
 * are written to and read from serialization under fixed keys. The serialization constructor and
 * GetObjectData must therefore use the same key strings.
 */
using Perception.UserKeys.Properties;
using Perception.WavCalc;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripting
{
    public class GoToNextLevelCrossingScriptAction : CursorKeyBaseScriptAction, IConfigurable
    {
		/// <summary>
		/// Renaming either key makes previously saved actions fall back to the defaults.
		/// </summary>
		private const string LEVEL_CROSSING_TYPE_KEY = "LevelCrossingType";

		private const string LEVEL_CROSSING_LEVEL_KEY = "LevelCrossingLevel";

		public GoToNextLevelCrossingScriptAction()
		{
			LevelCrossingType = CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE;
			LevelCrossingLevel = "0";
		}

		public GoToNextLevelCrossingScriptAction(SerializationInfo info, StreamingContext context)
		{
			// Missing entries fall back to the same defaults as the parameterless constructor:
			// positive and negative, with level "0".
			CrossingType defaultValue = CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE;
			LevelCrossingType = Tools.GetValue(info, LEVEL_CROSSING_TYPE_KEY, defaultValue);
			string defaultValue2 = "0";
			LevelCrossingLevel = Tools.GetValue(info, LEVEL_CROSSING_LEVEL_KEY, defaultValue2);
		}

		private CrossingType LevelCrossingType
		{
			get;
			set;
		}

		private string LevelCrossingLevel
		{
			get;
			set;
		}

		internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
		{
			// Both stored settings are passed through unchanged, and the base class carries out
			// the search.
			return new NavigationKeyActionInfo
			{
				NavigationAction = navigationSearchAction.FindLevelCrossing,
				LevelCrossingType = LevelCrossingType,
				LevelCrossingLevel = LevelCrossingLevel,
				NavigationKey = navigationKey.SearchRight
			};
		}

		internal override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(LEVEL_CROSSING_TYPE_KEY, LevelCrossingType);
			info.AddValue(LEVEL_CROSSING_LEVEL_KEY, LevelCrossingLevel);
		}

		internal override Image Image
		{
			get
			{
				return Resources.curs_ctrl_lvl_fwd_icon_32x32;
			}
		}

		internal override string Text
		{
			get
			{
				return Resources.IDS_ACTION_NEXT_LEVEL_CROSSING;
			}
		}

		internal override string HelpText
		{
			get
			{
				if (!string.IsNullOrEmpty(LevelCrossingLevel))
				{
					// The crossing type is formatted by its enum name. With the default level "0"
					// the configured text is shown, and only an empty level gives the
					// not-configured text.
					return string.Format(Resources.IDS_ACTION_NEXT_LEVEL_CROSSING_HELP, LevelCrossingType, LevelCrossingLevel);
				}
				return Resources.IDS_ACTION_NEXT_LEVEL_CROSSING_HELP_NOTCONFIGURED;
			}
		}

		DialogResult IConfigurable.Configure(IWin32Window owner)
		{
			// The form is filled from the current settings, which are written back only on OK, so
			// Cancel leaves the action as it was.
			using (GoToLevelCrossingPropertiesForm goToLevelCrossingPropertiesForm = new GoToLevelCrossingPropertiesForm(Resources.IDS_ACTION_NEXT_LEVEL_CROSSING_NAME))
			{
				goToLevelCrossingPropertiesForm.LevelCrossingLevel = LevelCrossingLevel;
				goToLevelCrossingPropertiesForm.LevelCrossingType = LevelCrossingType;
				DialogResult dialogResult = goToLevelCrossingPropertiesForm.ShowDialog(owner);
				if (dialogResult == DialogResult.OK)
				{
					LevelCrossingLevel = goToLevelCrossingPropertiesForm.LevelCrossingLevel;
					LevelCrossingType = goToLevelCrossingPropertiesForm.LevelCrossingType;
				}
				return dialogResult;
			}
		}
	}
}
