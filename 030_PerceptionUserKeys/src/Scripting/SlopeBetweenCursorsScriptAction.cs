/*
 * Script action with no settings that requests the SlopeBetweenCursors navigation key. It writes
 * nothing when serialized and reads nothing back, so a restored instance is the same as a new one.
 */
namespace Perception.UserKeys.Scripting
{
    using System.Drawing;
    using System.Runtime.Serialization;

    using Properties;

    /// <summary>
    /// Action to call a Navigation-key
    /// </summary>
    public class SlopeBetweenCursorsScriptAction : CursorKeyBaseScriptAction
    {
        public SlopeBetweenCursorsScriptAction()
        {
        }

        public SlopeBetweenCursorsScriptAction(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// A new info object is built on each call, carrying only the key. The owner window is not
        /// used.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(System.Windows.Forms.IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationKey = navigationKey.SlopeBetweenCursors
            };
        }

        /// <summary>
        /// There is nothing to write because the class has no fields, and the deserializing
        /// constructor ignores its arguments to match.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        internal override Image Image
        {
            get
            {
                return Resources.curs_ctrl_slope_icon_32x32;
            }
        }

        internal override string Text
        {
            get
            {
                return Resources.IDS_ACTION_SLOPE_BETWEEN_CURSORS;
            }
        }

        internal override string HelpText
        {
            get
            {
                return Resources.IDS_ACTION_SLOPE_BETWEEN_CURSORS_HELP;
            }
        }
    }
}
