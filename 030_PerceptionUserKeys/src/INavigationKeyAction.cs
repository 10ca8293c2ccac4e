/*
 * Numbers the navigation keys and declares a named, described action that runs with the settings
 * carried in a NavigationKeyActionInfo.
 */
using Perception.Components;

namespace Perception.UserKeys
{
	public enum navigationKey
	{
		SearchLeft = 0,
		SearchRight = 1,
		GotoAbsoluteMaximum = 2,
		GotoAbsoluteMinimum = 3,
		GotoXPosition = 4,
		SetInactiveCursor = 5,
		SwapCursors = 6,
		SlopeBetweenCursors = 7
	}
	public interface INavigationKeyAction
	{
		string Description
		{
			get;
		}
		string Name
		{
			get;
		}

		void DoKeyAction(NavigationKeyActionInfo KeyActionInfo);
	}
}
