namespace Perception
{
    public enum PaneVisibility
    {
        Visible,

        Hidden,

        AutoHide,

        /// <summary>Hidden, and its menu item disabled.</summary>
        InvisibleAndDisabled,

        /// <summary>Left as it was.</summary>
        SameAsBefore,
    }
}
