/*
 * Supplies the single column of the control-intent report. Each page object becomes the data
 * context of a new DXFViewer built for the chosen page type, and the column takes all the
 * available width. The parameterless constructor uses page size C.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    using Belridor.Gulliver.OneLineDrawLibrary.Controls;
    using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

    /// <summary>
    /// Service to get the data from the data base and render it into a DXfFile format, which is used to display DXF Drawing elements as visuals.
    /// </summary>
    public class ControlIntentDataAccessor : ReportColumnAccessor
    {
        #region Private Fields

        /// <summary>
        /// The lock object
        /// </summary>
        private static object lockObject = new object();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlIntentDataAccessor"/> class.
        /// </summary>
        public ControlIntentDataAccessor()
            : this(PageSizeType.PageSizeC)
        {   
        }

        /// <summary>
        /// The page size type.
        /// </summary>
        private PageSizeType pageSizeType = PageSizeType.PageSizeC;
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlIntentDataAccessor"/> class.
        /// </summary>
        /// <param name="pageSizeType">Type of the page size.</param>
        public ControlIntentDataAccessor(PageSizeType pageSizeType)
        {
            // Stores the size that every DXFViewer created in GetValue is built for.
            this.pageSizeType = pageSizeType;
        }

        /// <summary>
        /// Returns the DataContent in the generic object form. It will be casted during the assignment
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>object.</returns>
        public override object GetValue(object parameter)
        {
            DXFViewer dxfViewer;
            // The lock object is static, so DXFViewer construction is serialized across all
            // instances and threads; the data context is set outside the lock.
            lock (lockObject)
            {
                dxfViewer = new DXFViewer(pageSizeType);
            }
            // The row item, a page from the laid-out list, is used as is.
            dxfViewer.DataContext = parameter;
            return dxfViewer;
        }

        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // One star takes all the remaining width, which is the full page width because the
            // report uses zero margins.
            return new GridLength(1, GridUnitType.Star);
        }
    }
}
