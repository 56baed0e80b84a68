/*
 * Turns each report row into a DXFViewer control of the chosen page kind, filling a single
 * star-sized column.
 */
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Controls;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Data accessor class for one line report
    /// </summary>
    public class OneLineDataAccessor : ReportColumnAccessor
    {
        public OneLineDataAccessor() : this(PageSizeType.D)
        { }

        /// <summary>
        /// The parameterless constructor leaves this at the D size.
        /// </summary>
        private PageSizeType pageSizeType = PageSizeType.D;
        public OneLineDataAccessor(PageSizeType pageSizeType)
        {
            this.pageSizeType = pageSizeType;
        }

        /// <summary>
        /// Returns the corresponding oneline  documents to print
        /// </summary>
        /// <param name="parameter">Parameter based on which model views will be filtered.</param>
        /// <returns>Drawing title</returns>
        public override object GetValue(object parameter)
        {
            DXFViewer dxfViewer = null;
            // The static lock serializes viewer construction across all instances; the data
            // context is assigned outside the lock.
            lock (lockObject)
            {
                dxfViewer = new DXFViewer(pageSizeType);
            }
            dxfViewer.DataContext = parameter;
            return dxfViewer;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A one-star width makes the viewer take all the width the row has.
            return new GridLength(1, GridUnitType.Star);
        }

        private static object lockObject = new object();
    }
}
