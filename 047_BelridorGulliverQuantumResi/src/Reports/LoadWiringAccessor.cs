/*
 * Turns each report data row into a LoadWiringReportContent control bound to a
 * LoadWiringReportData built from that row. The control fills one star-sized column, so the
 * diagram takes the whole content width.
 */
using System.Data;
using System.Resources;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class LoadWiringAccessor : ReportColumnAccessor
{
    /// <summary>
    /// The lock object is static, so control construction is serialized across all accessor
    /// instances and threads.
    /// </summary>
    private static object lockObject = new object();

    public override string Style => null;

    public override object GetValue(object parameter)
    {
        // Any parameter that is not a DataRow returns null, so nothing is drawn for it.
        if (parameter is DataRow)
        {
            var data = new LoadWiringReportData(parameter as DataRow);
            LoadWiringReportContent loadWiringContent;
            lock (lockObject)
            {
                // Only construction is locked; setting DataContext happens outside the lock on the
                // new control.
                loadWiringContent = new();
            }
            loadWiringContent.DataContext = data;
            return loadWiringContent;
        }
        return null;
    }

    public override GridLength GetColumnWidth(object parameter)
    {
        return new GridLength(1.0, GridUnitType.Star);
    }

}
