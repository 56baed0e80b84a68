/*
 * A BelridorException that also carries a list of crash-data file paths. The constructor sets the
 * list, and the settable property can replace it.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Exception class that supports sending crash report.
    /// </summary>
    [Serializable]
    public class CrashReportingException : BelridorException
    {
        public IList<string> CrashDataFilesPath { get; set; }

        public CrashReportingException(string message, Exception innerException, List<string> crashDataFilesPath)
            : base(message, innerException)
        {
            this.CrashDataFilesPath = crashDataFilesPath;
        }
    }
}
