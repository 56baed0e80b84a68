/*
 * A general column accessor for the myRoom pre-startup checklist that shows one named DataRow
 * column as text. The column name and header flag are fixed at construction, while the caller sets
 * GridWidth, CellTextAlignment and CustomStyle afterwards. The serial number, wiring, test, check,
 * count, initials and date accessors derive from it and mostly override only width and alignment.
 */
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    internal class PreStartupmyRoomPlusColumnAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is column header.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is column header; otherwise, <c>false</c>.
        /// </value>
        public bool IsColumnHeader { get; protected set; }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <value>The name of the column.</value>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the width of the grid.
        /// </summary>
        /// <value>The width of the grid.</value>
        public double GridWidth { get; set; }

        /// <summary>
        /// Sets cell text alignment
        /// </summary>
        public TextAlignment? CellTextAlignment { get; set; }

        /// <summary>
        /// A custom style can be set for this acccessor, which would then be applied on row cells.
        /// </summary>
        public string CustomStyle { get; set; }
        
        public PreStartupmyRoomPlusColumnAccessor(string columnName, bool isColumnHeader = false)
        {
            // Zero means no width was chosen; the wiring and device count subclasses read it as
            // "use their default width".
            GridWidth = 0;
            ColumnName = columnName;
            IsColumnHeader = isColumnHeader;
        }

        public override string Style
        {
            get
            {
                // Order matters: the header style wins over CustomStyle, so a custom style applies
                // only to data cells. An empty CustomStyle falls back to the default data style.
                if (IsColumnHeader)
                {
                    return "PreStartUpChecklistmyRoomHeaderColumnStyle";
                }
                if(!string.IsNullOrEmpty(CustomStyle))
                {
                    return this.CustomStyle;
                }
                return "DataCellStylemyRoomPlus";
            }
        }
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }

        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            if (row != null && row[ColumnName] != null)
            {
                return row[ColumnName].ToString();
            }
            return null;
        }

        /// <summary>
        /// An explicit CellTextAlignment overrides the base alignment. The serial number and device
        /// count subclasses override this method and ignore it.
        /// </summary>
        public override TextAlignment GetTextAlignment()
        {            
            if(CellTextAlignment.HasValue)
            {
                return CellTextAlignment.Value;
            }
            return base.GetTextAlignment();            
        }
    }
}
