/*
 * A stateless key action that asks the edit cursor to search leftward for the previous voice mark.
 * It has no settings, so both constructors and GetObjectData do nothing. The search is described
 * entirely by the navigation info it returns.
 */
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.UserKeys.Properties;
using Perception.WavCalc;

namespace Perception.UserKeys.Scripting
{
  /// <summary>
  /// Script action to move the edit cursor to the previous voice mark
  /// </summary>
  public class GoToPrevVoiceMarkScriptAction : CursorKeyBaseScriptAction
  {
    public GoToPrevVoiceMarkScriptAction()
    {
    }

    //constructor needed for IPrefencesProvider deserialization
    public GoToPrevVoiceMarkScriptAction(SerializationInfo info, StreamingContext context)
    {
    }

    /// <summary>
    /// SearchLeft sets the direction and VoiceMark the target; ownerWindow is ignored.
    /// </summary>
    internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
    {
      NavigationKeyActionInfo info = new NavigationKeyActionInfo()
      {
        NavigationAction = navigationSearchAction.VoiceMark,
        NavigationKey = navigationKey.SearchLeft
      };
      return info;
    }

    /// <summary>
    /// Nothing to store, since the action has no settings.
    /// </summary>
    internal override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    internal override Image Image { get { return Resources.curs_ctrl_voicemark_bck_icon_32x32; } }

    internal override string Text { get { return Resources.IDS_ACTION_PREV_VOICEMARK; } }

    internal override string HelpText { get { return Resources.IDS_ACTION_PREV_VOICEMARK_HELP; } }
  }
}
