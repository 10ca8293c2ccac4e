using System.Xml;
using Perception.WavCalc;

namespace Perception.UserKeys.Commands
{
    /// <summary>
    /// The cursor-navigation settings that the user-key manager keeps (search action, level crossing, step size,
    /// X position) and the keys that run with them on the active display through NavigationKeyAction.
    /// </summary>
    public class CursorNavigation : ICursorNavigation
    {
        public CursorNavigation()
        {
            BackToDefaults();
        }

        public navigationSearchAction NavigationAction { get; set; }
        public CrossingType LevelCrossingType { get; set; }
        public string LevelCrossingLevel { get; set; }
        public string StepSize { get; set; }
        public string Xposition { get; set; }
        public bool CenterDisplayOnCursor { get; set; }

        /// <summary>The settings a new key request starts with (see NavigationKeyActionInfo).</summary>
        public void BackToDefaults()
        {
            NavigationKeyActionInfo defaults = new NavigationKeyActionInfo();
            NavigationAction = defaults.NavigationAction;
            LevelCrossingType = CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE;
            LevelCrossingLevel = defaults.LevelCrossingLevel;
            StepSize = defaults.StepSize;
            Xposition = "0";
            CenterDisplayOnCursor = false;
        }

        public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            if (xmlDoc == null || xmlNode == null)
                return false;
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "NavigationAction", NavigationAction.ToString());
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "LevelCrossingType", LevelCrossingType.ToString());
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "LevelCrossingLevel", LevelCrossingLevel);
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "StepSize", StepSize);
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "Xposition", Xposition);
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "CenterDisplayOnCursor", CenterDisplayOnCursor);
            return true;
        }

        /// <summary>A missing element, or an enum name that is not known, keeps the current setting.</summary>
        public bool LoadFromXml(XmlNode xmlNode)
        {
            if (xmlNode == null)
                return false;
            navigationSearchAction action;
            if (System.Enum.TryParse(Perception.XmlTools.XmlHelper.GetElement(xmlNode, "NavigationAction", string.Empty), out action))
                NavigationAction = action;
            CrossingType crossing;
            if (System.Enum.TryParse(Perception.XmlTools.XmlHelper.GetElement(xmlNode, "LevelCrossingType", string.Empty), out crossing))
                LevelCrossingType = crossing;
            LevelCrossingLevel = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "LevelCrossingLevel", LevelCrossingLevel);
            StepSize = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "StepSize", StepSize);
            Xposition = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "Xposition", Xposition);
            CenterDisplayOnCursor = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "CenterDisplayOnCursor", CenterDisplayOnCursor);
            return true;
        }

        /// <summary>Runs the request on its display (the program's active one when none is given); an empty step size takes the current one.</summary>
        public void DoKeyAction(NavigationKeyActionInfo aKeyActionInfo)
        {
            if (string.IsNullOrEmpty(aKeyActionInfo.StepSize))
                aKeyActionInfo.StepSize = StepSize;
            new NavigationKeyAction().DoKeyAction(aKeyActionInfo);
        }

        /// <summary>Runs the key with the current settings on the active display; true when the result is OK.</summary>
        public bool ExecuteNavigationKey(navigationKey key, out NavigationKeyActionResultType result)
        {
            NavigationKeyActionInfo info = new NavigationKeyActionInfo();
            info.NavigationKey = key;
            info.NavigationAction = NavigationAction;
            info.LevelCrossingType = LevelCrossingType;
            info.LevelCrossingLevel = LevelCrossingLevel;
            info.StepSize = StepSize;
            info.Xposition = Xposition;
            info.CenterDisplayOnCursor = CenterDisplayOnCursor;
            DoKeyAction(info);
            result = info.ActionResult;
            return result == NavigationKeyActionResultType.OK;
        }
    }
}
