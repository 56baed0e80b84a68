/*
 * Supplies the area name column: the Component_AreaName header in the report culture, each
 * DataRow's AreaName value and an automatic width. Each cell is fixed to a single row and column.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class AreaNameDataAccessor : ReportColumnAccessor
    {
        
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Component_AreaName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the area name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Parameters that are not DataRows yield null, and a missing AreaName column makes the
            // indexer throw.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["AreaName"];

            }
            
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        /// <summary>
        /// Both spans are 1 for any parameter, null included, so area cells never merge with
        /// neighbours.
        /// </summary>
        public override int GetColumnSpan(object parameter)
        {
            return 1;
        }

        public override int GetRowSpan(object parameter)
        {
            return 1;
        }
    }
}
