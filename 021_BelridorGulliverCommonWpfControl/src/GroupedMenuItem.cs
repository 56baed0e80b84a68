using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Grouped Menu Item
    /// </summary>
    public class GroupedMenuItem : MenuItem
    {
        /// <summary>
        /// Initializes a new instance of the GroupedMenuItem class.
        /// </summary>
        public GroupedMenuItem()
        {
            // explicit DynamicResource is equivalent as below
            Style = new Style(this.GetType(), StyleProperty.GetMetadata(typeof (MenuItem)).DefaultValue as Style);
        }

        /// <summary>
        /// Gets or sets GroupName property
        /// </summary>
        public string GroupName { get; set; }
    }
}
