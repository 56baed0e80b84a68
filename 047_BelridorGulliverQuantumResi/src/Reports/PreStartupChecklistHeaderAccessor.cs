/*
 * Renders a checklist row's "Content" value as one styled ContentControl cell, used for section
 * headers and text rows that span the checklist width. The constructor picks the control's
 * resource style once, and GetValue applies it to each row. The Style property separately picks
 * the style of the cell itself. The myRoom header and content accessors derive from this class and
 * reuse StyleName, IsCenterAligned and the Content column name.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PreStartupChecklistHeaderAccessor : ReportColumnAccessor
    {
        protected bool IsColorBackground;
        protected bool IsGroupHeader;
        protected const string Content = "Content";
        protected bool IsCenterAligned;
        protected string StyleName { get; private set; }

        /// <summary>
        /// Not read in this class; the myRoom header accessor returns it as the cell style when it
        /// is set.
        /// </summary>
        public string CellStyleName { get; set; }

         public PreStartupChecklistHeaderAccessor(bool isColorBackground, bool isCenterAligned, bool isGroupHeader, string styleName = null)
        {
            IsColorBackground = isColorBackground;
            IsCenterAligned = isCenterAligned;
            IsGroupHeader = isGroupHeader;
            // An explicit styleName always wins. Otherwise the group-header flag is checked before
            // center alignment, so a centered group header still gets the group-header style.
            if (string.IsNullOrEmpty(styleName))
            {
                if(IsGroupHeader)
                {
                    StyleName = "PreStartUpChecklistGroupHeaderContentStyle";
                }
                else if(IsCenterAligned)
                {
                    StyleName = "PreStartUpChecklistReportHeaderContentStyle";
                }
                else
                {
                    StyleName = "ChecklistReportContentStyle";
                }
            }
            else
            {
                StyleName = styleName;
            }
        }

        public override string Style
        {
            get
            {
                // This is the cell style, separate from StyleName: a colored background switches
                // to the bold gray style, and otherwise the base style is kept.
                if (IsColorBackground)
                {
                    return "BoldLightGrayBackGroundCellStyle";
                }
                return base.Style;
            }
        }

        public override string Name
        {
            get
            {
                return Content;
            }
        }
        
        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                var control = new ContentControl();
                control.Style = ReportUtility.GetResource<Style>(StyleName); 
                control.Content = row[Content];
                // The control is a fixed 960 wide, so the Auto column width below grows to this
                // width.
                control.Width = 960;
                if (IsCenterAligned)
                {
                    control.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    control.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                }
                return control;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(1.0, GridUnitType.Auto); 
        }

        /// <summary>
        /// Neither overload asks the framework for its own column header.
        /// </summary>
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
