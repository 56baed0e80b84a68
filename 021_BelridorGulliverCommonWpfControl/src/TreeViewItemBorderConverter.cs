/*
 * Binding converter that gives a tree node a negative left margin that grows with its depth; it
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
    /// Determines the width of the tree view item width based on treeview item's hierarchy
    /// </summary>
    public class TreeViewItemBorderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ITreeViewItemWrapper treeItem = value as ITreeViewItemWrapper;
            Thickness t = new Thickness(-19, 0, 0, -1);
            if (treeItem != null)
            {
                // Top and right stay 0 and bottom stays -1 for every value, while left is -19 ×
                // (level + 1): level 0 gives -19 and level 2 gives -57. Values that are not
                // wrappers keep the -19 default.
                t.Left = -19 * (treeItem.HierarchyLevel + 1);
            }           

            return t;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
