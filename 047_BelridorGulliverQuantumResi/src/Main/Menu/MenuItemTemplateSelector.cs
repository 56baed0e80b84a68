/*
 * Picks the WPF data template for each menu entry. A few specific entries and all direct Edit
 * children get their own templates; everything else gets the default.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    /// <summary>
    /// Class to select actual data template to be used depending on the menu item being displayed.
    /// </summary>
    public class MenuItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Item template used for Menuitem (when no other criteria specified)
        /// </summary>
        public DataTemplate DefaultMenuItemTemplate { get; set; }

        /// <summary>
        /// Item template used for ReportCenter Menuitem
        /// </summary>
        public DataTemplate ReportCenterMenuItemTemplate { get; set; }

        /// <summary>
        /// Item template used for Edit Menuitem children
        /// </summary>
        public DataTemplate EditMenuItemTemplate { get; set; }

        /// <summary>
        /// Item template used for Exit Menuitem
        /// </summary>
        public DataTemplate ExitMenuItemTemplate { get; set; }

        /// <summary>
        /// Item template used for RecentProjects Menuitem
        /// </summary>
        public DataTemplate RecentProjectsMenuItemTemplate { get; set; }

        /// <summary>
        /// Selects a DataTemplate from the list based on which menu item is passed.
        /// </summary>
        /// <param name="item">Menu item being templated</param>
        /// <param name="container">Container over which item is being templated</param>
        /// <returns>Actual data template to be applied</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that aren't MenuItem instances, and MenuItems that match no rule, fall through
            // to the default template.
            if (item is MenuItem)
            {
                // Checks run in order and the first match wins. The specific entries are tested
                // before the Edit-parent test, so Exit would still get the Exit template even if
                // its parent were Edit.
                if (item == ReportMenuItem.ReportCenter)
                {
                    return ReportCenterMenuItemTemplate;
                }
                if (item == FileMenuItem.Exit)
                {
                    return ExitMenuItemTemplate;
                }
                if (item == FileMenuItem.RecentProjects)
                {
                    return RecentProjectsMenuItemTemplate;
                }
                // Matches only direct children of Edit. The Edit root itself and any deeper
                // entries get the default.
                if ((item as MenuItem).Parent == EditMenuItem.Edit)
                {
                    return EditMenuItemTemplate;
                }
            }
            // For example, FileMenuItem.Save, whose parent is File, ends here.
            return DefaultMenuItemTemplate;
        }
    }
}
