/*
 * Declared nowhere in the first commit; written from its callers (020's floor-plan PDF export and preview,
 * 033's AreaProxy, 047's graphical reports and floor-plan view): the documents of 029's PDF library, each an
 * ABCPDFDocument and so opened behind ABCPDFDoc's licence, and the report of a PDF error that a job meets and
 * carries on past (logged, and reported to the monitor as a non-critical crash).
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure
{
    [BelridorLogging]
    public static class PDFProvider
    {
        private class LogT { }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        private const double PointsPerInch = 72;

        /// <summary>An empty document: no page yet, and the default media box for the pages it adds.</summary>
        public static PDFDocumentBase GetPDFDocument()
        {
            return new ABCPDFDocument();
        }

        /// <summary>The PDF file at path, its first page current.</summary>
        public static PDFDocumentBase GetPDFDocument(string path)
        {
            return new ABCPDFDocument(path);
        }

        /// <summary>
        /// An empty document whose pages are width by height pixels at pixelsPerInch (inches when it is not
        /// given: 34 by 22 is a D-size sheet), drawn on whole.
        /// </summary>
        public static PDFDocumentBase GetPDFDocument(double width, double height, double pixelsPerInch = 1)
        {
            return new ABCPDFDocument(width * PointsPerInch / pixelsPerInch, height * PointsPerInch / pixelsPerInch);
        }

        public static void OnPdfException(string message, Exception exception, IAppMonitor appMonitor)
        {
            Log.LogError(exception, "{Message}", message);
            appMonitor.ReportNonCriticalCrashAsWarning(exception);
        }
    }
}
