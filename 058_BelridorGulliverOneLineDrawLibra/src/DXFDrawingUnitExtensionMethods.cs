/*
 * Maps the project's measurement unit to CadLib drawing settings. Imperial gives inches with the
 * architectural linear format, and Metric gives millimetres with the decimal format. Any other
 * unit gives a unitless drawing, still with the decimal format, because the format method tests
 * only for Imperial.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using WW.Cad.Model;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Class to perform extension methods of DXF Draing unit
    /// </summary>
    public static class DXFDrawingUnitExtensionMethods
    {
        /// <summary>
        /// This extension method set the DXF unit according to the draiwng unit GDSEntity
        /// </summary>
        /// <param name="drawingUnit">GDS Draing unit</param>
        /// <returns>return DXF unit as per the input draing unit</returns>
        public static DrawingUnits GetDXFDrawingUnit(this MeasurementUnit drawingUnit)
        {
            switch (drawingUnit)
            {
                case MeasurementUnit.Imperial:
                    {
                        return DrawingUnits.Inches;
                    }

                case MeasurementUnit.Metric:
                    {
                        return DrawingUnits.Millimeters;
                    }
                default:
                    {
                        // Covers Undefined, which DxfPageModel uses when no unit is given.
                        return DrawingUnits.Unitless;
                    }
            }
        }

        /// <summary>
        /// This extension method set the DXF unit according to the draiwng unit GDSEntity
        /// </summary>
        /// <param name="drawingUnit">GDS Draing unit</param>
        /// <returns>return LinearUnit format as per the input draing unit</returns>
        public static LinearUnitFormat GetDXFLinearUnitFormat(this MeasurementUnit drawingUnit)
        {
            // Only Imperial is tested, so Metric, Undefined and any other value all get Decimal.
            if (drawingUnit == MeasurementUnit.Imperial)
            {
                return LinearUnitFormat.Architectural;
            }
            else
            {
                return LinearUnitFormat.Decimal;
            }
        }
    }
}
