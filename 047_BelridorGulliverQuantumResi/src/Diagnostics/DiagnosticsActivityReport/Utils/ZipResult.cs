/*
 * Carries the outcome of ParseFiles: whether extraction worked, the extracted file paths and, on
 * failure, a localized message.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils
{
    public class ZipResult
    {
        public bool Success { get; set; }
        public List<string> FilePaths { get; set; }
        public string ErrorMessage { get; set; }

        public ZipResult() { }
    }
}
