/*
 * Binding converter that widens a tree node's padding column by 19 for each level of depth; it
 * works one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Determines the width of the padding column based on treeview item's hierarchy
    /// </summary>
    public class TreeViewItemPaddingColumnWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ITreeViewItemWrapper treeItem = value as ITreeViewItemWrapper;
            double width = 19;
            if (treeItem != null)
            {
                // Level 0 gives 19 and level 3 gives 76, and values that are not wrappers keep 19.
                // This is the same size as the left margin TreeViewItemBorderConverter gives the
                // same node, with the opposite sign.
                width = 19 * (treeItem.HierarchyLevel + 1);
            }

            return width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
