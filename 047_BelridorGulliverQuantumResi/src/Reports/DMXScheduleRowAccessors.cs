/*
 * Column accessors for the DMX schedule table. Each one supplies a header localized in the report
 * culture, reads one named field from a DataRow of the schedule query, and fixes its column width.
 * Any argument that is not a DataRow, including null, yields null. DMXScheduleReportDocument
 * chooses which of these columns appear and in what order, based on the view option and the column
 * preference.
 */
using System;
using System.Data;
using System.Windows;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Defines DMX Channel number Column accessor implementation.
    /// </summary>
    public class DMXScheduleChannelNumberAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the column name.
        /// </summary>
        public override string Name
        { 
			get 
			{
                // Header text is looked up on every get, using the report culture rather than the
                // UI culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.HL__ChannelNumber, ReportUtilities.ReportCultureInfo);
            } 
		}
        #endregion Properties

        #region Method Implementation

        /// <summary>
        /// Gets the column value.
        /// </summary>
        /// <param name="parameter">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The column value.
        /// </returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
               // Convert.ToString turns the ChannelNumber value into text and gives an empty
               // string for DBNull. The other accessors here return the raw cell instead.
               return Convert.ToString((parameter as DataRow)["ChannelNumber"]);
            }

            return null;
        }

        /// <summary>
        /// Gets the column width
        /// </summary>
        /// <param name="parameter">
        /// Object to determine the column width
        /// </param>
        /// <returns>
        /// The <see cref="GridLength"/>.
        /// </returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed width of 100, so the channel column does not grow with its content.
            return new GridLength(100);
        }

        #endregion Method Implementation
    }

    /// <summary>
    /// Defines DMX  Zone number Column accessor implementation.
    /// </summary>
    public class DMXScheduleZoneAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the column name.
        /// </summary>
        public override string Name 
		{ 
			get 
			{
				// Header uses the singular Zone label.
				return VisualIdManager.GetManager().GetString(I18NStringKey.HL__Zone_Singular, ReportUtilities.ReportCultureInfo);
            } 
		}

        /// <summary>
        /// Gets or sets the width
        /// </summary>
        public double Width { get; set; }

        #endregion Properties

        #region Method Implementation

        /// <summary>
        /// Gets the column value
        /// </summary>
        /// <param name="parameter">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The column value
        /// </returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // Returns the raw Zone cell, which may be DBNull. A table without a Zone column
                // makes the DataRow indexer throw.
                return ((DataRow)parameter)["Zone"];
            }

            return null;
        }

        /// <summary>
        /// Gets the column width
        /// </summary>
        /// <param name="parameter">
        /// Object to determine the column width
        /// </param>
        /// <returns>
        /// The <see cref="GridLength"/>.
        /// </returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto width lets the column size to its widest zone.
            return GridLength.Auto;
        }

        #endregion Method Implementation
    }

    /// <summary>
    /// Defines DMX Control type Column accessor implementation .
    /// </summary>
    public class DMXScheduleControlTypeAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the column name.
        /// </summary>
        public override string Name 
		{ 
			get 
			{
				return VisualIdManager.GetManager().GetString(I18NStringKey.Gls__DMXControlType, ReportUtilities.ReportCultureInfo);
            } 
		}

        /// <summary>
        /// Gets or sets the width
        /// </summary>
        public double Width { get; set; }

        #endregion Properties

        #region Method Implementation

        /// <summary>
        /// Gets the column value
        /// </summary>
        /// <param name="parameter">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The column value
        /// </returns>
        public override object GetValue(object parameter)
        {
            // The as-cast test behaves like the is checks in the other accessors: null and
            // non-DataRow inputs return null.
            if ((parameter as DataRow) != null)
            {
                return ((DataRow)parameter)["ControlType"];
            }

            return null;
        }

        /// <summary>
        /// Gets the column width
        /// </summary>
        /// <param name="parameter">
        /// Object to determine the column width
        /// </param>
        /// <returns>
        /// The <see cref="GridLength"/>.
        /// </returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed width of 100, like the channel column.
            return new GridLength(100);
        }

        #endregion Method Implementation
    }

    /// <summary>
    /// Defines DMX  Zone name Column accessor implementation.
    /// </summary>
    public class DMXScheduleZoneNameAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the column name.
        /// </summary>
        public override string Name 
		{ 
			get 
			{
				// The generic Name label heads this column. It holds the zone name and is the
				// first column in the area view.
				return VisualIdManager.GetManager().GetString(I18NStringKey.HL__Name, ReportUtilities.ReportCultureInfo);
            } 
		}

        /// <summary>
        /// Gets or sets the width
        /// </summary>
        public double Width { get; set; }

        #endregion Properties

        #region Method Implementation

        /// <summary>
        /// Gets the column value
        /// </summary>
        /// <param name="parameter">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The column value
        /// </returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // Reads ZoneName, not the AreaName that the document uses for group headings.
                return ((DataRow)parameter)["ZoneName"];
            }

            return null;
        }

        /// <summary>
        /// Gets the column width
        /// </summary>
        /// <param name="parameter">
        /// Object to determine the column width
        /// </param>
        /// <returns>
        /// The <see cref="GridLength"/>.
        /// </returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        #endregion Method Implementation
    }

    /// <summary>
    /// Defines DMX Input column Accessor implementation
    /// </summary>
    public class DMXInputLinkAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the column name.
        /// </summary>
        public override string Name 
		{			
			get 
			{
                // Header uses the plural Links label. The document adds this column only in the
                // area view, when the link flags are set.
                return VisualIdManager.GetManager().GetString(I18NStringKey.HL__Links, ReportUtilities.ReportCultureInfo);
            }
		}

        #endregion Properties

        #region Methods - Implementation

        /// <summary>
        /// Gets the column value
        /// </summary>
        /// <param name="parameter">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The column value
        /// </returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // Shows the same DMXInputLinkName that the link view puts in its group heading.
                return ((DataRow)parameter)["DMXInputLinkName"];
            }

            return null;
        }

        /// <summary>
        /// Gets the column width
        /// </summary>
        /// <param name="parameter">
        /// Object to determine the column width
        /// </param>
        /// <returns>
        /// The <see cref="GridLength"/>.
        /// </returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        #endregion Methods - Implementation
    }
}
