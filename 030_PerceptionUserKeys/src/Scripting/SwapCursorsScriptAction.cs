/*
 * Script action with no settings that sends the SwapCursors navigation key. Serialization writes
 * and reads nothing, so every instance behaves the same.
 */
namespace Perception.UserKeys.Scripting
{
    using System.Drawing;
    using System.Runtime.Serialization;

    using Perception.UserKeys.Properties;

    /// <summary>
    /// Plugin to swap the cursors.
    /// </summary>
    public class SwapCursorsScriptAction : CursorKeyBaseScriptAction
    {
        public SwapCursorsScriptAction()
        {
        }

        public SwapCursorsScriptAction(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Returns a new info object on each call with only the key set. The owner window is not
        /// used.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(System.Windows.Forms.IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationKey = navigationKey.SwapCursors
            };
        }

        /// <summary>
        /// There is no state to save, and the deserializing constructor ignores its data to match.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        internal override Image Image
        {
            get
            {
                return Resources.curs_ctrl_swap_icon_32x32;
            }
        }

        internal override string Text
        {
            get
            {
                return Resources.IDS_ACTION_SWAP_CURSORS;
            }
        }

        internal override string HelpText
        {
            get
            {
                return Resources.IDS_ACTION_SWAP_CURSORS_HELP;
            }
        }
    }
}
