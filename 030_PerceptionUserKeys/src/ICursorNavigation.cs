/*
 * Declares cursor navigation settings (search action, level crossing, step size, X position,
 * centering) that can be reset to defaults, saved to or loaded from XML, and applied to a key
 * action.
 */
using Perception.Components;
using Perception.WavCalc;
using System.Xml;

namespace Perception.UserKeys
{
	public interface ICursorNavigation
	{
		navigationSearchAction NavigationAction { get; set; }
		CrossingType LevelCrossingType { get; set; }
		string LevelCrossingLevel { get; set; }
		string StepSize { get; set; }
		void BackToDefaults();
		string Xposition { get; set; }
		bool CenterDisplayOnCursor { get; set; }

		bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode);
		bool LoadFromXml(XmlNode xmlNode);
		void DoKeyAction(NavigationKeyActionInfo aKeyActionInfo);
	}
}
