/*
 * Declares what one navigation key press carries: the key, search action, crossing type, the step
 * size, level and X position as strings, and the target Display.
 */
using Perception.Components;
using Perception.WavCalc;

namespace Perception.UserKeys
{
	public interface INavigationKeyActionInfo
	{

		navigationKey NavigationKey
		{
			get; set;
		}

		navigationSearchAction NavigationAction
		{
			get; set;
		}
		CrossingType LevelCrossingType
		{
			get; set;
		}
		string StepSize
		{
			get; set;
		}
		string LevelCrossingLevel
		{
			get; set;
		}
		string Xposition
		{
			get; set;
		}

		Display Display
		{
			get; set;
		}
	}
}
