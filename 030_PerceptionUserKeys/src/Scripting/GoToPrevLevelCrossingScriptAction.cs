/*
 * A key action that makes the edit cursor search leftward for a level crossing, with a
 * configurable crossing type and level. Both settings start as positive-up at level "0". They are
 * restored from serialization info under two key constants and written back under the same keys by
 * GetObjectData. They change only when the Configure dialog closes with OK.
 * GetNavigationKeyActionInfo copies them into a search request, and HelpText formats them for
 * display.
 */
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.UserKeys.Properties;
using Perception.WavCalc;
using Perception.DXperience;

namespace Perception.UserKeys.Scripting
{
  /// <summary>
  /// Script action to move the edit cursor to the previous level crossing
  /// </summary>
  public class GoToPrevLevelCrossingScriptAction : CursorKeyBaseScriptAction, IConfigurable
  {
    /// <summary>
    /// Keys shared by the deserialization constructor and GetObjectData; both sides must use the
    /// same names or stored settings come back as the defaults.
    /// </summary>
    const string LEVEL_CROSSING_TYPE_KEY = "LevelCrossingType";
    const string LEVEL_CROSSING_LEVEL_KEY = "LevelCrossingLevel";

    public GoToPrevLevelCrossingScriptAction()
    {
      LevelCrossingType = CrossingType.CROSSINGTYPE_POSITIVE_UP;
      // The level is kept as text and passed on unchanged; nothing here parses it as a number.
      LevelCrossingLevel = "0";
    }

    //constructor needed for IPrefencesProvider deserialization
    public GoToPrevLevelCrossingScriptAction(SerializationInfo info, StreamingContext context)
    {
      // Get value, use default if key is not included in info
      CrossingType defaultVal = CrossingType.CROSSINGTYPE_POSITIVE_UP;
      LevelCrossingType = Perception.Tools.GetValue(info, LEVEL_CROSSING_TYPE_KEY, defaultVal);

      string defaultValLvl = "0";
      LevelCrossingLevel = Perception.Tools.GetValue(info, LEVEL_CROSSING_LEVEL_KEY, defaultValLvl);
    }

    CrossingType LevelCrossingType { get; set; }
    string LevelCrossingLevel { get; set; }

    /// <summary>
    /// The SearchLeft key is what makes this the "previous" crossing; ownerWindow is not used, so
    /// no prompt is shown.
    /// </summary>
    internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
    {
      NavigationKeyActionInfo info = new NavigationKeyActionInfo()
      {
        NavigationAction = navigationSearchAction.FindLevelCrossing,
        LevelCrossingType = LevelCrossingType,
        LevelCrossingLevel = LevelCrossingLevel,
        NavigationKey = navigationKey.SearchLeft
      };
      return info;
    }

    internal override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(LEVEL_CROSSING_TYPE_KEY, LevelCrossingType);
      info.AddValue(LEVEL_CROSSING_LEVEL_KEY, LevelCrossingLevel);
    }

    internal override Image Image { get { return Resources.curs_ctrl_lvl_bck_icon_32x32; } }

    internal override string Text { get { return Resources.IDS_ACTION_PREV_LEVEL_CROSSING; } }

    internal override string HelpText
    {
      get
      {
        // Only the level is checked; the crossing type always has a value.
        if (string.IsNullOrEmpty(LevelCrossingLevel))
          return Resources.IDS_ACTION_PREV_LEVEL_CROSSING_HELP_NOTCONFIGURED;

        // The type is passed as the first format argument, formatted as its enum name, and the
        // level as the second.
        return string.Format(
          Resources.IDS_ACTION_PREV_LEVEL_CROSSING_HELP,
          LevelCrossingType,
          LevelCrossingLevel);
      }
    }

    #region IConfigurable Members

    /// <summary>
    /// Values are copied into the form before showing it and copied back only on OK, so Cancel
    /// leaves the action unchanged.
    /// </summary>
    DialogResult IConfigurable.Configure(IWin32Window owner)
    {
      using (var theForm = new GoToLevelCrossingPropertiesForm(Resources.IDS_ACTION_PREV_LEVEL_CROSSING_NAME))
      {
        theForm.LevelCrossingLevel = LevelCrossingLevel;
        theForm.LevelCrossingType = LevelCrossingType;

        DialogResult res = theForm.ShowDialog(owner);
        if (res == DialogResult.OK)
        {
          LevelCrossingLevel = theForm.LevelCrossingLevel;
          LevelCrossingType = theForm.LevelCrossingType;
        }
        return res;
      }
    }

    #endregion
  }
}
