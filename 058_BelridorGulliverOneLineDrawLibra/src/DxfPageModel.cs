/*
 * Holds one page of a drawing: the underlying model object, its page number, the measurement unit
 * it was drawn in and a list of 2D lines gathered for it. All values are fixed at construction;
 * afterwards only the contents of the line list change.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Represents a page in the dxf document model.
    /// Holds the model, its page number, drawing unit and lines.
    /// </summary>
    internal class DxfPageModel : IDxfPageModel, ILineReductionSupport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DxfPageModel"/> class.
        /// </summary>
        /// <param name="model">Model represented by the page</param>
        /// <param name="pageNumber">The page number of the page to be drawn</param>
        public DxfPageModel(object model) : this(model, 0)
        {
        }

        public DxfPageModel(object model, int pageNumber) : this(model, pageNumber, MeasurementUnit.Undefined)
        {
        }

        /// <summary>
        /// The two-argument constructor chains here with MeasurementUnit.Undefined, which the unit
        /// extension methods turn into a unitless drawing with the decimal format.
        /// </summary>
        public DxfPageModel(object model, int pageNumber, MeasurementUnit dxfDrawingUnit)
        {
            this.Model = model;
            this.PageNumber = pageNumber;
            this.DXFDrawingUnit = dxfDrawingUnit;
            // The line list always starts empty and is never null, so callers can add lines
            // without a check.
            this.Lines = new List<Line2D>();
        }

        /// <summary>
        /// Gets the model represented by the page
        /// </summary>
        public object Model { get; private set; }

        /// <summary>
        /// Gets the draing unit of the DXF
        /// </summary>
        public MeasurementUnit DXFDrawingUnit { get; private set; }

        /// <summary>
        /// Gets the page number of the page to be drawn in dxf.
        /// </summary>
        public int PageNumber { get; private set; }

        /// <summary>
        /// Gets the lines that are part of this page
        /// </summary>
        public IList<Line2D> Lines { get; private set; }
    }
}
