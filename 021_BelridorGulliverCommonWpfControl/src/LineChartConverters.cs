/*
 * Sizes the chart canvas from the Border that holds it: height is the border height less the title
 * height and a 10 px gap, and width is the border width less 4 px on each side. Both results are
 * clamped to 0, so a small control fails the chart's space check instead of producing a negative
 * size. Any new size raises SizeChanged on the canvas, which redraws the chart.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    #region Using directives
    using System;
    using System.Windows.Data;
    #endregion
    #region LineChartHeightConverter class
    /// <summary>
    /// Converter to Get the Line Graph Canvas Height.
    /// </summary>
    public class LineChartHeightConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converting from source type(Border) to target type(Charting Control).
        /// </summary>
        /// <param name="values"> First value taken from the Border height and the second value frm the header bar height.</param>
        /// <param name="targetType">Should be the double value.</param>
        /// <param name="parameter">Additional parameter.</param>
        /// <param name="culture">Culture-specific value.</param>
        /// <returns>Returns the height of the Line graph canvas.</returns>
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values arrive in MultiBinding order: border ActualHeight first, title ActualHeight
            // second, both as doubles. Example: 300 and 20 give 300 - 20 - 10 = 270.
            double borderHeight = (double)values[0];
            double headerHeight = (double)values[1];
            double height = 10;
            double lineChartHeight = borderHeight - headerHeight - height;
            return lineChartHeight > 0 ? lineChartHeight : 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
    #endregion
    #region LineChartWidthConverter class
    /// <summary>
    /// Converter to Get the Line Graph Canvas Width.
    /// </summary>
    public class LineChartWidthConverter : IValueConverter
    {
        #region Properties
        /// <summary>
        /// Constant radius of the chart margin
        /// </summary>
        const double margin = 4;
        #endregion
        #region Methods
        /// <summary>
        /// Converting from source type(Border) to target type(Charting Control)
        /// </summary>
        /// <param name="value"> the value taken from the Border width and the header bar width.</param>
        /// <param name="targetType">Should be the double value.</param>
        /// <param name="parameter">Additional parameter</param>
        /// <param name="culture">Culture-specific value</param>
        /// <returns>Returns the width of the Line graph canvas</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: a 600 px border gives 592; a border narrower than 8 px gives 0.
            double lineChartWidth = (double)value - (2 * margin);
            return lineChartWidth > 0 ? lineChartWidth : 0;
        }
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
    #endregion
}
