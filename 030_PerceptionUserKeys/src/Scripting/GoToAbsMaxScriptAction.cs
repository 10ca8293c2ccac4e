/*
 * Cursor-key script action whose only request to the base class is the GotoAbsoluteMaximum
 * navigation key. It keeps no settings of its own.
 */
using Perception.UserKeys.Properties;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripting
{
	public class GoToAbsMaxScriptAction : CursorKeyBaseScriptAction
	{
		public GoToAbsMaxScriptAction()
		{
		}

		/// <summary>
		/// With no state to store, this constructor reads nothing and GetObjectData writes nothing.
		/// </summary>
		public GoToAbsMaxScriptAction(SerializationInfo info, StreamingContext context)
		{
		}

		internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
		{
			// Only NavigationKey is set, and no search action is given.
			return new NavigationKeyActionInfo
			{
				NavigationKey = navigationKey.GotoAbsoluteMaximum
			};
		}

		internal override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		internal override Image Image
		{
			get
			{
				return Resources.curs_ctrl_max_icon_32x32;
			}
		}

		internal override string Text
		{
			get
			{
				return Resources.IDS_ACTION_ABS_MAX;
			}
		}

		internal override string HelpText
		{
			get
			{
				return Resources.IDS_ACTION_ABS_MAX_HELP;
			}
		}
	}
}
