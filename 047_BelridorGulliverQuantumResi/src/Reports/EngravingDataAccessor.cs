/*
 * Turns each report row into an EngravingReportContent bound to that row's EngravingReportData,
 * spanning the full column width.
 */
using System;
using System.Data;
using System.Windows;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class EngravingDataAccessor : ReportColumnAccessor
    {
        public override string Style => null;

        public override object GetValue(Object parameter)
        {
            if (parameter is DataRow rowData)
            {
                EngravingReportData engravingReportData = new EngravingReportData(rowData);

                // Rows whose selected device is deleted still get content, as do rows where
                // engraving is supported; other rows yield null.
                if (engravingReportData.SelectedDevice == null || engravingReportData.IsEngravingSupported)
                {
                    EngravingReportContent content;
                    // The lock is static, so content creation runs one call at a time across all
                    // accessor instances and threads.
                    lock (lockObject)
                    {
                        content = new EngravingReportContent();
                    }
                    content.DataContext = new EngravingReportData(rowData);
                    return content;
                }
            }
            return null;
        }

        private static object lockObject = new object();
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(1, GridUnitType.Star);
        }
    }
}
