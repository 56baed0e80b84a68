/*
 * Supplies legend-table measurements scaled to the drawing unit. The constructor picks one
 * conversion factor from the unit. Every text height, margin and shape size is a fixed base value
 * multiplied by that factor on each read, so instances for different units can be used side by
 * side. The two header widths do not use the factor and are the same for every unit.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// This class hold the field and its value which are used for legend page and table.
    /// It is calculates the field values base on drawingunit as input
    /// </summary>
    public class LegendPageProperties
    {
        /// <summary>
        /// Factor to convert feet to inch.
        /// </summary>
        public const double FeetToInch = 12.0;
        /// <summary>
        /// Factor to convert inch to milimeter.
        /// </summary>
        public const double InchToMillimeter = 25.4;
        /// <summary>
        /// Stays 1 for any unit other than Imperial and Metric, so the base values are used
        /// unscaled; for example, the title height is then 0.7.
        /// </summary>
        double conversionFactor = 1;

        /// <summary>
        /// Constructor initializes new instance of the <see cref="LegendPageProperties"/> object.
        /// This contructor set the conversion factor as per the draiwng unit
        /// </summary>
        /// <param name="drawingUnit">Draing unit use for consturct legend table</param>
        public LegendPageProperties(MeasurementUnit drawingUnit)
        {
            if (drawingUnit == MeasurementUnit.Imperial)
            {
                // Imperial drawings are laid out in inches: the title text height becomes 0.7 × 12
                // = 8.4.
                conversionFactor = FeetToInch;
            }
            else if (drawingUnit == MeasurementUnit.Metric)
            {
                // Metric drawings are in millimetres: 25.4 × 12 = 304.8 per base unit, so the
                // title text height is 0.7 × 304.8 = 213.36.
                conversionFactor = InchToMillimeter * FeetToInch;
            }
        }

        /// <summary>
        /// Legend Table heder width for feeture of 15, reduced by using square root function as it comes as bigger number with 12
        /// </summary>
        public double LegendsTableHeaderWidthFifteen
        {
            get
            {
                // 15 × √12 ≈ 15 × 3.464 = 51.96, the same for every drawing unit.
                return (15 * Math.Sqrt(FeetToInch));
            }
        }

        /// <summary>
        /// Legend Table heder width for feeture of 30, reduced by using square root function as it comes as bigger number with 12
        /// </summary>
        public double LegendsTableHeaderWidthThirty
        {
            get
            {
                // 30 × √12 ≈ 103.92; like the other header width, it ignores the conversion
                // factor.
                return (30 * Math.Sqrt(FeetToInch));
            }
        }

        /// <summary>
        /// Get the text height of the title of legend table
        /// </summary>
        public double LegendsTableTitleTextHeight
        {
            // Title, header and data heights step down from 0.7 to 0.6 to 0.5 base units; in
            // Imperial that is 8.4, 7.2 and 6.
            get { return (0.7 * conversionFactor); }
        }

        /// <summary>
        /// Get the text height of the header of legend table
        /// </summary>
        public double LegendsTableHeaderTextHeight
        {
            get { return (0.6 * conversionFactor); }
        }

        /// <summary>
        /// Get the text height of the data of legend table
        /// </summary>
        public double LegendsTableDataTextHeight
        {
            get { return (0.5 * conversionFactor); }
        }

        /// <summary>
        /// Get the horizontal margin between cell text in the legend table 
        /// </summary>
        public double LegendsTableHorizontalMarginBetweenCellText
        {
            get { return (0.5 * conversionFactor); }
        }

        /// <summary>
        /// Get the vertical margin between cell text in the legend table
        /// </summary>
        public double LegendsTableVerticalMarginBetweenCellText
        {
            get { return (0.5 * conversionFactor); }
        }

        /// <summary>
        /// dGet the width of the lengend table
        /// </summary>
        public double LegendsTableWidth
        {
            // Imperial: 5 × 12 = 60; Metric: 5 × 304.8 = 1524.
            get { return (5 * conversionFactor); }
        }

        /// <summary>
        /// Get the width of the shade legend shape (inketched) in legend table
        /// </summary>
        public double ShadeLegendShapeWidth
        {
            get { return (4 * conversionFactor); }
        }

        /// <summary>
        /// Get the height of the shade legend shape (inketched) in legend table
        /// </summary>
        public double ShadeLegendShapeHeight
        {
            // The shade shape is taller than it is wide, at 4 by 6 base units; in an Imperial
            // drawing that is 48 by 72.
            get { return (6 * conversionFactor); }
        }
    }
}
