using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Visual-tree look-ups that the controls (and 047's views) share.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The nearest ancestor of the given type in the visual tree (the logical parent where an
        /// element has no visual one), or null when there is none.
        /// </summary>
        public static T GetParentDependencyObject<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParent(child);
            while (parent != null && parent is not T)
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>
        /// The first element of the given type and name below the given element (depth first), or null.
        /// </summary>
        public static T GetFrameworkElementByName<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T element && element.Name == name)
                {
                    return element;
                }
                T found = GetFrameworkElementByName<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills a combo box with the values of an enum, each shown by its I18N text; the box's
        /// SelectedValue is the enum value. The values given after the type are left out.
        /// </summary>
        public static void PopulateComboBox(ComboBox comboBox, Type enumType, params Enum[] valuesLeftOut)
        {
            comboBox.DisplayMemberPath = nameof(EnumToComboObject.DisplayString);
            comboBox.SelectedValuePath = nameof(EnumToComboObject.SelectedValue);
            comboBox.ItemsSource = Enum.GetValues(enumType).Cast<Enum>().Where(value => !valuesLeftOut.Contains(value))
                .Select(value => new EnumToComboObject { SelectedValue = value, DisplayString = value.GetValueString() }).ToList();
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            return child is Visual ? VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
        }
    }
}
