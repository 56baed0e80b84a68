/*
 * Renders a myRoom checklist header row as a borderless ContentControl. It reuses the base
 * accessor's style name lookup but reads either "Content" or a column named by the caller. Unlike
 * the base class it sets no fixed width, sizes its column by star weight and takes its cell style
 * from CellStyleName.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    internal class PreStartupmyRoomHeaderAccessor : PreStartupChecklistHeaderAccessor
    {
        protected string customColumnName;
        /// <summary>
        /// All base flags are false, so with no styleName the base constructor falls back to
        /// "ChecklistReportContentStyle".
        /// </summary>
        public PreStartupmyRoomHeaderAccessor(string styleName, string columnName = null) : base(false, false, false, styleName)
        {
            GridWidth = 1;          
            customColumnName = columnName;
        }

        /// <summary>
        /// Gets or sets the width of the grid.
        /// </summary>
        /// <value>The width of the grid.</value>
        public double GridWidth { get; set; }

        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                ContentControl control = new ContentControl();
                control.Style = ReportUtility.GetResource<Style>(StyleName);
                // A null or empty columnName keeps the base "Content" column.
                control.Content = string.IsNullOrEmpty(customColumnName) ? row[Content] : row[customColumnName];
                if (IsCenterAligned)
                {
                    control.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    control.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                }
                control.BorderThickness = new Thickness(0);
                return control;
            }
            return null;
        }

        public override string Style
        {
            get
            {
                // Replaces the base gray-background choice: CellStyleName when it is set,
                // otherwise "DataCellBaseStyle".
                if(!string.IsNullOrEmpty(this.CellStyleName))
                {
                    return this.CellStyleName;
                }

                return "DataCellBaseStyle";
            }
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            // Star sizing shares the leftover width by weight; for example, header columns with
            // GridWidth 1 and 2 get one third and two thirds of it.
            return new GridLength(this.GridWidth, GridUnitType.Star);
        }

        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }
    }
}
