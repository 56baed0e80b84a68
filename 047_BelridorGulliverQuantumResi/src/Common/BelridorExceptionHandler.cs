/*
 * Maps a PDF export exception to a localized user message and reports it as a non-fatal crash.
 * Every exception is logged and starts with the generic selected-pages failure text. That text is
 * narrowed for PDFException or SEHException, and narrowed further to the out-of-memory text when
 * the HResult matches the constant. The chosen message is both reported and returned.
 */
#region -- Using directives --
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using System.Runtime.InteropServices;
using WebSupergoo.ABCpdf13.Internal;
#endregion

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Contains methods to manage global exception handling for the new modern architecture
    /// </summary>
    [BelridorLogging]
    internal static class BelridorExceptionHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Compared with the exception's HResult, and only for PDFException or SEHException.
        /// </summary>
        private const int OutOfMemoryHResultValue = -2147024882;

        /// <summary>
        /// Export PDF Exception handling.
        /// Handle crashes from ABCpdf library and handle out of memory crashes as well.
        /// </summary>
        public static string HandleExportPDFException(Exception ex)
        {
            Log.LogError(ex, "Error occured while exporting the pdf file. Error type {ErrorType} Error message {ErrorMessage}", ex.GetType().FullName, ex.Message);

            string errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportPDFSelectedPagesFailureMessage);

            // SEHException wraps structured exceptions raised from unmanaged code, so both types
            // are treated as library failures.
            if (ex is PDFException || ex is SEHException)
            {
                errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportPDFFailureErrorMessageFromABCPDFLibrary);
                if (ex.HResult == OutOfMemoryHResultValue)
                {
                    errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportPDFFailureOutOfMemoryMessage);
                }
            }

            // The report carries the same message returned to the caller, with the original
            // exception as its inner exception.
            DaldeVoUtilities.ReportCrash(new BelridorNonFatalException(errorMessage, ex));

            return errorMessage;
        }
    }
}
