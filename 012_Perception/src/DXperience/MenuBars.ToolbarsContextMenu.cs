using DevExpress.XtraBars;

namespace Perception.DXperience
{
    internal partial class MenuBars
    {
        /// <summary>
        /// A right-click on a tool bar offers the list of tool bars that Window > Toolbars shows,
        /// with the same restrictions; a restricted or missing Window > Toolbars menu offers none.
        /// </summary>
        private void m_BarManager_ShowToolbarsContextMenu(object sender, ShowToolbarsContextMenuEventArgs e)
        {
            BarSubItemPlus toolbarsMenu;
            if (!m_dctMenuSubItems.TryGetValue(MenuType.MT_Window_Toolbars, out toolbarsMenu) || !toolbarsMenu.Enabled)
            {
                return;
            }

            FillToolbarsMenu();
            foreach (BarItemLink link in toolbarsMenu.ItemLinks)
            {
                if (link.Item.Visibility != BarItemVisibility.Never)
                {
                    e.ItemLinks.Add(link.Item);
                }
            }
        }
    }
}
