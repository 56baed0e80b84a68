/*
 * Gives a combo box two looks for the same data: SelectedItemTemplate for the item shown in the
 * closed box and ItemTemplate for rows in the drop-down. The choice rests only on whether the
 * container's TemplatedParent is a ComboBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// A custom template selector for combo box items
    /// </summary>
    public class ComboBoxItemTemplateSelector : DataTemplateSelector 
    {
        /// <summary>
        /// Either template may be left null, and SelectTemplate then returns null for that case.
        /// </summary>
        public DataTemplate SelectedItemTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// Choose the proper template based on where the item is rendered, the combo box or the drop-down list
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Defaults to the drop-down template, so containers that are not FrameworkElements or
            // have no templated parent get ItemTemplate.
            bool isRenderedInComboBox = false;

            // Check if current item is rendered inside a combo box. The combo box calls this selector for extra, 
            // unnecessary items with templates with null contents, we can get this info by checking the parent
            if ((container as FrameworkElement) != null)
            {
                var templatedParent = ((FrameworkElement)container).TemplatedParent;

                if (templatedParent != null && templatedParent is ComboBox)
                    isRenderedInComboBox = true;
            }

            // Return combo box item template
            if (isRenderedInComboBox)
                return SelectedItemTemplate;

            // Not in combo box, return the drop-down list item template
            return ItemTemplate;
        }
    }
}
