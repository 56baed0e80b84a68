/*
 * Extension that sets a child's Grid row and column and then adds it to the grid's children.
 */
#region -- Using directives --
using System.Windows;
using System.Windows.Controls;
#endregion -- Using directives --

namespace Belridor.Gulliver.QuantumResi.Common
{
    public static class GridUIExtensions
    {
        /// <summary>
        /// Adds Child Element to grid using the Row and Column Coordinate
        /// </summary>
        public static void AddChild(this Grid parentGrid, UIElement childElement, int column, int row)
        {
            // The arguments come column first, then row, which is the reverse of these calls. Both
            // values are set before the child is added.
            Grid.SetRow(childElement, row);
            Grid.SetColumn(childElement, column);
            parentGrid.Children.Add(childElement);
        }

    }
}
