/*
 * Times the writing of a report's PDF and logs it as a usage event (PdfGenerationAnalyticsTracker).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;

    /// <summary>
    /// Times and logs the writing of a report's PDF.
    /// </summary>
    public interface IPdfGenerationAnalyticsTracker
    {
        void Start(string pdfFilePath, string reportTypeName, bool isBackgroundGeneration);

        void Complete(string pdfFilePath, bool shouldLog);

        void LogGeneration(string reportTypeName, TimeSpan duration, bool isBackgroundGeneration);
    }
}
