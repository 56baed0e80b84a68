/*
 * Fills the first column of a grouped object listing whose rows are either category headers or
 * objects, with the column title fixed at construction. A row whose "IsCategoryHeader" is true
 * shows the display text BACnetReportDocument gives for its "CategoryName", in bold, spanning two
 * columns. Other rows show "ObjectName" in a single column at normal weight, and the column takes
 * three star shares of the width.
 */
using System;
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Dynamic Object Group Header Accessor - RS-15469
    /// </summary>
    public class DynamicObjectGroupHeaderAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Returned unchanged as the column title; a null given to the constructor becomes a null
        /// title.
        /// </summary>
        private readonly string groupHeaderName;

        /// <summary>
        /// Constructor accepting a group header name. This will be the name of the column in the component report.
        /// </summary>
        /// <param name="groupHeaderName">The group header name (matching System Manager)</param>
        public DynamicObjectGroupHeaderAccessor(string groupHeaderName)
        {
            this.groupHeaderName = groupHeaderName;
        }

        /// <summary>
        /// Overridden group header name that will override the name of the column passed in contstructor.
        /// </summary>
        public override string Name
        {
            get
            {
                return groupHeaderName;
            }
        }

        /// <summary>
        /// Overridden method for getting value from a row.
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns>value of the column</returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                var dataRow = (parameter as DataRow);
                // Unboxing assumes every row holds a boolean here; a DBNull value would make the
                // cast throw an InvalidCastException, as would a DBNull "CategoryName" below.
                if ((bool)dataRow["IsCategoryHeader"])
                {
                    return BACnetReportDocument.GetDynamicObjectCategoryDisplayText((string)dataRow["CategoryName"]);
                }
                else
                {
                    return dataRow["ObjectName"];
                }
            }
            return null;
        }

        /// <summary>
        /// Ovedridden method to specify column span count for Category Header name cell.
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns>Integer specifying span count for each column</returns>
        public override int GetColumnSpan(object parameter)
        {
            // A category header cell covers this column and the next one, for example a header
            // row's text runs on into the ID column; object rows keep a span of 1.
            return IsCategoryHeaderRow(parameter) ? 2 : 1;
        }

        /// <summary>
        /// Gets whether or not text should appear bold.
        /// </summary>
        /// <param name="parameter">DataRow</param>
        /// <returns>Whether or not text should be bold</returns>
        public override bool IsBoldText(object parameter)
        {
            return IsCategoryHeaderRow(parameter);
        }

        /// <summary>
        /// Shared by GetColumnSpan and IsBoldText so a header row is always both widened and bold;
        /// a null or non-row argument counts as an ordinary row.
        /// </summary>
        private static bool IsCategoryHeaderRow(object parameter)
        {
            var dataRow = parameter as DataRow;
            return dataRow != null && (bool)dataRow["IsCategoryHeader"];
        }

        /// <summary>
        /// Overridden method for getting column width
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(3, GridUnitType.Star);
        }
    }
}
