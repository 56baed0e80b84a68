/*
 * Turns a row's level into a list with one entry per indent column, so an ItemsControl can draw
 * that many guide-line slots beside the row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Represents a converter that can convert the item level to a list of objects,
    /// which may be used as ItemsSource for ItemsControls e.g. when drawing tree structures.
    /// </summary>
    public class LevelToItemSourceIndentConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Convertes an integer representing the hierarchy level of an item
        /// to a list of objects, which may be used as ItemsSource for ItemsControls e.g. when drawing tree structures.
        /// The integer needs to be passed as the first entry
        /// in the values array. An optional second entry tells whether outer lines are shown.
        /// </summary>
        /// <param name="values">The item level is the first item in this array, the optional show outer lines flag the second.</param>
        /// <param name="targetType">ignored</param>
        /// <param name="parameter">ignored</param>
        /// <param name="culture">ignored</param>
        /// <returns>A list of numbers with the specified size.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool showOuterLines = true;
            // A missing or unset second value keeps outer lines shown.
            if (values.Length > 1 && values[1] != DependencyProperty.UnsetValue)
            {
                showOuterLines = (bool)values[1];
            }
            var levelList = new List<int>();
            int startLevel = 1;
            if (showOuterLines)
            {
                // With outer lines shown, the loop runs down to 1, giving level 3 three entries;
                // without them it stops at 2, giving two entries. Level 0 always gives an empty
                // list.
                startLevel = 0;
            }
            if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
            {
                for (int i = (int)values[0]; i > startLevel; i--)
                {
                    levelList.Add(1);
                }
            }
            return levelList;
        }

        /// <summary>
        /// This method is not implemented.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
