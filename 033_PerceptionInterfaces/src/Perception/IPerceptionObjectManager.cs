namespace Perception
{
    using Perception.Sheets;

    /// <summary>
    /// Decides which menus, menu items and toolbars the program offers.
    /// </summary>
    public interface IPerceptionObjectManager
    {
        bool Allowed(ToolBarType toolbartype);

        bool Allowed(MenuItemType menuitemtype);

        bool Allowed(MenuType menutype);
    }
}
