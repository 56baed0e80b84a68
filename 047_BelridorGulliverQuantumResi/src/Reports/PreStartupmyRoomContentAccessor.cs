/*
 * Renders a myRoom checklist text row as a MyRoomPrestartupCheckListContent control. The control
 * is filled from the row's "Content" text, with its "Notes" value as the navigation link. GetValue
 * builds, measures and arranges the control so that its height is known, and GetMinimumCellHeight
 * then reports that height so the row grows to fit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    internal class PreStartupmyRoomContentAccessor : PreStartupChecklistHeaderAccessor
    {
        public PreStartupmyRoomContentAccessor(string styleName) : base(false, false, false, styleName)
        {
            GridWidth = 1;
        }

        /// <summary>
        /// Gets or sets the width of the grid.
        /// </summary>
        /// <value>The width of the grid.</value>
        public double GridWidth { get; set; }

        /// <summary>
        /// Holds the control from the most recent GetValue call. GetMinimumCellHeight reads it, so
        /// GetValue must run for a row before that row's height is asked for.
        /// </summary>
        private MyRoomPrestartupCheckListContent content;
        
        private static object lockObject = new object();

        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                // The static lock is shared by every instance and covers only creating and filling
                // the control; measuring and arranging run after it.
                lock(lockObject)
                {
                    content = new MyRoomPrestartupCheckListContent();
                    content.Width = 960;
                    content.Description = row[Content].ToString();
                    content.NavigationUrl = row["Notes"].ToString();
                }
                // Measuring with unlimited space and then arranging at the desired size gives the
                // control its ActualHeight without a visual tree. The 960 width matches the
                // 960-pixel column.
                content.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                content.Arrange(new Rect(0, 0, content.DesiredSize.Width, content.DesiredSize.Height));
                return content;
            }
            return null;
        }

        /// <summary>
        /// Needs to return null here to ensure the default content style (defined with the cell actually gets applied)
        /// </summary>
        public override string Style
        {
            get
            {
                return null;
            }
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(960, GridUnitType.Pixel); 
        }

        public override double GetMinimumCellHeight()
        {
            return content.ActualHeight;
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
