/*
 * A key action that moves the edit cursor to an X position, optionally centering the display on
 * it. The stored position is either a configured value or the "IsNull" marker meaning not
 * configured. A configured position is sent as is. An unconfigured one makes
 * GetNavigationKeyActionInfo prompt the user every time an owner window is given, pre-filling the
 * last entry. Configure maps an empty entry to the marker and the marker to an empty box, so the
 * marker never appears in the UI.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.UserKeys.Properties;
using Perception.WavCalc;
using Perception.DXperience;

namespace Perception.UserKeys.Scripting
{
  /// <summary>
  /// Script action to move the edit cursor to a specified X-Position
  /// </summary>
  public class GotoSpecifiedPositionScriptAction : CursorKeyBaseScriptAction, IConfigurable
  {
    const string XPOSITION_KEY = "XPosition";
    const string CENTERDISPLAYATCURSOR_KEY = "CenterDisplayAtCursor";

    /// <summary>
    /// Kept only in memory, since GetObjectData does not write it. It pre-fills the run-time prompt
    /// and is lost when the action is reloaded.
    /// </summary>
    string _lastUsedPosition = "";

    string XPosition { get; set; }
    bool CenterDisplayAtCursor { get; set; }
    /// <summary>
    /// Stored and serialized in place of an empty position, so "not configured" survives saving.
    /// </summary>
    const string XPOSITION_ISNULL = "IsNull";

    public GotoSpecifiedPositionScriptAction()
    {
      this.XPosition = XPOSITION_ISNULL;
      this.CenterDisplayAtCursor = false;
    }

    //constructor needed for IPrefencesProvider deserialization
    public GotoSpecifiedPositionScriptAction(SerializationInfo info, StreamingContext context)
    {
      // Get value, use default if key is not included in info
      string XposDefault = XPOSITION_ISNULL;
      this.XPosition = Perception.Tools.GetValue(info, XPOSITION_KEY, XposDefault);



      this.CenterDisplayAtCursor = Perception.Tools.GetValue(info, CENTERDISPLAYATCURSOR_KEY, false);
    }

    /// <summary>
    /// Example: XPosition is "IsNull" and ownerWindow is non-null, so the prompt appears. Entering
    /// "12.5" with OK sends "12.5" and remembers it; Cancel sends "". With a null owner the marker
    /// is passed through unchanged.
    /// </summary>
    internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
    {
      NavigationKeyActionInfo NavInfo = new NavigationKeyActionInfo();
      NavInfo.NavigationKey = navigationKey.GotoXPosition;

      NavInfo.Xposition = this.XPosition;
      NavInfo.CenterDisplayOnCursor = this.CenterDisplayAtCursor;

      if (ownerWindow != null)
      {
        if (string.IsNullOrEmpty(this.XPosition)
            || this.XPosition == XPOSITION_ISNULL)
        {
          // Show selection form, since the action is empty

          using (var theForm = new GoToSpecifiedPositionPropertiesForm(Resources.IDS_ACTION_GOTO_X_POSITION_Title_X_Entry))
          {
            theForm.XPosition = this._lastUsedPosition;
            // The stored centering flag only pre-fills the checkbox; a choice made in this prompt
            // applies to this one request and is not saved.
            theForm.CenterDisplayAtCursor = this.CenterDisplayAtCursor;

            if (theForm.ShowDialog(ownerWindow) == DialogResult.OK)
            {
              this._lastUsedPosition = theForm.XPosition;
              NavInfo.Xposition = this._lastUsedPosition;

              NavInfo.CenterDisplayOnCursor = theForm.CenterDisplayAtCursor;
            }
            else
            {
              // On cancel the request gets an empty position rather than the marker.
              NavInfo.Xposition = "";
            }
          }
        }
      }

      return NavInfo;
    }

    internal override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(XPOSITION_KEY, XPosition);
      info.AddValue(CENTERDISPLAYATCURSOR_KEY, CenterDisplayAtCursor);
    }

    internal override Image Image { get { return Resources.curs_ctrl_goto_pos_icon_32x32; } }

    internal override string Text { get { return Resources.IDS_ACTION_GOTO_X_POSITION; } }

    internal override string HelpText
    {
      get
      {
        // Both an empty value and the marker count as not configured.
        if (string.IsNullOrEmpty(XPosition) || XPosition == XPOSITION_ISNULL)
          return Resources.IDS_ACTION_GOTO_X_POSITION_HELP_NOTCONFIGURED;

        return String.Format(
          Resources.IDS_ACTION_GOTO_X_POSITION_HELP,
          XPosition);
      }
    }

    #region IConfigurable Members

    DialogResult IConfigurable.Configure(IWin32Window owner)
    {
      using (var theForm = new GoToSpecifiedPositionPropertiesForm(""))
      {

        // The marker is shown as an empty box.
        if (XPosition == XPOSITION_ISNULL)
        {
          theForm.XPosition = "";
        }
        else { theForm.XPosition = XPosition; }

        theForm.CenterDisplayAtCursor = this.CenterDisplayAtCursor;


        DialogResult res = theForm.ShowDialog(owner);
        if (res == DialogResult.OK)
        {
          // Confirming with an empty box stores the marker again, which puts the action back into
          // prompt-at-run mode.
          if (string.IsNullOrEmpty(theForm.XPosition))
          {
            XPosition = XPOSITION_ISNULL;
          }
          else
          {
            XPosition = theForm.XPosition;
          }
          this.CenterDisplayAtCursor = theForm.CenterDisplayAtCursor;
        }
        return res;
      }
    }

    #endregion
  }
}
