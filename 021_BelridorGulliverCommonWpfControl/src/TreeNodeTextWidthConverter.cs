/*
 * Binding converter that narrows a tree node's text area the deeper the node sits; it works one
 * way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// A converter that can be used to map the tree view's item object into the width property for a tree's node <see cref="TextBlock"/>.
    /// </summary>
    public class TreeNodeTextWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ITreeViewItemWrapper treeItem = value as ITreeViewItemWrapper;
       
            int width = 400;

            if (treeItem != null)
            {
                // Each level takes 19 from 400: level 0 gives 400 and level 2 gives 362, and a
                // value that is not an ITreeViewItemWrapper keeps 400. The result is not clamped,
                // so levels above 21 give a negative number.
                width = width - treeItem.HierarchyLevel * 19;
            }

            return (double)width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    
}
