/*
 * Script action with no settings that asks cursor navigation for the SetInactiveCursor key.
 * Serialization writes nothing, so both constructors leave the object in the same state.
 * GetNavigationKeyActionInfo hands the base class only the key.
 */
namespace Perception.UserKeys.Scripting
{
    using System.Drawing;
    using System.Runtime.Serialization;

    using Properties;

    public class SetInactiveCursorScriptAction : CursorKeyBaseScriptAction
    {
        public SetInactiveCursorScriptAction()
        {
        }

        public SetInactiveCursorScriptAction(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Only NavigationKey is set. The owner window is not used, and the other fields keep their
        /// defaults.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(System.Windows.Forms.IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationKey = navigationKey.SetInactiveCursor
            };
        }

        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        internal override Image Image
        {
            get
            {
                return Resources.curs_ctrl_goto_icon_32x32;
            }
        }

        internal override string Text
        {
            get
            {
                return Resources.IDS_ACTION_SET_INACTIVE_CURSOR;
            }
        }

        internal override string HelpText
        {
            get
            {
                return Resources.IDS_ACTION_SET_INACTIVE_CURSOR_HELP;
            }
        }
    }
}
