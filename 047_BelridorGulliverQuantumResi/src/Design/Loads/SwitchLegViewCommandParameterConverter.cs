/*
 * Packs a data grid cell's context into one command parameter array: the column's identifier, the
 * row item, the converter parameter and the second bound value, in that order. Command handlers
 * must read them by position.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    public class SwitchLegViewCommandParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            string columnName = string.Empty;
            var column = values[0] as DataGridColumn;
            if (column != null)
            {
                // A first value that is not a DataGridColumn leaves the name empty.
                columnName = (string)column.GetValue(ExtendedDataGridColumnBehaviour.ColumnIdentifierProperty);
            }

            object editableGridViewRow = values.Length > 2 && values[2] != DependencyProperty.UnsetValue ? values[2] : null;
            // The blank new-item row of a WPF DataGrid is the NewItemPlaceholder object, whose
            // text is "{NewItemPlaceholder}". It is passed as null, so handlers treat it the same
            // as having no row.
            editableGridViewRow = editableGridViewRow != null && !editableGridViewRow.ToString().Equals("{NewItemPlaceholder}") ? editableGridViewRow : null;
            return new[] { columnName, editableGridViewRow, parameter, values[1] };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
