/*
 * Cursor-key script action that asks the base class for a Trigger search to the right. It keeps no
 * settings of its own.
 */
using Perception.UserKeys.Properties;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripting
{
	public class GoToNextTriggerScriptAction : CursorKeyBaseScriptAction
	{
		public GoToNextTriggerScriptAction()
		{
		}

		/// <summary>
		/// With nothing to store, this constructor reads nothing and GetObjectData writes nothing.
		/// </summary>
		public GoToNextTriggerScriptAction(SerializationInfo info, StreamingContext context)
		{
		}

		internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
		{
			// The search action sets what is looked for, and SearchRight sets the direction.
			return new NavigationKeyActionInfo
			{
				NavigationAction = navigationSearchAction.Trigger,
				NavigationKey = navigationKey.SearchRight
			};
		}

		internal override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		internal override Image Image
		{
			get
			{
				return Resources.curs_ctrl_trig_fwd_icon_32x32;
			}
		}

		internal override string Text
		{
			get
			{
				return Resources.IDS_ACTION_NEXT_TRIGGER;
			}
		}

		internal override string HelpText
		{
			get
			{
				return Resources.IDS_ACTION_NEXT_TRIGGER_HELP;
			}
		}
	}
}
