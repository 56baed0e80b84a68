/*
 * Exception for a drawing that exceeds a maximum size; it holds the file name and the size limit
 * and formats that limit as text in the drawing's unit.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Drawing;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class InvalidDrawingSizeException : Exception
    {
        #region Constant
        /// <summary>
        /// Millimetres per inch; MaxSize is held in inches and is scaled by this for the millimetre
        /// form.
        /// </summary>
        private const double InchToMMUnit = 25.4;
        #endregion
        #region Constructor
        public InvalidDrawingSizeException(string fileName, Size maxSize)
        {
            FileName = fileName;
            MaxSize = maxSize;
        }
        #endregion
        #region Properties
        public string FileName { get; set; }
        public Size MaxSize { get; set; }
        public string Pages { get; set; }
        public InvalidDrawingSizeErrorType ErrorType { get; set; }

        #endregion
        #region Utility
        public string GetErrorMessage(MeasurementUnit dxfDrawingUnit)
        {
            string errorMessage = "";
            // A zero size throws ArgumentException, and any unit other than inches or millimetres
            // returns an empty string. E.g. 11 × 17 in millimetres gives "279 mm × 431 mm",
            // because each product (279.4, 431.8) is truncated.
            if (!MaxSize.IsEmpty)
            {
                if (dxfDrawingUnit == MeasurementUnit.Inches)
                {
                    errorMessage = string.Format("{0} in × {1} in", MaxSize.Width, MaxSize.Height);
                }
                else if (dxfDrawingUnit == MeasurementUnit.Millimeters)
                {
                    errorMessage = string.Format("{0} mm × {1} mm", (int)(MaxSize.Width * InchToMMUnit), (int)(MaxSize.Height * InchToMMUnit));
                }
                return errorMessage;
            }
            throw new ArgumentException("Invalid size or drawing Unit");
        }
        #endregion

    }
}
